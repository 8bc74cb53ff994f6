/*
 * Models a product resource and how it is validated. Product wraps owner data, creation data and a
 * ProductFields block, and stores a hash computed from itself. ProductFields holds the name, type,
 * VAT, base unit and one to five packs. PackValidate requires exactly one pack in the base unit,
 * with quantity 1 and a product number.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using Ixledex.Validation;
using Ixledex.WebApi.Abstractions.Interfaces;

namespace Ixledex.Resource.Model
{
    public class Product : ResourceObject<Product>, IHistoryResource, IChildResource, IHashObject, IHash
    {
        protected override Product Self() => this;

        /// <summary>
        /// Builds the set of paths from member expressions with Systems.NameOf. Every Product
        /// member and five ProductFields members are listed here, so a new property needs its own
        /// line to be listed.
        /// </summary>
        protected override System.Collections.Generic.ISet<string> VisibleResources()
        {
            var visibleResources = new System.Collections.Generic.HashSet<string>();
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Deleted));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Owner));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Created));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Fields.Name));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Fields.Type));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Fields.Vat));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Fields.Unit));
            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Fields.Pack));

            visibleResources.Add(Systems.NameOf<Product>.All(x => x.Hash));

            return visibleResources;
        }

        [JsonPropertyName("deleted")]
        public bool Deleted { get; set; }

        [Required]
        [JsonPropertyName("owner")]
        [ValidateObject]
        public Owner Owner { get; set; }

        [JsonPropertyName("created")]
        [ValidateObject]
        public Created Created { get; set; }

        [Required]
        [JsonPropertyName("fields")]
        [ValidateObject]
        public ProductFields Fields { get; set; }

        [JsonPropertyName("hash")]
        [ResourceIgnore]
        public string Hash { get; set; }

        /// <summary>
        /// Recomputes Hash from the current state and returns it. Any change made after this call
        /// leaves the stored value out of date.
        /// </summary>
        public string SetHash()
        {
            Hash = ResourceObjectHelper.Hash(this);
            return Hash;
        }
    }

    public static class ProductFieldsCustomValidation
    {
        /// <summary>
        /// Ignores obj and reads the whole ProductFields from context.ObjectInstance, because it
        /// needs Unit as well as Pack. The checks run in order and the first failure is returned:
        /// no pack in the base unit (also when Pack is null), a blank product number, a quantity
        /// other than 1, then more than one pack in that unit.
        /// </summary>
        public static ValidationResult PackValidate(object obj, ValidationContext context)
        {
            try
            {
                var product = (ProductFields)context.ObjectInstance;

                var defaultPack = product.GetDefaultPack();

                if (defaultPack == null)
                {
                    return new ValidationResult("DefaultPack missing!");
                }

                if (string.IsNullOrWhiteSpace(defaultPack.ProductNumber))
                {
                    return new ValidationResult("Invalid defaultPack productNumber!", new[] { "productNumber" });
                }

                if (defaultPack.Quantity != 1)
                {
                    return new ValidationResult("Invalid defaultPack quantity!", new[] { "quantity" });
                }

                // GetDefaultPack returns only the first match, so duplicates are found by
                // counting. With Unit "kg" and packs kg, kg, box the count is 2 and validation
                // fails.
                if (product.Pack.Count(p => p.Unit == product.Unit) != 1)
                {
                    return new ValidationResult("Too many defaultPack!");
                }

                return ValidationResult.Success;
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed cast when ObjectInstance is not a ProductFields,
                // is returned as a failed result that carries the full exception text.
                return new ValidationResult($"Error {ex}");
            }
        }
    }

    public class ProductFields : ResourceObject<ProductFields>
    {
        protected override ProductFields Self() => this;

        [Required]
        [StringLength(200, MinimumLength = 2)]
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("type")]
        [JsonConverter(typeof(JsonStringEnumConverter))]
        public ProductType Type { get; set; }

        [Required]
        [JsonPropertyName("vat")]
        public string Vat { get; set; }

        [Required]
        [JsonPropertyName("unit")]
        public string Unit { get; set; }

        [CustomValidation(typeof(ProductFieldsCustomValidation), nameof(ProductFieldsCustomValidation.PackValidate))]
        [Required]
        [MinLength(1)]
        [MaxLength(5)]
        [JsonPropertyName("pack")]
        public System.Collections.Generic.ICollection<ProductPack> Pack { get; set; }

        /// <summary>
        /// GetPack compares units with ordinal, case-sensitive equality and returns null when Pack
        /// is null or no pack matches.
        /// </summary>
        public ProductPack GetDefaultPack() => GetPack(Unit);

        public ProductPack GetPack(string unit) => Pack?.FirstOrDefault(p => p.Unit == unit);

        /// <summary>
        /// Fields are joined with pipes. When there is no default pack, the product number segment
        /// is empty, as in "Milk|Product||l|…".
        /// </summary>
        public override string ToString() => $"{Name}|{Type}|{GetDefaultPack()?.ProductNumber}|{Unit}|{Vat}";
    }

    public class ProductPack : ValidateObject
    {
        [JsonPropertyName("productNumber")]
        public string ProductNumber { get; set; }

        [Required]
        [JsonPropertyName("quantity")]
        public decimal Quantity { get; set; }

        [Required]
        [JsonPropertyName("unit")]
        public string Unit { get; set; }
    }
}
