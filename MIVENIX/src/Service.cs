/*
 * Service kinds numbered from 0 to 11, with C_NoService at zero and c_serviceEnd holding the last
 * number.
 */
namespace MIVENIX
{
    public enum Service
    {
        C_NoService = 0,
        C_Restauration = 1,
        C_Frais = 2,
        C_Acces = 3,
        C_Reservation = 4,
        C_Cafeteria = 5,
        C_TousServices = 6,
        C_Photocopie = 7,
        C_boisson = 8,
        c_foyer = 9,
        c_retard = 10,
        c_serviceEnd = 11

	}
}
