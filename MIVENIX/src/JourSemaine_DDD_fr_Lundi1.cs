/*
 * French weekday names numbered from Monday 1 through Sunday 7.
 */
namespace MIVENIX
{
    public enum JourSemaine_DDD_fr_Lundi1
    {
        lundi = 1,
        mardi = 2,
        mercredi = 3,
        jeudi = 4,
        vendredi = 5,
        samedi = 6,
        dimanche = 7
    }
}
