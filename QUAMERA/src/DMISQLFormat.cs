using System;

namespace QUAMERA
{
    public static class DMISQLFormat
    {
        /// <summary>
        /// Le texte en chaîne SQL entre quotes, les quotes doublées : "l'eau" donne "'l''eau'".
        /// </summary>
        public static string toSQL(string value)
        { return QUAMERAString.addQuotes(value.Replace("'", "''")); }
    }
}
