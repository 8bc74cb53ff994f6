/*
 * Checks the resource model: filtering and updating by a set of keys, listing resource infos,
 * state hashes, customer id generation, address formatting, opening hours validation and parsing,
 * and validation of items in an EnumResourceList. Each test builds fresh objects through
 * BudapestAddress and NewCompany, so no test sees another's changes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixledex.Resource.Model;
using Ixledex.Validation;
using Xunit;

namespace BMS.Tests.Resources
{
    public class ResourceModelTests
    {
        /// <summary>
        /// Every address part is filled, so FullAddress has all its parts.
        /// </summary>
        private static Address BudapestAddress() => new Address
        {
            Type = AddressType.Default, ZipCode = "1051", City = "Budapest", Street = "Fő", StreetKind = "utca", Number = "1"
        };

        /// <summary>
        /// A company with names, a Root owner, one default address and SimplePay settings with a
        /// secret, covering nested objects, a list and a secret field.
        /// </summary>
        private static Company NewCompany() => new Company
        {
            Owner = new Owner { Id = "root", Type = OwnerType.Root },
            Fields = new CompanyFields { Name = "Acme", TaxNumber = "12345678-2-41", RegisterNumber = "01-09-123456" },
            Addresses = new EnumResourceList<Address, AddressType> { BudapestAddress() },
            Settings = new CompanySettings { SimplePay = new SimplePaySettings { Merchant = "m", SecretKey = "s" } },
        };

        [Fact]
        public void FilterKeepsVisibleAndAuthorizedResourcesAndMasksSecrets()
        {
            var company = NewCompany();
            ((IResourceObject)company).Filter(new HashSet<string> { "Company.Settings.SimplePay.SecretKey", "Company.Settings.SimplePay.Merchant" });

            // After filtering with only the two SimplePay keys, the name, owner and address
            // remain, the register number is cleared, the merchant stays and the secret key is
            // replaced by SecretValue even though its key is in the set.
            Assert.Equal("Acme", company.Fields.Name);
            Assert.Null(company.Fields.RegisterNumber);
            Assert.Equal("root", company.Owner.Id);
            Assert.Single(company.Addresses);
            Assert.Equal("m", company.Settings.SimplePay.Merchant);
            Assert.Equal(SecretAttribute.SecretValue, company.Settings.SimplePay.SecretKey);
        }

        [Fact]
        public void UpdateChangesOnlyAuthorizedResources()
        {
            var company = NewCompany();
            var changed = NewCompany();
            changed.Fields.Name = "New";
            changed.Fields.RegisterNumber = "01-09-999999";
            ((IResourceObject)company).Update(changed, new HashSet<string>());

            // With an empty key set the name still takes the new value while the register number
            // keeps its old one.
            Assert.Equal("New", company.Fields.Name);
            Assert.Equal("01-09-123456", company.Fields.RegisterNumber);
        }

        [Fact]
        public void ResourcesListsOnlyAuthorizedKeys()
        {
            // Only keys in the set are listed; sorting makes the comparison independent of listing
            // order.
            var infos = ResourceObjectHelper.Resources(NewCompany(), new HashSet<string> { "Company.Fields.Name", "Company.Addresses.Default" });
            Assert.Equal(new[] { "Company.Addresses.Default", "Company.Fields.Name" }, infos.Select(i => i.Key).OrderBy(k => k));
            Assert.Equal("Acme", infos.Single(i => i.Key == "Company.Fields.Name").ObjectValue);

            var company = NewCompany();
            company.Settings = null;
            // With Settings null, a value for a key beneath it yields a null NewValue and Settings
            // stays null, while the new name is written into the company.
            var updated = IResourceObject<Company>.ResourceInfos(company, null, new Dictionary<string, object> { ["Company.Settings.SimplePay.Merchant"] = null, ["Company.Fields.Name"] = "New" });
            Assert.Null(updated.Single(i => i.Key == "Company.Settings.SimplePay.Merchant").NewValue);
            Assert.Equal(("New", null), (company.Fields.Name, company.Settings));
        }

        [Fact]
        public void HashFollowsStateAndIgnoresItself()
        {
            var company = NewCompany();
            // The hash is 64 lowercase hex characters.
            var hash = company.SetHash();
            Assert.Matches("^[0-9a-f]{64}$", hash);
            // A second call returns the same hash, so the hash stored by the first call does not
            // feed into the next one.
            Assert.Equal(hash, company.SetHash());
            company.Fields.Name = "Other";
            Assert.NotEqual(hash, company.SetHash());
        }

        [Fact]
        public void CustomerIdComesFromTaxNumberOrNameAndAddress()
        {
            var customer = new Customer
            {
                Owner = new Owner { Id = "c1" },
                Fields = new CustomerFields { Name = "Kovács" },
                Addresses = new EnumResourceList<Address, AddressType> { BudapestAddress() },
            };
            // Without a tax number the id is the owner id, an underscore and a 64-character hex
            // hash of name and address.
            var byName = customer.GenerateId();
            Assert.Matches("^c1_[0-9a-f]{64}$", byName);
            customer.Fields.Name = "KOVÁCS";
            // Changing only the letter case of the name keeps the same id.
            Assert.Equal(byName, customer.GenerateId());
            customer.Fields.TaxNumber = "12345678-2-41";
            // With a tax number the id becomes the owner id plus the part before the first dash:
            // "12345678-2-41" gives "c1_12345678".
            Assert.Equal("c1_12345678", customer.GenerateId());
        }

        [Fact]
        public void FullAddress()
        {
            var address = BudapestAddress();
            // FullAddress puts a country code before the zip code and joins the city, street,
            // street kind and number.
            Assert.Equal("HU1051 Budapest, Fő utca 1", address.FullAddress);
            address.Street = null;
            // A missing street empties the whole result rather than giving a partial address.
            Assert.Equal(string.Empty, address.FullAddress);
        }

        /// <summary>
        /// Builds a day from (From, To) pairs; no pairs gives an empty list.
        /// </summary>
        private static OpenDay Day(Days day, params (string From, string To)[] values)
            => new OpenDay { Day = day, Values = values.Select(v => new OpenDayValue { From = v.From, To = v.To }).ToList() };

        [Fact]
        public void OpeningHoursValidation()
        {
            static string Error(params OpenDay[] days)
                => ValidationHelper.GetDataErrorInfo(new OpenHours { Days = days.ToList() });

            // Intervals may touch at the same minute; an overlap, a reversed interval, the same
            // day twice or a day with no intervals each yield the message shown.
            Assert.Null(Error(Day(Days.Monday, ("08:00", "12:00"), ("12:00", "14:00"))));
            Assert.Equal("Monday InvalidIntervall 11:30-14:00!", Error(Day(Days.Monday, ("08:00", "12:00"), ("11:30", "14:00"))));
            Assert.Equal("Monday InvalidIntervall 12:00-08:00!", Error(Day(Days.Monday, ("12:00", "08:00"))));
            Assert.Equal("TooManyDays: Friday!", Error(Day(Days.Friday, ("08:00", "12:00")), Day(Days.Friday, ("13:00", "14:00"))));
            Assert.Equal("Tuesday ValuesMissing!", Error(Day(Days.Tuesday)));
        }

        [Fact]
        public void OpeningHoursTextAndTime()
        {
            var monday = OpenDay.FromStringFormat(Days.Monday, "08:00-12:00,13:00-17:00");
            // Parsing splits on commas and ignores a leading space; formatting joins intervals
            // with single spaces.
            Assert.Equal("08:00-12:00 13:00-17:00", monday.ToStringFormat());
            Assert.Equal("08:00-12:00", OpenDay.FromStringFormat(Days.Monday, " 08:00-12:00").ToStringFormat());
            // A day with no intervals renders as the day name followed by ",except:".
            Assert.Equal("Monday,except:", new OpenHours { Days = new List<OpenDay> { new OpenDay { Day = Days.Monday } } }.ToString());

            var hours = new OpenHours { Days = new List<OpenDay> { Day(Days.Monday, ("20:00", "23:00")), Day(Days.Tuesday, ("08:00", "17:00")) } };
            var local = new System.DateTimeOffset(new System.DateTime(2024, 1, 1, 22, 30, 0, System.DateTimeKind.Local));
            // The same instant is expressed at an offset two hours ahead, where the wall clock
            // reads past midnight; IsOpen still returns true, so it checks the 22:30 local time
            // against the 20:00-23:00 interval.
            Assert.True(hours.IsOpen(local.ToOffset(local.Offset + System.TimeSpan.FromHours(2))));
        }

        [Fact]
        public void EnumResourceListItemsAreValidated()
        {
            var company = NewCompany();
            // ChangeItem replaces the item with the same Type instead of adding one, so the list
            // still holds a single address.
            company.Addresses.ChangeItem(new Address { Type = AddressType.Default, ZipCode = "10510", City = "Budapest", Street = "Fő" });
            Assert.Single(company.Addresses);

            // Validation throws on the replaced address and reports its zip code by the indexed
            // path.
            var e = Assert.Throws<ValidationException>(() => ValidationHelper.Validate(company));
            Assert.Contains(e.Errors, r => r.Field == "Addresses[0].ZipCode");
        }
    }
}
