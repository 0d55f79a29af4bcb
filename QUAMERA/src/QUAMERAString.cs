using System;

namespace QUAMERA
{
    public static class QUAMERAString
    {
        public static string addQuotes(string value)
        { return "'" + value + "'"; }

        /// <summary>
        /// Complète à gauche avec c jusqu'à length caractères, ou garde les length premiers.
        /// </summary>
        public static string padLeftOrTrunc(string value, int length, char c)
        {
            if (value.Length > length) return value.Substring(0, length);
            return value.PadLeft(length, c);
        }

        /// <summary>
        /// Complète à droite avec des espaces jusqu'à length caractères, ou garde les length premiers.
        /// </summary>
        public static string padRightOrTrunc(string value, int length)
        {
            if (value.Length > length) return value.Substring(0, length);
            return value.PadRight(length);
        }

        public static string RemoveGuillemets(string value)
        { return RemoveChars(value, new char[] { '"' }); }

        public static string RemoveChars(string value, char[] chars)
        { return String.Join("", value.Split(chars)); }
    }
}
