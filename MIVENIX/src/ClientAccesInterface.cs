/*
 * Contract a client uses to reach the access server: checking and forcing access decisions,
 * reading individuals, photos, balances and passage counts, managing meal reservations, saving
 * passages and pre-payments, enrolling badges, and moving files, updates and messages between
 * client and server. It also covers connection testing, disconnecting and quitting. Only the
 * signatures are given, so timeouts, threading and error handling belong to each implementation.
 */
using QUAMERA;
namespace MIVENIX
{
    public interface ClientAccesInterface
    {
        CheckAccesInfos checkAcces(SendCheckAccesInfo infos);
        byte[]  getPhoto(int individuID);
        ListIndividuInfo getListIndividus( bool withHavePhotoInfo, ProgressDelegate progress);
        CheckAccesInfos forcerRefus(int indivID, int vLecteurID);
        object getConfig(object v_current_config);
        CountPassage getCountPassage(int v_readerID);
        codeAcces savePassageDone( PassageInfos v_passageInfos, bool waitReponse);
        IndivInfoSolde getIndivInfoSolde( SendCheckAccesInfo infos);
        IndividuResaInfos getIndividuResaInfos(SendCheckAccesInfo infos);
        IndividuResaInfos saveIndividuResa(IndividuResaInfos resaInfos);
        ResaDeletedInfos deleteNextResa( int userID, int readerID);
        bool savePreEncaissement(Encaissement _encaissement);
        string enrollerBadge( int individu, string badgeToSave);
        void loadFichiersBadgesFromServeur();
        string loadFichierIndividuFromServeur();
        bool loadMAJ();
        bool loadFiles();
        void sendFileToServeur(string path);
        void sendMessageToServeur(string msg);
        bool testConnexion();
        void quit();
        void disconnect();
        IndivInfoBase getIndivInfos(SendCheckAccesInfo infos);
    }
}
