/*
 * French weekday names numbered from Sunday 0 through Saturday 6, the same numbering as .NET
 * DayOfWeek.
 */
namespace MIVENIX
{
        public enum JourSemaine_DDD_fr_dimanche0
        {
            dimanche = 0,
            lundi = 1,
            mardi = 2,
            mercredi = 3,
            jeudi = 4,
            vendredi = 5,
            samedi = 6,
        }
}
