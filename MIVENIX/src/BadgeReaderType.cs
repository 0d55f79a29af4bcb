/*
 * Lists badge reader technologies, from barcode to proximity variants, numbered from zero.
 */
namespace MIVENIX
{
    public enum BadgeReaderType
    {
        unknown = 0,
        barcode = 1,
        prox = 2,
        proxMyFare = 3,
        prox_bi_techno = 4,
        idcapt_korrigo = 5,
    }
}
