/*
 * Converts between GenderType and fixed Hungarian and English words in both directions. It throws
 * KeyNotFoundException for any language or gender it has no word for.
 */
using System.Collections.Generic;

namespace Ixledex.Resource.Model;

public static class GenderHelper
{
    public const string MaleHun = "férfi";
    public const string FemaleHun = "nő";

    public const string MaleEng = "male";
    public const string FemaleEng = "female";

    /// <summary>
    /// Matching is exact and case-sensitive: "Male" or a null string gives null, while "male" and
    /// "férfi" both give Male.
    /// </summary>
    public static GenderType? FromStr(string str) => str switch
    {
        MaleHun or MaleEng => GenderType.Male,
        FemaleHun or FemaleEng => GenderType.Female,
        _ => null
    };

    public static string MaleStr(Language language = Language.HU) => language switch
    {
        Language.HU => MaleHun,
        Language.EN => MaleEng,
        _ => throw new KeyNotFoundException(language.ToString())
    };

    public static string FemaleStr(Language language = Language.HU) => language switch
    {
        Language.HU => FemaleHun,
        Language.EN => FemaleEng,
        _ => throw new KeyNotFoundException(language.ToString())
    };
    
    /// <summary>
    /// Example: ToStr(GenderType.Female, Language.EN) returns "female". The language defaults to
    /// HU.
    /// </summary>
    public static string ToStr(GenderType gender, Language language = Language.HU) => gender switch
    {
        GenderType.Male => MaleStr(language),
        GenderType.Female => FemaleStr(language),
        _ => throw new KeyNotFoundException(gender.ToString())
    };
}
