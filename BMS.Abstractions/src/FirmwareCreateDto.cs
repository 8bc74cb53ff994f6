/*
 * Reuses the firmware payload unchanged, keeping the same fields and validation for creation.
 */
namespace BMS.Abstractions
{
    public class FirmwareCreateDto : FirmwareDto
    {
    }
}
