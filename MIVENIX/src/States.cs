/*
 * Reply states: not initialised, no reply, reply received, inactive.
 */
namespace MIVENIX
{
    public enum States
    {
        Non_init = 0,
        Non_Reponse = 1,
        Reponse_OK = 2,
        Non_actif = 3
    }
}
