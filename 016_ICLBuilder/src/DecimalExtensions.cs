/*
 * Formats a decimal as an implied-decimal string, so 12.5m becomes "12.50" and then "1250".
 */
using System;

namespace ICLBuilder
{
    public static class DecimalExtensions 
    {
        public static string ToImpliedDecimal(this decimal number)
        {
            // Invariant culture guarantees a period to strip; -3.456m gives "-3.46" and then
            // "-346".
            return number.ToString("F2", System.Globalization.CultureInfo.InvariantCulture).Replace(".", string.Empty);
        }
    }
}
