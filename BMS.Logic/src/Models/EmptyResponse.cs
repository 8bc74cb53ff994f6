namespace BMS.Logic.Models
{
    /// <summary>
    /// Empty response
    /// </summary>
    public class EmptyResponse : BatteryResponse
    {

    }
}
