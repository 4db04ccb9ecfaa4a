/*
 * Splits a MICR line string into its parts: ':' brackets the transit field, '$' brackets the
 * amount, and the on-us and dash symbols ('<' and '=' unless the first constructor changes them)
 * separate on-us pieces. Most properties require IsValid and return null otherwise, then re-split
 * the line on every read; nothing is cached. The segment before the first ':' carries the
 * auxiliary on-us and external processing code, and the segment after the second ':' carries on-us
 * and the optional amount.
 */
using System;
using System.Linq;

namespace ICLBuilder
{
    public class MICRLine
    {
        private readonly char TRANSIT_SYMBOL = ':';
        private readonly char ONUS_SYMBOL = '<';
        private readonly char DASH_SYMBOL = '=';
        private readonly char AMOUNT_SYMBOL = '$';

        private string fullMicrLine;
        public string FullMicrLine
        {
            get { return fullMicrLine; }
        }

        public string MicrNoAmount
        {
            get
            {
                if (fullMicrLine.Contains(AMOUNT_SYMBOL))
                {
                    return fullMicrLine.Split(AMOUNT_SYMBOL)[0];
                }
                return fullMicrLine;
            }
        }

        /// <summary>
        /// Only the on-us and dash symbols can be changed; transit and amount symbols stay fixed.
        /// </summary>
        public MICRLine(string fullMicrLine, char onus, char dash)
        {
            ONUS_SYMBOL = onus;
            DASH_SYMBOL = dash;
            this.fullMicrLine = fullMicrLine;
        }

        public MICRLine(string fullMicrLine)
        {
            this.fullMicrLine = fullMicrLine;
        }

        /// <summary>
        /// Valid means exactly two transit symbols and either no amount symbol or exactly two;
        /// "a:1:b$5" fails because it has one '$'.
        /// </summary>
        public bool IsValid
        {
            get
            {
                int tSymbols = fullMicrLine.Count(f => f == TRANSIT_SYMBOL);
                int amountSymbols = fullMicrLine.Count(f => f == AMOUNT_SYMBOL);
                if (tSymbols != 2)
                {
                    return false;
                }
                switch (amountSymbols)
                {
                    case 0:
                    case 2:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public string RoutingNumber
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }

                // The transit segment ends with the check digit, so dropping its last character
                // gives the routing number: ":123456780:" gives "12345678", and CheckDigit gives
                // "0".
                string result = ExtractFullRouting();

                if (result.Length > 0)
                {
                    return result.Substring(0, result.Length - 1);
                }
                return result;
            }
        }

        private string ExtractFullRouting()
        {
            string result = fullMicrLine.Split(TRANSIT_SYMBOL)[1];
            return result;
        }

        public string CheckDigit
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                string result = ExtractFullRouting();
                if (result.Length > 0)
                {
                    return result.Last().ToString();
                }
                return null;
            }
        }

        public string OnUs
        {
            get
            {
                // A line with no transit symbol at all is treated as on-us only and returned
                // trimmed, even though IsValid is false for it.
                if (!fullMicrLine.Contains(TRANSIT_SYMBOL))
                {
                    return fullMicrLine.Trim();
                }
                if (!IsValid)
                {
                    return null;
                }
                // Index 2 is everything after the second transit symbol, cut at the first '$':
                // ":123456780:4567<$0000010000$" gives "4567<".
                string result = fullMicrLine.Split(TRANSIT_SYMBOL)[2];
                if (result.Contains(AMOUNT_SYMBOL))
                {
                    return result.Substring(0, result.IndexOf(AMOUNT_SYMBOL));
                }
                return result;
            }
        }

        public string Amount
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                // IsValid also accepts lines with no '$', which give null here instead of an
                // amount.
                if (fullMicrLine.Count(f => f == AMOUNT_SYMBOL) != 2)
                {
                    return null;
                }
                return fullMicrLine.Split(AMOUNT_SYMBOL)[1];
            }
        }

        /// <summary>
        /// The EPC is a single digit at the end of the leading segment, either last or followed by
        /// one non-digit; a digit preceded by another digit belongs to a longer number and gives
        /// null. For example "&lt;12345&lt;4" gives "4", "&lt;1234&lt;5 " gives "5" and "12345 "
        /// gives null.
        /// </summary>
        public string EPC
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                string result = fullMicrLine.Split(TRANSIT_SYMBOL)[0];
                if (result.Length == 0)
                {
                    return null;
                }
                if (char.IsDigit(result.Last()))
                {
                    return result.Last().ToString();
                }
                if (result.Length < 2)
                {
                    return null;
                }
                if (char.IsDigit(result[result.Length - 2]))
                {
                    if (result.Length < 3)
                    {
                        return result[result.Length - 2].ToString();
                    }
                    if (char.IsDigit(result[result.Length - 3]))
                    {
                        return null;
                    }
                    return result[result.Length - 2].ToString();
                }
                return null;
            }
        }

        public string AuxOnUs
        {
            get
            {
                if (!IsValid)
                {
                    return null;
                }
                string auxOnUS;
                string result = fullMicrLine.Split(TRANSIT_SYMBOL)[0];
                // Exactly two on-us symbols in the leading segment means the auxiliary on-us is
                // the text between them, so "<12345<4" gives "12345".
                if (result.Count(f => f == ONUS_SYMBOL) == 2)
                {
                    return result.Split(ONUS_SYMBOL)[1];
                }
                // With one on-us symbol preceded by a digit, the text before it is returned;
                // otherwise the text after it is kept, or the whole segment when IndexOf returns
                // -1.
                int aux_index = result.IndexOf(ONUS_SYMBOL);
                if (aux_index > 0)
                {
                    if (char.IsDigit(result[aux_index - 1]))
                    {
                        return result.Substring(0, aux_index).Trim();
                    }
                    auxOnUS = result.Substring(aux_index + 1);
                }
                else
                {
                    auxOnUS = result.Substring(aux_index + 1);
                }
                // A found EPC sits at the end of that text, so it is cut off along with one
                // trailing blank: "4 " with no on-us symbol yields EPC "4" and an empty auxiliary
                // on-us.
                if (EPC != null)
                {
                    if (Char.IsWhiteSpace(auxOnUS.Last()))
                    {
                        auxOnUS = auxOnUS.Substring(0, auxOnUS.Length - 2);
                    }
                    else
                    {
                        auxOnUS = auxOnUS.Substring(0, auxOnUS.Length - 1);
                    }
                }
                return auxOnUS.Trim();
            }
        }

        public string AccountNumber
        {
            get
            {
                if (OnUs == null)
                {
                    return string.Empty;
                }
                // Returns the longest piece, the first one on ties: "123=4567890<" gives
                // "4567890"; a null on-us gives an empty string instead.
                string[] split = OnUs.Split(ONUS_SYMBOL, DASH_SYMBOL);
                return split.OrderByDescending(s => s.Length).FirstOrDefault();
            }
        }


        public bool HasValidAmount
        {
            get
            {
                long test;
                // A null Amount, from an invalid line or one without a '$' pair, makes TryParse
                // return false.
                return long.TryParse(Amount, out test);
            }
        }
    }
}
