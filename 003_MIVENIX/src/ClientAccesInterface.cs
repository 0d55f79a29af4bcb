/*
 * Declares what an access client must provide: access checks and forced refusals, photos,
 * individual lists, configuration, passage counts, disconnecting and quitting.
 */
namespace MIVENIX
{
    public interface ClientAccesInterface
    {
         CheckAccesInfos checkAcces(SendCheckAccesInfo infos);
         byte[] getPhoto(int individuID);
         ListIndividuInfo getListIndividus(bool withHavePhotoInfo,QUAMERA.ProgressDelegate progress);
         CheckAccesInfos forcerRefus(int indivID,int vLecteurID);
         object getConfig(object v_current_config);
         CountPassage getCountPassage(int v_readerID);
         void quit();
         void disconnect();
    }
}
