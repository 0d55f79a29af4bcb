/*
 * Days of the week numbered from Sunday at 0 to Saturday at 6.
 */
namespace MIVENIX
{
    public enum JourSemaine_dimanche0
    {
        dimanche=0,
        lundi=1,
        mardi=2,
        mercredi=3,
        jeudi=4,
        vendredi=5,
        samedi=6
    }
}
