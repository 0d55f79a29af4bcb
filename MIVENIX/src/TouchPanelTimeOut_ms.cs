/*
 * Timeouts in milliseconds for touch panel exchanges; serial links get longer limits than IP, and
 * 120000 ms is two minutes.
 */
namespace MIVENIX
{
    public static class TouchPanelTimeOut_ms
    {
        public const int test_connexion = 1500;
        public const int receive = 2000;
        public const int receive_serial = 5000;
        public const int send_serial = 3000;
        public const int receive_ack_IP = 1000;
        public const int receive_ack_serial = 2000;
        /// <summary>
        /// One photo is allowed 10 s over IP but 120 s over a serial link.
        /// </summary>
        public const int receive_OnePhoto = 10000;
        public const int receive_OnePhoto_serial = 120000;
        public const int receive_MAJ = 120000; // 2mn
        public const int receive_listIndividu_tcp = 120000; // 2mn
        public const int receive_command_getReponse = 2000;
        public const int receive_command_getReponse_listIndividu = 60000;
        public const int checkAcces = 10000;
        public const int checkAccesMinValue = 4000;
        public const int getConfigTimeOut = 4000;
        public const int shortDatabaseRequete = 4000;
        
    }
    
}
