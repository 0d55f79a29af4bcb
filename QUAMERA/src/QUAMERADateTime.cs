using System;
using System.Globalization;

namespace QUAMERA
{
    public static class QUAMERADateTime
    {
        private static CultureInfo _fr = new CultureInfo("fr-FR");

        /// <summary>
        /// Millisecondes écoulées depuis date : négatif tant que date est à venir.
        /// </summary>
        public static double timeElapsed_ms(DateTime date)
        { return (DateTime.Now - date).TotalMilliseconds; }

        public static double timeElapsedSec(DateTime date)
        { return (DateTime.Now - date).TotalSeconds; }

        public static bool delayPassedMs(DateTime date, int delay_ms)
        { return timeElapsed_ms(date) > delay_ms; }

        /// <summary>
        /// Lundi 1 … dimanche 7.
        /// </summary>
        public static int DayOfWeek_Lundi1(DateTime date)
        { return date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek; }

        /// <summary>
        /// "HH:mm" : seule l'heure compte, la date est dateZero.
        /// </summary>
        public static DateTime fromHeureStr(string heure)
        { return dateZero().Add(TimeSpan.Parse(heure.Trim(), CultureInfo.InvariantCulture)); }

        public static string toStringHeure(DateTime date)
        { return date.ToString("HH:mm", CultureInfo.InvariantCulture); }

        public static DateTime dateZero()
        { return new DateTime(0); }

        public static bool isNull(DateTime date)
        { return date <= dateZero(); }

        /// <summary>
        /// Par exemple "lun. 14 déc.".
        /// </summary>
        public static string getFrenchJourMonthShort(DateTime date)
        { return date.ToString("ddd d MMM", _fr); }

        public static string toStringHeureJourFr(DateTime date)
        { return date.ToString("HH:mm:ss dd/MM/yyyy", _fr); }
    }
}
