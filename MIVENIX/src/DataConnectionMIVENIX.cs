using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using QUAMERA;
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
    public class DatabaseConnectionParams
    {
        /// <summary>
        /// Static and shared by every connection: once set, the alternate-password retry in
        /// checkConnectNewPass is never tried again in this process.
        /// </summary>
        public static bool PassChecked;

        private const int _DBPortDefaut = 3050;
        public const String _userDefaut = "client";
        public const String _passDefaut = "client";
        public const string DefautBasePathName = "127.0.0.1:C:\\PelmenoCSv2\\database\\data.gdb";
        private string _dbConnect;
        public int portNumber;

        /// <summary>
        /// Setting the connection string also re-parses it for a port, so assigning portNumber
        /// afterwards overrides any port found here.
        /// </summary>
        public string dbConnect
        {
            get { return _dbConnect; }
            set
            {
                _dbConnect = value;
                setDBPortFromDBConnect(value);
            }
        }

        public string user;

        private string _pass;

        public string pass
        {
            // newpass takes precedence. An empty stored password falls back to the default.
            get
            {
                if (newpass)
                    return "NEWPASS_PLACEHOLDER";
                else if (_pass != String.Empty)
                    return _pass;
                else
                    return _passDefaut;
            }
            set
            {
                _pass = value;
            }
        }

        public bool newpass;

        /// <summary>
        /// Takes the digits between the first '/' and the next ':'. For example
        /// "srv/3051:C:\\db\\data.gdb" sets portNumber to 3051. Text that is not a number leaves
        /// the port unchanged. The argument is not used; _dbConnect is read instead.
        /// </summary>
        public void setDBPortFromDBConnect(String val)
        {
            //test si le port est saisie dans le champ nom de la base
            if (_dbConnect.IndexOf('/') > 0)
            {
                string strPortTest = "";
                int pos = _dbConnect.IndexOf("/");
                for (int i = pos + 1; i < _dbConnect.Length; i++)
                {
                    if (_dbConnect[i] == ':')
                        break;
                    else
                        strPortTest += _dbConnect[i];
                }
                if (strPortTest != "")
                {
                    try
                    {
                        portNumber = int.Parse(strPortTest);
                    }
                    catch { };
                }
            }
        }

        public DatabaseConnectionParams()
        {
            // dbConnect is set before portNumber, so the default 3050 always wins over a port
            // parsed from the default path.
            dbConnect = DefautBasePathName;
            portNumber = _DBPortDefaut;
            pass = _passDefaut;
            user = _userDefaut;
        }

        internal void saveNewpass(bool newpass)
        {
            try
            {
                PelmenoIniFile.saveValue("General", "newpass", QUAMERAConvert.boolToInt(newpass).ToString());
            }
            catch
            {
                QUAMERAConsole.WriteLine("Impossible de sauvegarder newpass ");
            }
        }
    }

    /// <summary>
    /// classe de base des formulaires mivenix permettant le reset de la connexion base
    /// </summary>
    public class DataConnectedMIVENIX : QUAMERA.DMISQLInterface
    {
        protected DataConnectionMIVENIX _dataConnection;
        protected DataConnectedMIVENIX(DataConnectionMIVENIX v_dataConnection)
        {
            _dataConnection = v_dataConnection;
        }

        protected DataConnectionMIVENIX getDataConnection()
        {
            return _dataConnection;
        }

        #region DMISQLInterface Members

        public int Exec(string sql)
        {
            return getDataConnection().Exec(sql);
        }

        public System.Data.DataTable Select(string sql)
        {
            return getDataConnection().Select(sql);
        }

        public int SelectInt(string sql)
        {
            return getDataConnection().SelectInt(sql);
        }

        public Int64 SelectInt64(string sql)
        {
            return getDataConnection().SelectInt64(sql);
        }

        public object SelectValue(string sql)
        {
            return getDataConnection().SelectValue(sql);
        }

        public string SelectString(string sql)
        {
            return getDataConnection().SelectString(sql);
        }

        #endregion
        public long getID(string tableName)
        {
            return getDataConnection().getID(tableName);
        }
    }

    /// <summary>
    /// classe de base des formulaires mivenix permettant le reset de la connexion base
    /// </summary>
    public class DataConnectedMIVENIXAndPhoto : DataConnectedMIVENIX
    {
        protected DataConnectedMIVENIXAndPhoto(DataConnectionMIVENIXAndPhoto v_dataConnection)
            : base(v_dataConnection)
        {
        }
        protected DataConnectedMIVENIXAndPhoto(DataConnectionMIVENIX v_dataConnection)
            : base(v_dataConnection)
        {
        }

        /// <summary>
        /// Returns null when there is no connection, or when the connection is not exactly of the
        /// photo-enabled type. Subclasses of that type also return null.
        /// </summary>
        protected DataConnectionMIVENIX getDataConnectionPhoto()
        {
            if (_dataConnection == null)
                return null;
            else if (_dataConnection.GetType() == typeof(DataConnectionMIVENIXAndPhoto))
                return ((DataConnectionMIVENIXAndPhoto)_dataConnection).getDataConnectionPhoto();
            else
                return null;
        }
        /// <summary>
        /// Hides the base method with the same body. Both return the same field.
        /// </summary>
        protected DataConnectionMIVENIX getDataConnection()
        {
            return _dataConnection;
        }

        /// <summary>
        /// Direct cast: throws InvalidCastException if the connection was built without photo
        /// support.
        /// </summary>
        protected DataConnectionMIVENIXAndPhoto getDataConnectionAndPhoto()
        {
            return (DataConnectionMIVENIXAndPhoto)_dataConnection;
        }
    }

    /// <summary>
    /// classe de connexion à la base de données
    /// </summary>
    public class DataConnectionMIVENIX :System.ComponentModel.Component, QUAMERA.DMISQLInterface
    {
        public delegate void MsgEventHandler(object sender, MsgEventArgs me);
        public event MsgEventHandler OnMsg;

        /// <summary>
        /// Variable qui représente la connexion en base de données
        /// </summary>
        public FbConnection Connection;
        /// <summary>
        /// variable static pour acces depuis tous les objets à la connexion default
        /// </summary>
        public static DataConnectionMIVENIX DataMIVENIX;

        private string _lastSQL;

        /// <summary>
        /// sauvegarde du dernier sql executé
        /// </summary>
        public string lastSQL
        {
            get { return _lastSQL; }
        }

        /// <summary>
        /// variable retenant la date de la derniere connexion ayant réussie
        /// </summary>
        private DateTime _lastConnectOK;
        /// <summary>
        /// variable retenant la date du dernier check de connection
        /// </summary>
        private DateTime _lastCheckConnection;

        /// <summary>
        /// verifie la connexion à la base
        /// </summary>
        /// <returns></returns>
        public bool isConnectionOK()
        {
            //si pas de check de connection
            if (QUAMERA.QUAMERADateTime.delayPassedMs(_lastConnectOK, 60000) && QUAMERA.QUAMERADateTime.delayPassedMs(_lastCheckConnection, 60000))
            {
                //on effectue
                try
                {
                    // The check time is recorded before connecting, so a failing server is retried
                    // at most once a minute.
                    _lastCheckConnection = DateTime.Now;
                    Connect();
                }
                catch { }
                // _lastConnectOK is refreshed by Connection_StateChange when the state becomes
                // Open, not by Connect itself.
                return !QUAMERA.QUAMERADateTime.delayPassedMs(_lastConnectOK, 20000);
            }
            else
                return true;

        }

        public event EventHandler OnConnect;
        public event EventHandler OnDisconnect;

        protected DatabaseConnectionParams _baseParams;

        /// <summary>
        /// Defaults to false, so a lost connection is only rebuilt when a caller opts in.
        /// </summary>
        private bool _ResetOnFbException;

        public string GetDBConnect()
        {
            return _baseParams.dbConnect;
        }

        public bool ResetOnFbException
        {
            set { _ResetOnFbException = value; }
        }

        public int DBPort { get { return _baseParams.portNumber; } }

        public static bool IsCreated()
        {
            return DataMIVENIX != null;
        }

        /// <summary>
        /// Transaction courante sur la connexion de la base de données
        /// </summary>
        protected FbTransaction Transaction = null;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// fonction qui crée la connexion à la base de donées
        /// </summary>
        public DataConnectionMIVENIX()
        {
            InitializeComponent();
            _baseParams = getBaseParams();
            SetConnection();
        }

        /// <summary>
        /// fonction qui crée la connexion à la base de donées
        /// </summary>
        public DataConnectionMIVENIX(DatabaseConnectionParams v_baseParams)
        {
            InitializeComponent();
            _baseParams = v_baseParams;
            SetConnection();
        }

        /// <summary>
        /// fonction qui crée la connexion à la base de donées
        /// </summary>
        public DataConnectionMIVENIX(string dbConnect)
        {
            InitializeComponent();
            _baseParams = new DatabaseConnectionParams();
            _baseParams.dbConnect = dbConnect;
            SetConnection();
        }

        /// <summary>
        /// Runs on the finalizer thread. Exceptions are swallowed because a throw here would end
        /// the process.
        /// </summary>
        ~DataConnectionMIVENIX()
        {
            //On referme la connexion
            try
            {
                Disconnect();
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        public override string ToString()
        {
            return GetDBConnect();
        }

 




        /// <summary>
        /// Reads the ini file when present, otherwise returns the defaults. The section name is
        /// tried as "General" first, then "general".
        /// </summary>
        public static DatabaseConnectionParams getBaseParams()
        {
            DatabaseConnectionParams baseParams = new DatabaseConnectionParams();
            string nomfichier = PelmenoIniFile.getFileName();
            if (System.IO.File.Exists(nomfichier))
            {
                IniFile fichier;
                try
                {
                    fichier = new IniFile(nomfichier);
                }
                catch
                {
                    // One retry after 1 s in case the file is briefly locked by a writer. A second
                    // failure propagates.
                    System.Threading.Thread.Sleep(1000);
                    fichier = new IniFile(nomfichier);
                }
                string sect = "General";
                if (!fichier.SectionExists(sect))
                    sect = "general";
                if (fichier.SectionExists(sect))
                {
                    baseParams.dbConnect = fichier.GetValue(sect, "DBConnect", "");
                    try
                    {
                        baseParams.portNumber = int.Parse(fichier.GetValue(sect, "DBPort", "3050"));
                    }
                    catch { };
                    // Older key layout: BaseServer and BaseName are combined as "server:path", or
                    // just the path when the server is empty.
                    if (baseParams.dbConnect == "")
                    {
                        string BaseServer = fichier.GetValue(sect, "BaseServer", "");
                        string BaseName = fichier.GetValue(sect, "BaseName", "");
                        if (BaseServer != "")
                            baseParams.dbConnect = BaseServer + ":" + BaseName;
                        else
                            baseParams.dbConnect = BaseName;
                    }
                    // Password is assigned after newpass, but the pass getter checks newpass
                    // first, so the stored Password only counts when newpass is off.
                    baseParams.newpass = fichier.GetValue(sect, "newpass", 0) == "1";
                    baseParams.pass = fichier.GetValue(sect, "Password", "client");

                    // "User_name" takes precedence over "UserName".
                    if (fichier.GetValue(sect, "User_name") != string.Empty)
                        baseParams.user = fichier.GetValue(sect, "User_name");
                    else
                        baseParams.user = fichier.GetValue(sect, "UserName", "client");
                }
            }
            return baseParams;
        }


        /// <summary>
        /// fermeture de la connexion à la base si elle est ouverte
        /// </summary>
        public void Disconnect()
        {
            try
            {
                if (Connection != null && Connection.State != System.Data.ConnectionState.Closed)
                    Connection.Close();
            }
            catch { }
        }

        /// <summary>
        /// fonction de fermeture de la connexion à la base
        /// </summary>
        private void CloseConnection()
        {
            Disconnect();
        }

        /// <summary>
        /// An empty dbConnect is replaced by the default path and written back into the parameters.
        /// Only the connection string is replaced, so an existing FbConnection object and its event
        /// handler are kept.
        /// </summary>
        public void SetConnection()
        {
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder();
            if (_baseParams.dbConnect == "")
                _baseParams.dbConnect = DatabaseConnectionParams.DefautBasePathName;
            csb.Database = _baseParams.dbConnect;
            csb.UserID = _baseParams.user;
            csb.Password = _baseParams.pass;
            csb.Port = _baseParams.portNumber;

            // Dialect 3 is the Firebird SQL dialect used for every connection built here.
            csb.Dialect = 3;

            if (Connection == null)
                CreateConnexionObject();

            Connection.ConnectionString = csb.ToString();
        }

        /// <summary>
        /// on crée un objet fbconnection
        /// </summary>
        private void CreateConnexionObject()
        {
            Connection = new FbConnection();
            Connection.StateChange += new System.Data.StateChangeEventHandler(Connection_StateChange);
        }

        /// <summary>
        /// Handles only errors whose message mentions "password". On the first such failure in the
        /// process it flips newpass, retries once, and persists the flag on success. On failure it
        /// restores the flag and connection string.
        /// </summary>
        private bool checkConnectNewPass(Exception ex)
        {
            if (!ex.Message.ToLower().Contains("password"))
                return false;
            else if (!DatabaseConnectionParams.PassChecked)
            {
                //on test avec l'autre mot de passe
                DatabaseConnectionParams.PassChecked = true;
                // The flag must be flipped before SetConnection, because the pass getter reads it
                // when the connection string is built.
                _baseParams.newpass = !_baseParams.newpass;
                SetConnection();
                try
                {
                    Connection.Open();
                    _baseParams.saveNewpass(_baseParams.newpass);
                    return true;
                }
                catch
                {
                    _baseParams.newpass = !_baseParams.newpass;
                    SetConnection();
                    return false;
                }
            }
            else
                return false;
        }

        /// <summary>
        /// fonction de connexion à la base
        /// </summary>
        public void Connect()
        {
            // Has no effect if already open. A password error may be recovered once through
            // checkConnectNewPass, and otherwise the original exception is rethrown.
            if (Connection.State != System.Data.ConnectionState.Open)
            {
                try
                {
                    Connection.Open();
                    // Any successful open disables the alternate-password retry for the rest of
                    // the process.
                    DatabaseConnectionParams.PassChecked = true; //la commande passe donc  c'est bon
                }
                catch (Exception ex)
                {
                    if (!checkConnectNewPass(ex))
                        throw ex;
                }
            }
        }


        /// <summary>
        /// Drops the FbConnection object so that SetConnection creates a new one with a fresh
        /// StateChange subscription. Any open Transaction field is left as it is.
        /// </summary>
        public void ResetConnexion()
        {
            try
            {
                Disconnect();
            }
            catch { }
            Connection = null;
            SetConnection();
        }

        private bool ResetConnectionOnFbExceptionIfNeeded(FirebirdSql.Data.FirebirdClient.FbException e)
        {
            if (e == null)
                return false;

            // Only runs when ResetOnFbException was enabled, and only for errors classified as a
            // lost connection.
            if (_ResetOnFbException && IsNoConnectionException(e))
            {
                displayError("-ResetConnexion : " + e.Message + " - stack : " + e.StackTrace);
                ResetConnexion();
                return true;
            }
            return false;
        }

        private bool IsNoConnectionException(FirebirdSql.Data.FirebirdClient.FbException e)
        {
            return e.ErrorCode == 335544726 || e.ErrorCode == 335544721   // connection refused , connection reseted
                 || e.ToString().ToLower().Contains("error reading data") // connection lost
                 || e.ToString().ToLower().Contains("complete network request"); //si le port est mal saisie et ne contact pas le serveur
        }

        /// <summary>
        /// effectue une connexion à la base en fonction des parametres de connexion passés et renvoi une datatable
        /// contenant le retour d'un select
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DataTable Select(string sql)
        {
            _lastSQL = sql;
            DataTable Table = null;

            if (Connection.State == System.Data.ConnectionState.Closed)
                Connection.Open();
            try
            {
                FbDataAdapter myAdapter = new FbDataAdapter();
                if (Transaction != null)
                    myAdapter.SelectCommand = new FbCommand(sql, Connection, Transaction);
                else
                    myAdapter.SelectCommand = new FbCommand(sql, Connection);
                Table = new DataTable();
                myAdapter.Fill(Table);
            }
            catch (FirebirdSql.Data.FirebirdClient.FbException e)
            {
                // Closing before the reset matters: the reset then drops a closed connection. The
                // original exception is still rethrown.
                if (Transaction == null)
                    CloseConnection();
                ResetConnectionOnFbExceptionIfNeeded(e);
                throw;
            }
            if (Transaction == null)
                CloseConnection();
            return Table;
        }

        /// <summary>
        /// effectue une connexion à la base en fonction des parametres de connexion passés et renvoi la premiere valeur
        /// du retour d'un select
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public object SelectValue(string sql)
        {
            _lastSQL = sql;
            object result = null;

            if (Connection.State == System.Data.ConnectionState.Closed)
                Connection.Open();
            try
            {
                FbCommand command;
                if (Transaction != null)
                    command = new FbCommand(sql, Connection, Transaction);
                else
                    command = new FbCommand(sql, Connection);
                FbDataReader rdr = command.ExecuteReader();
                if (rdr.Read())
                    result = rdr.GetValue(0);
                else
                    result = null;
                if (result == DBNull.Value)
                    result = null;

                rdr.Close();
            }
            catch (FirebirdSql.Data.FirebirdClient.FbException e)
            {
                if (Transaction == null)
                    CloseConnection();
                ResetConnectionOnFbExceptionIfNeeded(e);
                throw;
            }

            if (Transaction == null)
                CloseConnection();
            return result;
        }

        /// <summary>
        /// effectue un select et renvoie le premier champ de la recupération sous forme d'entier
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int SelectInt(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return 0;
            else
                return Convert.ToInt32(val);
        }

        /// <summary>
        /// effectue un select et renvoie le premier champ de la recupération sous forme d'un Datetime
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public DateTime SelectDateTime(string sql)
        {
            object val = SelectValue(sql);
            if (val != null)
                return Convert.ToDateTime(val);
            else
                return new DateTime(0);
        }

        /// <summary>
        /// effectue un select et renvoie le premier champ de la recupération sous forme d'un long
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public Int64 SelectInt64(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return 0;
            else
                return Convert.ToInt64(val);
        }

        /// <summary>
        /// effectue un select et renvoie le premier champ de la recupération sous forme d'une chaine
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public string SelectString(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return "";
            else
                return val.ToString();
        }

        /// <summary>
        ///  effectue un select et renvoie le premier champ de la recupération sous forme d'un float
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public float SelectFloat(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return 0;
            else
                return Convert.ToSingle(val);
        }

        /// <summary>
        /// Uses a direct unboxing cast, so a value not stored as float throws InvalidCastException.
        /// </summary>
        public float SelectFloat_TestErrorConvert(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return 0;
            else
                return (float)val;
        }

        /// <summary>
        /// effectue un select et renvoie le premier champ de la recupération sous forme de decimal
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public decimal SelectDecimal(string sql)
        {
            object val = SelectValue(sql);
            if (val == null)
                return decimal.Zero;
            else
                return Convert.ToDecimal(val);
        }

        public bool fieldExistsInTable(string tablename, string fieldname)
        {
            return DataMIVENIXLoader.fieldExistsInTable(this, tablename, fieldname);
        }

        public bool tableExists(string tablename)
        {
            return DataMIVENIXLoader.tableExists(this, tablename);
        }

        /// <summary>
        /// Tries the Firebird generator named after the table. If that fails, it falls back to
        /// max(ID)+1, which returns 0 on an empty table because NULL maps to 0.
        /// </summary>
        public Int64 getID(string tableName)
        {
            string sql;
            try
            {
                sql = "select gen_ID(" + tableName + ",1) from rdb$database";
                return SelectInt64(sql);
            }
            catch
            {
                sql = "select max(ID)+1 from " + tableName;
                return SelectInt64(sql);
            }

        }
        /// <summary>
        /// effectue une connexion à la base en fonction des parametres de connexion passés.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public int Exec(string sql)
        {
            _lastSQL = sql;
            int res = 0;

            if (Connection.State == System.Data.ConnectionState.Closed)
                Connection.Open();
            try
            {
                FbCommand cmd = null;
                if (Transaction != null)
                    cmd = new FbCommand(sql, Connection, Transaction);
                else
                    cmd = new FbCommand(sql, Connection);
                res = cmd.ExecuteNonQuery();
            }
            catch (FirebirdSql.Data.FirebirdClient.FbException e)
            {
                if (Transaction == null)
                    CloseConnection();
                ResetConnectionOnFbExceptionIfNeeded(e);
                throw;
            }
            if (Transaction == null)
                CloseConnection();
            return res;
        }

        /// <summary>
        /// A null command returns 0 only after the connection has been opened. _lastSQL is set from
        /// the command's text before the null check.
        /// </summary>
        public int Exec(FbCommand cmd)
        {
            _lastSQL = cmd.CommandText;
            int res = 0;

            if (Connection.State == System.Data.ConnectionState.Closed)
                Connection.Open();
            try
            {
                if (cmd == null)
                    return 0;
                if (cmd.Connection == null)
                    cmd.Connection = Connection;
                // Attaches the current transaction only when the command has none of its own.
                if (Transaction != null && cmd.Transaction == null)
                    cmd.Transaction = Transaction;
                res = cmd.ExecuteNonQuery();
            }
            catch (FirebirdSql.Data.FirebirdClient.FbException e)
            {
                if (Transaction == null)
                    CloseConnection();
                ResetConnectionOnFbExceptionIfNeeded(e);
                throw;
            }
            if (Transaction == null)
                CloseConnection();
            return res;
        }
        

        public void displayError(string msg)
        {
            if (OnMsg != null)
                OnMsg(this, new MsgEventArgs("Erreur : " + msg));
        }

        public void displayMsg(string msg)
        {
            if (OnMsg != null)
                OnMsg(this, new MsgEventArgs(msg));
        }

        /// <summary>
        /// Any open transaction is committed first, so nesting is not supported: the outer work is
        /// committed at that point. A failed commit releases that transaction and throws.
        /// </summary>
        public void StartTransaction()
        {
            if (Transaction != null)
            {
                try
                {
                    Transaction.Commit();
                }
                finally
                {
                    Transaction.Dispose();
                    Transaction = null;
                }
            }
            if (Connection.State == System.Data.ConnectionState.Closed)
                Connection.Open();
            Transaction = Connection.BeginTransaction();
        }

        /// <summary>
        /// fonction de validation de la transaction si la connexion est ouverte
        /// </summary>
        public void Commit()
        {
            // Commit and Rollback always close the connection, even when no transaction was open.
            if (Transaction != null)
            {
                Transaction.Commit();
                Transaction.Dispose();
                Transaction = null;
            }
            CloseConnection();
        }

        /// <summary>
        /// Errors are written only to the QUAMERA console and only when it is active, otherwise they
        /// are lost.
        /// </summary>
        public void Commit_NoException()
        {
            try
            {
                Commit();
            }
            catch (Exception ex)
            {
                if (QUAMERAConsole.Active)
                    QUAMERAConsole.WriteLine("Erreur Commit : " + ex.Message);
            }
        }

        /// <summary>
        /// Fonction d'annulation de la transaction en cours
        /// </summary>
        public void Rollback()
        {
            if (Transaction != null)
            {
                Transaction.Rollback();
                Transaction.Dispose();
                Transaction = null;
            }
            CloseConnection();
        }

        public void Rollback_NoException()
        {
            try
            {
                Rollback();
            }
            catch (Exception ex)
            {
                if (QUAMERAConsole.Active)
                    QUAMERAConsole.WriteLine("Erreur rollback : " + ex.Message);
            }
        }

        /// <summary>
        /// Fonction d'initialisation des composants du l'environnement
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Tracks the last successful open time used by isConnectionOK and forwards open and close
        /// as events.
        /// </summary>
        private void Connection_StateChange(object sender, System.Data.StateChangeEventArgs e)
        {
            if (e.CurrentState == System.Data.ConnectionState.Closed)
            {
                if (OnDisconnect != null)
                    OnDisconnect(this, null);
            }
            else if (e.CurrentState == System.Data.ConnectionState.Open)
            {
                _lastConnectOK = DateTime.Now;
                if (OnConnect != null)
                    OnConnect(this, null);            
            }
        }
    }


    /// <summary>
    /// Main database plus an optional photos.gdb in the same folder, which is connected lazily on
    /// first request.
    /// </summary>
    public class DataConnectionMIVENIXAndPhoto : DataConnectionMIVENIX
    {
        protected bool _tryConnectdataConnectionPhotoDone = false;
        private DataConnectionMIVENIX _dataConnectionPhoto;

        /// <summary>
        /// Only one attempt is made. After a failure it returns null for the lifetime of this
        /// object.
        /// </summary>
        public DataConnectionMIVENIX getDataConnectionPhoto()
        {
            if (!_tryConnectdataConnectionPhotoDone)
                tryConnectDataConnectionPhoto();
            return _dataConnectionPhoto;
        }

        /// <summary>
        /// fonction de creation de la dataconnection photos
        /// </summary>
        /// <param name="mainBaseParams"></param>
        /// <returns></returns>
        public static DataConnectionMIVENIX GetDataConnectionPhoto(DatabaseConnectionParams mainBaseParams)
        {
            // Uses the default user, password and port, and the same folder as the main database.
            DatabaseConnectionParams connectionDataConnectionPhoto = new DatabaseConnectionParams();
            connectionDataConnectionPhoto.dbConnect = QUAMERAFileNameFunctions.ReplaceFileName(mainBaseParams.dbConnect, "photos.gdb");
            return new DataConnectionMIVENIX(connectionDataConnectionPhoto);
        }


        private DataConnectionMIVENIX createDataConnectionPhoto()
        {
            if (_dataConnectionPhoto == null)
            {
                DatabaseConnectionParams connectionDataConnectionPhoto = new DatabaseConnectionParams();
                // Copies the port and credentials, including the newpass flag, before dbConnect is
                // set, so a port written in the path still overrides the copied one.
                connectionDataConnectionPhoto.portNumber = this.DBPort;
                connectionDataConnectionPhoto.pass = _baseParams.pass;
                connectionDataConnectionPhoto.user = _baseParams.user;
                connectionDataConnectionPhoto.newpass = _baseParams.newpass;
                connectionDataConnectionPhoto.dbConnect = QUAMERAFileNameFunctions.ReplaceFileName(_baseParams.dbConnect, "photos.gdb");
                _dataConnectionPhoto = new DataConnectionMIVENIX(connectionDataConnectionPhoto);
            }
            return _dataConnectionPhoto;
        }

        private void tryConnectDataConnectionPhoto()
        {
            // Marked done before connecting, so a failure is not retried later.
            _tryConnectdataConnectionPhotoDone = true;
            if (_dataConnectionPhoto == null)
                _dataConnectionPhoto = createDataConnectionPhoto();
            try
            {
                _dataConnectionPhoto.Connect();
            }
            catch
            {
                _dataConnectionPhoto = null;
            }
        }

    }
}
