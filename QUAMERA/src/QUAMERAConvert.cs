using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace QUAMERA
{
    /// <summary>
    /// Conversions de valeurs : booléens, hexadécimal, montants, textes de carte, images.
    /// </summary>
    public static class QUAMERAConvert
    {
        public static int boolToInt(bool value)
        { return value ? 1 : 0; }

        /// <summary>
        /// Lève une exception si le texte n'est pas hexadécimal ou dépasse un int.
        /// </summary>
        public static int HexToDec(string hexa)
        { return Convert.ToInt32(hexa.Trim(), 16); }

        public static long HexToDec64(string hexa)
        { return Convert.ToInt64(hexa.Trim(), 16); }

        public static string DecToHex(int value)
        { return value.ToString("X"); }

        /// <summary>
        /// Accepte ',' comme '.' pour séparateur décimal.
        /// </summary>
        public static decimal stringToDecimal(string value)
        { return decimal.Parse(value.Trim().Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture); }

        public static string currencyToString(decimal value)
        { return value.ToString("0.00", CultureInfo.InvariantCulture); }

        /// <summary>
        /// "414243" donne "ABC".
        /// </summary>
        public static string HexaStringToAsciiString(string hexa)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i + 1 < hexa.Length; i += 2)
                sb.Append((char)HexToDec(hexa.Substring(i, 2)));
            return sb.ToString();
        }

        /// <summary>
        /// "AB" donne "65 66" avec séparateur, "6566" sans.
        /// </summary>
        public static string AsciiStringToDecimalString(string ascii, bool withSpace)
        {
            string[] codes = new string[ascii.Length];
            for (int i = 0; i < ascii.Length; i++) codes[i] = ((int)ascii[i]).ToString();
            return String.Join(withSpace ? " " : "", codes);
        }

        /// <summary>
        /// "AB" donne "41 42" avec séparateur, "4142" sans.
        /// </summary>
        public static string AsciiStringToHexaString(string ascii, bool withSpace)
        {
            string[] codes = new string[ascii.Length];
            for (int i = 0; i < ascii.Length; i++) codes[i] = ((int)ascii[i]).ToString("X2");
            return String.Join(withSpace ? " " : "", codes);
        }

        public static Image StreamToImage(byte[] bytes)
        { return ImageConverter.bytesToImage(bytes); }
    }
}
