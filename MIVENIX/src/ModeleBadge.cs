/*
 * Badge models with explicit numbers from 0 to 18, spanning barcode, chip card, proximity and
 * reader-specific formats; ModeleUnknown is 5, and ModeleEnd takes the last number, 18.
 */
namespace MIVENIX
{
    public  enum ModeleBadge
    {
        ModeleCodeBarreQUAMERA = 0,
        ModeleCartePuce = 1,
        ModeleHandKey = 2,
        ModeleDCN = 3,
        ModeleProxQUAMERA = 4,
        ModeleUnknown = 5,
        ModeleCRIC = 6,
        ModeleProxLattes = 7,
        ModeleCodeBarreQUAMERA10 = 8,
        ModeleCodeBarreQUAMERA12 = 9,
        ModeleARD = 10,
        ModeleSTID_LorraineMultipass = 11,
        ModeleSTID_MyFare = 12,
        ModeleSTID_CarteJeuneMidiPyr = 13,
        ModeleSYTEL = 14,
        STIDDecimal = 15,
        ModelebadgeNum = 16,
        ModeleKorrigo = 17,
        ModeleEnd = 18
    }
}
