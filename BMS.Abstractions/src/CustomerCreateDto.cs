/*
 * Adds nothing to the update payload, so creation uses the same fields and rules.
 */
namespace BMS.Abstractions
{
    public class CustomerCreateDto : CustomerUpdateDto
    {
    }
}
