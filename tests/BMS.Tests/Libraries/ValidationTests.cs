/*
 * Checks that ValidationHelper walks into properties marked ValidateObject, including list
 * elements, and names each failing field by its path.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Ixledex.Validation;
using Xunit;
using ValidationException = Ixledex.Validation.ValidationException;

namespace BMS.Tests.Libraries
{
    public class ValidationTests
    {
        private class Line : IValidateObject
        {
            [Required] public string Name { get; set; }
            public string MemberName { get; set; }
        }

        private class Order
        {
            [ValidateObject] public Line Main { get; set; }
            [ValidateObject] public List<Line> Lines { get; set; }
        }

        [Fact]
        public void ValidateObjectReportsNestedPaths()
        {
            // Main and the third list item lack the required Name; the first item is valid and the
            // second is null.
            var order = new Order
            {
                Main = new Line(),
                Lines = new List<Line> { new Line { Name = "ok" }, null, new Line() }
            };
            var e = Assert.Throws<ValidationException>(() => ValidationHelper.Validate(order));
            // Only the failing fields appear, in property order, with the list index in brackets;
            // the null element adds no error.
            Assert.Equal(new[] { "Main.Name", "Lines[2].Name" }, e.Errors.Select(r => r.Field).ToArray());
        }

        [Fact]
        public void ValidObjectPasses()
        {
            var order = new Order { Main = new Line { Name = "a" }, Lines = new List<Line>() };
            ValidationHelper.Validate(order);
            Assert.True(ValidationHelper.IsValid(order));
            // A valid property gives null, not an empty message.
            Assert.Null(ValidationHelper.GetDataErrorInfo(order.Main, nameof(Line.Name)));
        }
    }
}
