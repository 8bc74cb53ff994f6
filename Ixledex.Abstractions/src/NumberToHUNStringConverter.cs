/*
 * Spells a whole number of up to nine digits in Hungarian words. MoneyToString walks the digits
 * from right to left and, at each position, adds a group word with its ones, a tens word or a
 * hundreds word. Every piece is prepended through AddNum to a static result. The result and the
 * separator are static fields that MoneyToString resets when it starts, so each call rebuilds them
 * from empty.
 */
using System;

namespace Ixledex.Abstractions
{
    public class NumberToHUNStringConverter
    {
        private static string[] CONES = { "", "egy", "kettő", "három", "négy", "öt", "hat", "hét", "nyolc", "kilenc" };
        private static string[] CTENS = { "", "tíz", "húsz", "harminc", "negyven", "ötven", "hatvan", "hetven", "nyolcvan", "kilencven" };
        private static string[] CUTAG = { "", "ezer", "millió" };
        private static string sep = "";
        private static string resultString = "";

        private static void AddNum(string ns, long money)
        {
            // Pieces arrive right to left, so each one is prepended. Once something has been
            // written and the absolute amount exceeds 2000, later group words end with "-": 5001
            // gives "ötezer-egy", while 1234 gives "egyezerkétszázharmincnégy".
            resultString = ns + resultString;
            if (resultString != "")
            {
                if (Math.Abs(money) > 2000)
                {
                    sep = "-";
                }
            }
        }

        private static string Ones(string moneyStr, int moneyStrLen)
        {
            // Subtracting 48, the code of '0', turns the character at index moneyStrLen - 1 into
            // its digit value; a zero digit gives an empty word.
            return CONES[Convert.ToByte(moneyStr[moneyStrLen - 1]) - 48];
        }

        private static string Tens(string moneyStr, int moneyStrLen)
        {
            string ret = "";
            // moneyStr[moneyStrLen] is the tens digit and the next character is its units digit;
            // 10 and 20 stand alone as "tíz" and "húsz", while 1x and 2x take the joining forms
            // "tizen" and "huszon".
            switch (moneyStr[moneyStrLen])
            {
                case '1':
                    if (moneyStr[moneyStrLen + 1] == '0')
                    {
                        ret = "tíz";
                    }
                    else
                    {
                        ret = "tizen";
                    }
                    break;
                case '2':
                    if (moneyStr[moneyStrLen + 1] == '0')
                    {
                        ret = "húsz";
                    }
                    else
                    {
                        ret = "huszon";
                    }
                    break;
                default:
                    ret = CTENS[Convert.ToByte(moneyStr[moneyStrLen]) - 48];
                    break;
            }

            return ret;
        }

        public static string MoneyToString(long money)
        {
            resultString = "";
            sep = "";
            string str = "";
            int len = 0, ctr = 0, ofs = 0, dgr = 0;

            if (money != 0)
            {
                // Math.Abs throws OverflowException for long.MinValue.
                str = Convert.ToString(Math.Abs(money));
                len = str.Length;

                if (len < 10)
                {
                    // 'tagonkénti feldolgozás
                    for (; len > 0; len--)
                    {
                        // ctr counts digit positions from the right, starting at 1 for the units,
                        // and Ones(str, len) reads that same digit.
                        ctr = str.Length - len + 1;
                        if (Decimal.Remainder(ctr - 1, 3) == Decimal.Zero)
                        {
                            // ofs and dgr select the three digits of the group whose units sit at
                            // ctr. The leftmost group may be shorter: for "1234" the thousands
                            // group is ofs 0, dgr 1. A group whose digits are all zero, such as
                            // "000", adds no word.
                            ofs = str.Length - (Convert.ToInt32(Decimal.Divide(ctr - 1, 3)) + 1) * 3;
                            dgr = 3;
                            if (ofs < 0)
                            {
                                ofs = 0;
                                dgr = Convert.ToInt32(Decimal.Remainder(str.Length, 3));
                                if (dgr == 0) dgr = 3;
                            }
                            if (Convert.ToInt32(str.Substring(ofs, dgr)) > 0)
                            {
                                // Before a group word 2 is "két"; "kettő" stays only at the end.
                                AddNum((ctr > 1 ? Ones(str, len).Replace("kettő", "két") : Ones(str, len)) + CUTAG[Convert.ToInt32(Decimal.Divide(ctr - 1, 3))] + sep, money);
                            }
                        }
                        //'tízesek
                        if (Decimal.Remainder(ctr + 1, 3) == Decimal.Zero)
                        {
                            AddNum(Tens(str, len - 1), money);
                        }
                        //'százasok
                        if (Decimal.Remainder(ctr, 3) == Decimal.Zero && Ones(str, len) != "")
                        {
                            AddNum(Ones(str, len).Replace("kettő", "két") + "száz", money);
                        }
                    }

                    if (money < 0)
                    {
                        resultString = "mínusz "+resultString;
                    }
                }
                else
                {
                    resultString = "Az érték túl nagy, így nem konvertálható! A konvertálás 9 számjegyig működik!";
                }
            }
            else
            {
                resultString = "nulla";
            }

            return resultString;
        }
    }
}
