/*
 * Numbers the functions a badge can carry; BadgeTable casts the FONCTION_BADGES_TECH column
 * straight to this enum, so each value must keep its number.
 */
namespace MIVENIX
{
    public enum BadgeFonction
    {
        FB_Inconnue = 0,
        FB_PassageClient = 1,
        FB_LaisserPasser = 2,
        FB_ForcerRefus = 3,
        FB_CleControleAcces = 4,
        FB_CleControleDebit = 5,
        FB_CleControleReservation = 6,
        FB_Compteur = 7,
        FB_TicketPM = 8,
        FB_EssaiOuverture = 9,
        FB_AccesContinue = 10,
        FB_Configuration = 11,
        FB_Passagemanuel = 12,
        FB_End = 13,
    }
    
}
