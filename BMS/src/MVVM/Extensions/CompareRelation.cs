namespace BMS.MVVM.Extensions
{
    /// <summary>
    /// The relation a CompareAttribute requires, with equality allowed.
    /// </summary>
    public enum CompareRelation
    {
        LessThanOrEqualTo,
        GreaterThanOrEqualTo
    }
}
