using System;
using System.Globalization;
using UnityEngine;

namespace Assets.utils
{
    public static class DateTimeUtils
    {
        /// <summary>
        /// Round-trip pattern, so text written by Stringify keeps full precision.
        /// </summary>
        private const string FMT = "O";

        public static string Stringify(DateTime datetime)
        {
            return datetime.ToString(FMT);
        }

        public static DateTime Parse(string str)
        {
            // Accepts only this exact pattern; any other string throws FormatException. The kind
            // (UTC, local or unspecified) comes back as it was written.
            return DateTime.ParseExact(str, FMT, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
    }
}
