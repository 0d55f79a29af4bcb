/*
 * Reads and writes access-control data through DataConnectionMIVENIX by building Firebird SQL text
 * and mapping rows into reader settings, weekly access schedules, photos and passage counts.
 * Weekly schedules start in loadPrestationNoControl, which joins reader IDs into a list.
 * loadPrestationAccesNoControl then groups the rows per reader and hands each day's hours to
 * loadAccesJourList. LoadReader loads the global defaults from the LECTEUR row with id 0 before
 * the reader's own row, so per-reader nulls fall back to them. Passage counting picks a meal
 * through getCurrentRepasWithCompte, which shares the cached NO_COMPTE_PASSAGE column check, then
 * counts PASSAGE rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
 
using FirebirdSql.Data.FirebirdClient;

using System.Windows.Forms;
using QUAMERA;

using static QUAMERA.QUAMERAConvert;
using static QUAMERA.QUAMERADataRow;

using static QUAMERA.QUAMERAFunctions;


namespace MIVENIX
{
	/// <summary>
	/// Holds no state apart from the cached column check; every method is static and takes the
	/// connection to use.
	/// </summary>
	public  class DataMIVENIXLoader
	{
        /// <summary>
        /// Tri-state cache for whether REPAS has NO_COMPTE_PASSAGE: notDefined until checked, then
        /// true or false. It is static, so the first connection that checks decides the answer for the
        /// whole process.
        /// </summary>
        static QUAMERABool _repasDoCOMPTEPASSAGEExists = QUAMERABool.notDefined;


        /// <summary>
        /// Appends one time window to a day's list, creating the list through ref on first use, so
        /// days with no access stay null. A null HEURE_DEBUT or HEURE_FIN widens the window to
        /// midnight or 23:59 respectively.
        /// </summary>
        static void loadAccesJourList(DataRow row, ref List<AccesJour> list)
        {
            if (list == null)
                list = new List<AccesJour>();
            var heureDebut = new DateTime(2010, 01, 01, 00, 00, 00);
            var heureFin = new DateTime(2010, 01, 01, 23, 59, 00);
            if (!row.IsNull("HEURE_DEBUT"))
                heureDebut = (DateTime)row["HEURE_DEBUT"];
            if (!row.IsNull("HEURE_FIN"))
                heureFin = (DateTime)row["HEURE_FIN"];
            list.Add(new AccesJour(heureDebut, heureFin));
        }


        /// <summary>
        /// Builds a comma-separated reader list, e.g. {4, 9, 12} gives "4,9,12"; a null or empty
        /// list produces no text, which the callee treats as no reader filter.
        /// </summary>
        public static AccesHebdoLecteurList loadPrestationNoControl(DataConnectionMIVENIX dataconnection, List<int> lecteursList)
        {
            var lecteursListStr = string.Empty;
            if (lecteursList != null && lecteursList.Count > 0)
            {
                for (int i = 0; i < lecteursList.Count; i++)
                    if (i == 0)
                        lecteursListStr += lecteursList[i].ToString();
                    else
                        lecteursListStr += "," + lecteursList[i].ToString();
            }
            return loadPrestationAccesNoControl(dataconnection, lecteursListStr);
        }

        /// <summary>
        /// Keeps only the parts that parse as integers and rewrites them in canonical form, so " 3,
        /// x,07" gives "3,7". If nothing parses, it returns the SQL literal null, so the in clause
        /// matches no rows instead of producing invalid syntax.
        /// </summary>
        static string sanitizeIdList(string idList)
        {
            var ids = new List<string>();
            foreach (var part in idList.Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return ids.Count > 0 ? string.Join(",", ids) : "null";
        }

        /// <summary>
        /// Rows come sorted by reader. Each row adds its access hours to every weekday flagged 1 on
        /// that row, so a reader with several access rows collects several windows per day.
        /// </summary>
        public static AccesHebdoLecteurList loadPrestationAccesNoControl(DataConnectionMIVENIX dataconnection, string lecteursList)
        {
            AccesHebdoLecteurList accesHebdoLecteurList = new AccesHebdoLecteurList();
            string cndLecteurs = "";
            if (lecteursList.Length > 0)
                cndLecteurs = " and pl.lecteur in (" + sanitizeIdList(lecteursList) + ")";

            // Only readers linked through PRESTATION_LECTEUR are returned, and the not-null test
            // on pl.lecteur means lecteurID is set on every row. The left joins keep prestations
            // that have no acces or hours rows; those rows have null day flags and add no window.
            var dt = dataconnection.Select("select p.id, p.designation, p.NO_CONTROL, pl.lecteur lecteurID, ha.HEURE_DEBUT, ha.HEURE_FIN, a.*  from PRESTATION p left join acces a on a.prestation = p.id join PRESTATION_LECTEUR pl on pl.PRESTATION = p.id " +
                                           "  left join HEURE_ACCES ha on ha.ACCES = a.id  where p.SERVICE = 3 and p.NO_CONTROL = 1 and pl.lecteur is not null " + cndLecteurs + " order by pl.lecteur");
            foreach (DataRow row in dt.Rows)
            {
                AccesHebdoLecteur accesHebdoLecteur = null;
                if (row["lecteurID"] != DBNull.Value)
                {
                    // Linear search that reuses the reader's existing entry, so there is one
                    // AccesHebdoLecteur per reader ID.
                    foreach (AccesHebdoLecteur accesHebdolec in accesHebdoLecteurList.list)
                        if (accesHebdolec.idlecteur == (int)row["lecteurID"])
                            accesHebdoLecteur = accesHebdolec;
                    if (accesHebdoLecteur == null)
                    {
                        accesHebdoLecteur = new AccesHebdoLecteur();
                        accesHebdoLecteur.idlecteur = (int)row["lecteurID"];
                        accesHebdoLecteurList.list.Add(accesHebdoLecteur);
                    }
                }
                if (!row.IsNull("lundi") && (int)row["lundi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.lundi);
                if (!row.IsNull("mardi") && (int)row["mardi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.mardi);
                if (!row.IsNull("mercredi") && (int)row["mercredi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.mercredi);
                if (!row.IsNull("jeudi") && (int)row["jeudi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.jeudi);
                if (!row.IsNull("vendredi") && (int)row["vendredi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.vendredi);
                if (!row.IsNull("samedi") && (int)row["samedi"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.samedi);
                if (!row.IsNull("dimanche") && (int)row["dimanche"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.dimanche);
                // ferie can only come from a.*, so its presence in the result table is checked
                // before it is read.
                if (row.Table.Columns.Contains(nameof(AccesHebdoLecteur.ferie)) && !row.IsNull(nameof(AccesHebdoLecteur.ferie)) && (int)row["ferie"] == 1)
                    loadAccesJourList(row, ref accesHebdoLecteur.ferie);
            }
            return accesHebdoLecteurList;
        }



        /// <summary>
        /// Loads into the shared static Badge.badgeParams, creating it if none exists yet; later
        /// calls reload that same instance.
        /// </summary>
        public static void LoadBadgeParams(DataConnectionMIVENIX dataconnection, BadgeParams badgeParams)
        {
            if (Badge.badgeParams == null)
                Badge.badgeParams = new BadgeParams();
            Badge.badgeParams.loadFromBase(dataconnection);

        }

        /// <summary>
        /// Finds the badge range that contains badgeNum. Exactly one match is required; no match or
        /// several overlapping ranges give ModeleUnknown.
        /// </summary>
        public static ModeleBadge getBadgeModeleFromPlageBadge(DataConnectionMIVENIX dataconnection, int badgeNum)
        {
            DataTable dt = dataconnection.Select("select MODELEBADGE from MODELEBADGE_FOR_BADGES where " + badgeNum.ToString() + " between BADGE_DEBUT and BADGE_FIN");
            if (dt.Rows.Count == 1)
                return (ModeleBadge)dt.Rows[0][0];
            else
                return ModeleBadge.ModeleUnknown;
        }

        /// <summary>
        /// Loads the global display defaults first, then the given reader's row. Failures while
        /// reading the defaults are swallowed, and any default not yet set keeps its previous
        /// static value.
        /// </summary>
        public static void LoadReader(DataConnectionMIVENIX dataconnection, ReaderBase reader)
        {
            try
            {
                // Photos are shown globally only when DISPLAY_PHOTOS is exactly 1.
                ReaderBase.displayPhotoGeneral = dataconnection.SelectInt("select DISPLAY_PHOTOS from TOUCHPANEL_PARAMS") == 1;
                //global parameter
                DataTable dt = dataconnection.Select("select * from LECTEUR where id=0");
                if (dt != null && dt.Rows.Count != 0)
                {
                    DataRow row = dt.Rows[0];
                    try
                    {
                        ReaderBase.displaySoldeGeneral = getbool(row, "DISPLAY_SOLDE");
                        ReaderBase.displaySoldeStudentGeneral = getbool(row, "DISPLAY_SOLDE_STUDENT");
                        ReaderBase.displaySoldePostpaiementGeneral = getbool(row, "DISPLAY_SOLDE_POSTPAIEMENT");
                        // false is passed as this flag's default for when the column gives no
                        // value.
                        ReaderBase.displaySoldeNRepasSeulGeneral = getbool_ifNotNullAndExists(row, "DISPLAYSOLDE_NREPASSEUL", false);
                    }
                    catch
                    { }
                }
            }
            catch
            {
            }
            // A null reader means only the global defaults are refreshed.
            if (reader != null)
            {
                //lecteur
                DataTable dt = dataconnection.Select("select * from LECTEUR where id=" + reader.Id.ToString());
                if (dt == null || dt.Rows.Count == 0)
                {
                    // An ID with no LECTEUR row is reset to 0, so callers can tell that nothing
                    // matched.
                    reader.Id = 0;
                }
                else
                {
                    DataRow row = dt.Rows[0];
                    if (row["designation"] != System.DBNull.Value)
                        reader.name = row["designation"].ToString();
                    if (row["service"] != System.DBNull.Value)
                        reader.service = (Service)((int)row["service"]);
                    if (row["prestation"] != System.DBNull.Value)
                        reader.prestationResa = (int)row["prestation"];
                    if (row["repas"] != System.DBNull.Value)
                        reader.repasResa = (int)row["repas"];
                    // Each of these flags is on only when the stored value is exactly 1.
                    reader.noRecordPassage = getInt_CheckExists(row, "NO_RECORD_PASSAGE") == 1;
                    reader.AntiPassBack_sec = getInt_CheckExists(row, "ANTI_PASS_BACK_SEC");
                    reader.consultation = getInt_CheckExists(row, "consultation") == 1;
                    reader.boissonAdd= getInt_CheckExists(row, "boissonAdd") == 1;
                    // entree is tri-state: true or false from the column, and notDefined when the column
                    // is null.
                    if (row["entree"] != System.DBNull.Value)
                    {
                        if ((int)row["entree"] == 1)
                            reader.entree = QUAMERABool.booltrue;
                        else
                            reader.entree = QUAMERABool.boolfalse;
                    }
                    else
                        reader.entree = QUAMERABool.notDefined;
                    // These reads share one try block, so if one throws, the settings after it
                    // keep their previous values. Each display flag falls back to the global
                    // default loaded above when the reader's column is null, which is why the
                    // globals must be loaded first.
                    try
                    {
                        reader.service_hors_resa = (Service)getInt(row, "service_hors_resa");
                        reader.display_photo = getbool_ifNotNull(row, "display_photo", ReaderBase.displayPhotoGeneral);
                        reader.display_solde = getbool_ifNotNull(row, "DISPLAY_SOLDE", ReaderBase.displaySoldeGeneral);
                        reader.display_solde_student = getbool_ifNotNull(row, "DISPLAY_SOLDE_STUDENT", ReaderBase.displaySoldeStudentGeneral);
                        reader.display_solde_postpaiment = getbool_ifNotNull(row, "DISPLAY_SOLDE_POSTPAIEMENT", ReaderBase.displaySoldePostpaiementGeneral);
                        reader.display_Solde_NRepasSeul = getbool_ifNotNullAndExists(row, "DISPLAYSOLDE_NREPASSEUL", ReaderBase.displaySoldeNRepasSeulGeneral);

                    }
                    catch
                    { }
                }
            }
        }

        /// <summary>
        /// Stores the reader's connection text; a null connection returns at once, and any database
        /// error is ignored.
        /// </summary>
        public static void setReaderConnexionInfo(DataConnectionMIVENIX dataconnection, int readerID, string connexionInfo)
        {
            if (dataconnection == null)
                return;

            try
            {
                dataconnection.Exec(
                    "update LECTEUR set connexionInfo=" + QUAMERAFirebird.quotedStr(connexionInfo) + " where ID = " + readerID.ToString());
            }
            catch
            { }
        }

        /// <summary>
        /// Does the same update as the three-argument overload, then saves the panel model and
        /// writes a connection log row. Each step has its own error handling, so a failure in the
        /// first step or in the log step does not stop the others.
        /// </summary>
        public static void setReaderConnexionInfo(DataConnectionMIVENIX dataconnection, int readerID, string connexionInfo, ModeleTouchPanel modele)
        {
            if (dataconnection == null)
                return;

            try
            {
                dataconnection.Exec(
                    "update LECTEUR set connexionInfo=" + QUAMERAFirebird.quotedStr(connexionInfo) + " where ID = " + readerID.ToString());
            }
            catch
            { }
            // Wrapped in a delegate so the same update can be retried after the column is added.
            // An unknown model leaves the stored value untouched.
            MethodInvoker doModelSave = new MethodInvoker(() =>
            {
                if (modele != ModeleTouchPanel.unknown)
                    dataconnection.Exec(
                    "update LECTEUR_TOUCHPANEL set modele =" + QUAMERAFirebird.quotedStr(modele.ToString()) + " where ID = " + readerID.ToString());
            });
            try { 
                doModelSave(); 
            }
            catch 
            {
                // A failed model update is taken to mean the MODELE column is missing; the column
                // is added and the update is tried once more.
                dataconnection.Exec("alter table LECTEUR_TOUCHPANEL add MODELE VARCHAR(20)");
                try
                {
                    doModelSave();
                }
                catch
                {
                }
            }
            try
            {
                // The log row is written only when LECTEUR_LOG exists; its id comes from the
                // LECTEUR_LOG generator and connected is set to 1.
                if(tableExists(dataconnection, "LECTEUR_LOG"))
                    dataconnection.Exec(
                    "insert into LECTEUR_LOG (id,lecteur,jour_heure,connected) values (gen_id(LECTEUR_LOG,1)," + readerID.ToString() +",CURRENT_TIMESTAMP,1) ");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists the readers that logged a connection today, one line per reader. Each line gives
        /// the last connection time, then the id, designation, connection info and model joined by
        /// " - ". coalesce turns missing text into empty parts so one null does not null the whole
        /// line, and only readers with a LECTEUR_TOUCHPANEL row appear.
        /// </summary>
        public static List<string> getTouchPanelConnectedInfos(DataConnectionMIVENIX dataconnection)
        {
            var infos = new List<string>();
            var dt = dataconnection.Select(
                "select  l.id ||' - '||coalesce(l.DESIGNATION,'')||' - '||coalesce(l.CONNEXIONINFO,'')||' - '||coalesce(t.MODELE,'') as infos, max(log.JOUR_HEURE) as lastconnection " +
                " from LECTEUR_LOG log"+
                " join LECTEUR_TOUCHPANEL t on t.id = log.LECTEUR " +
                " join LECTEUR l on l.id = log.LECTEUR " +
                " where cast(log.JOUR_HEURE as date) = CURRENT_DATE and log.CONNECTED = 1 " +
                " group by l.id, l.DESIGNATION, l.CONNEXIONINFO, t.MODELE");
            foreach(DataRow row in dt.Rows)
            {
                // Column 1 is max(JOUR_HEURE), which cannot be null here because every group has
                // at least one log row dated today.
                infos.Add(QUAMERADateTime.toStringHeureJourFr((DateTime)row[1]) + " : " + row[0].ToString());
            }

            return infos;
        }


 
        /// <summary>
        /// Returns the bytes of the first PHOTO row for the person, or null when there is no
        /// connection or no row; large images are shrunk by photoCheckSize before they are
        /// returned.
        /// </summary>
        public static byte[] GetPhoto(DataConnectionMIVENIX dataconnection, int indivID)
        {
            if (dataconnection == null)
                return null;

            dataconnection.Connect();
            string selectCmd = "select photo, individu  from PHOTO where individu=" + indivID.ToString();

            using (FirebirdSql.Data.FirebirdClient.FbCommand myCommand = new FirebirdSql.Data.FirebirdClient.FbCommand(selectCmd, dataconnection.Connection))
            using (FirebirdSql.Data.FirebirdClient.FbDataReader myReader = myCommand.ExecuteReader())
            {
                while (myReader.Read())
                {
                    // Called with a null buffer, GetBytes returns the field length, which sizes
                    // the array for the second call that copies the data.
                    long lbytestogettotal = myReader.GetBytes(0, 0, null, 0, int.MaxValue);
                    byte[] bytearray = new byte[lbytestogettotal];
                    myReader.GetBytes(0, 0, bytearray, 0, (int)lbytestogettotal);
                    return photoCheckSize(bytearray);
                }
                return null;
            }
        }

        /// <summary>
        /// Photos over 200000 bytes are re-encoded through reduceToJpeg with a 200 by 200 size;
        /// smaller photos pass through unchanged. If decoding or encoding throws, the original
        /// bytes are returned.
        /// </summary>
        static byte[] photoCheckSize(byte[] photo)
        {
            try
            {
            if (photo.Length > 200000)
            {
                Bitmap bitmap = QUAMERA.ImageConverter.reduceToJpeg(QUAMERA.ImageConverter.bytesToImage(photo), new Size(200, 200), 40);
                return QUAMERA.ImageConverter.imageToBytes(bitmap);
            }
            return photo;
            }
            catch
            {
                return photo;
            }
        }

        /// <summary>
        /// Returns the time stamp of the person's stored photo. It returns the null date from
        /// ElvoTro.getNullDate when there is no connection, no non-null photo or any error; test
        /// the result with ElvoTro.isNullDate.
        /// </summary>
        public static DateTime havePhoto(DataConnectionMIVENIX dataconnection, int indivID)
        {
            try
            {
            if (dataconnection == null)
                return ElvoTro.getNullDate();
            dataconnection.Connect();
            string selectCmd = "select DATE_HEURE from PHOTO where individu=" + indivID.ToString() +" and photo is not null";
            object o = dataconnection.SelectValue(selectCmd);
            if (o != null)
                return (DateTime)o;
            else
                return ElvoTro.getNullDate();
            }
            catch
            {
                return ElvoTro.getNullDate();
            }
        }


        public static Image GetPhotoImg(DataConnectionMIVENIX dataconnection, int indivID)
        {
            if (dataconnection == null)
                return null;
            else
                return QUAMERAConvert.StreamToImage(GetPhoto(dataconnection, indivID));

        }
        /// <summary>
        /// Counts today's passages for the current meal. For C_Restauration the meal is the REPAS
        /// row whose hours contain the current time, and C_Reservation uses meal 2. Any other
        /// service keeps 0, which drops the meal filter.
        /// </summary>
        public static int getCountPassage(DataConnectionMIVENIX dataconnection, Service service, bool withPassageRegul, int[] lecteurList)
        {
            int repas = 0;
            if (service == Service.C_Restauration)
            {
                repas = dataconnection.SelectInt("select id from REPAS where current_time between cast(HEURE_DEBUT as time) and cast(HEURE_FIN as time)");
            }
            else if (service == Service.C_Reservation)
            {
                repas = 2;
            }
            return getCountPassageOfRepas(dataconnection, repas, service, withPassageRegul, lecteurList, DateTime.Now);
        }

        /// <summary>
        /// Counts passages that were accepted, or refused but forced. Reservation passages are
        /// matched on DATE_REPAS_RESA and all others on jour. A meal of 0, an allowed regulation
        /// passage and a null or empty reader list each leave their filter out.
        /// </summary>
        public static int getCountPassageOfRepas(DataConnectionMIVENIX dataconnection, int repas, Service service, bool withPassageRegul, int[] lecteurList, DateTime jour)
        {
            string listStr = "";
            if (lecteurList != null)
            {
                // Joins the reader IDs with commas and no trailing comma, e.g. {2, 7} gives "2,7".
                for (int i = 0; i < lecteurList.Length; i++)
                    if (i == (lecteurList.Length - 1))
                        listStr = listStr + lecteurList[i].ToString();
                    else
                        listStr = listStr + lecteurList[i].ToString() + ",";
            }
            string req = " select count(*) as CountPassages from PASSAGE " +
                                " where ((refus=0)or(refus>0 and forced=1)) " +
                                " and service= " + ((int)service).ToString() + IfThen(service == Service.C_Reservation, " and DATE_REPAS_RESA = " + QUAMERAFirebird.ToSQLJour(jour), " and jour = " + QUAMERAFirebird.ToSQLJour(jour));
            if (repas != 0)
                req = req + " and idrepas= " + repas.ToString();
            // When regulation passages are not wanted, rows with TYPE_PASSAGE 1 are excluded.
            if (!withPassageRegul)
                req = req + " and TYPE_PASSAGE<>1 ";
            if (listStr != "")
                req = req + " and lecteur in (" + listStr + ") ";
            return dataconnection.SelectInt(req);
        }

        /// <summary>
        /// Counts the same way as getCountPassageOfRepas, but always for today and filtered by
        /// prestation instead of meal; a prestation of 0 counts them all.
        /// </summary>
        public static int getCountPassageOfPrestation(DataConnectionMIVENIX dataconnection, Service service, bool withPassageRegul, int[] lecteurList, int prestation)
        {
            var jour = DateTime.Now;
            string listStr = "";
            if (lecteurList != null)
            {
                for (int i = 0; i < lecteurList.Length; i++)
                    if (i == (lecteurList.Length - 1))
                        listStr = listStr + lecteurList[i].ToString();
                    else
                        listStr = listStr + lecteurList[i].ToString() + ",";
            }
            string req = " select count(*) as CountPassages from PASSAGE " +
                                " where ((refus=0)or(refus>0 and forced=1)) " +
                                " and service= " + ((int)service).ToString() + IfThen(service == Service.C_Reservation, " and DATE_REPAS_RESA = " + QUAMERAFirebird.ToSQLJour(jour), " and jour = " + QUAMERAFirebird.ToSQLJour(jour));
            if (prestation != 0)
                req = req + " and prestation = " + prestation.ToString();
            if (!withPassageRegul)
                req = req + " and TYPE_PASSAGE<>1 ";
            if (listStr != "")
                req = req + " and lecteur in (" + listStr + ") ";
            return dataconnection.SelectInt(req);
        }


        /// <summary>
        /// Counts reservation passages for one meal date. The service is fixed at 4 and matched on
        /// DATE_REPAS_RESA, with the same meal, regulation and reader filters as the other
        /// counters.
        /// </summary>
        public static int getCountResasOfRepas(DataConnectionMIVENIX dataconnection, int repas, bool withPassageRegul, int[] lecteurList, DateTime date_repas_resa)
        {
            string listStr = "";
            if (lecteurList != null)
            {
                for (int i = 0; i < lecteurList.Length; i++)
                    if (i == (lecteurList.Length - 1))
                        listStr = listStr + lecteurList[i].ToString();
                    else
                        listStr = listStr + lecteurList[i].ToString() + ",";
            }
            string req = " select count(*) as CountPassages from PASSAGE " +
                                " where ((refus=0)or(refus>0 and forced=1)) " +
                                " and service = 4 " +
                                " and DATE_REPAS_RESA = " + QUAMERAFirebird.ToSQLJour(date_repas_resa);
            if (repas != 0)
                req = req + " and idrepas= " + repas.ToString();
            if (!withPassageRegul)
                req = req + " and TYPE_PASSAGE<>1 ";
            if (listStr != "")
                req = req + " and lecteur in (" + listStr + ") ";
            return dataconnection.SelectInt(req);
        }




        /// <summary>
        /// Queries the schema only on the first call; later calls in the process reuse the cached
        /// answer, even when they pass a different connection.
        /// </summary>
        static bool comptePassageOfRepasExists(DataConnectionMIVENIX dataconnection)
        {
            if (_repasDoCOMPTEPASSAGEExists == QUAMERABool.notDefined)
            {
                if (dataconnection.SelectInt(QUAMERAFirebird.fieldExistsInTable_sql("REPAS", "NO_COMPTE_PASSAGE")) > 0)
                    _repasDoCOMPTEPASSAGEExists = QUAMERABool.booltrue;
                else
                    _repasDoCOMPTEPASSAGEExists = QUAMERABool.boolfalse;
            }
            return _repasDoCOMPTEPASSAGEExists == QUAMERABool.booltrue;
        }

        /// <summary>
        /// Returns a clause that skips meals flagged NO_COMPTE_PASSAGE = 1, treating null as
        /// counted, or no clause when the column does not exist.
        /// </summary>
        static string addSQLDoComptePassageOnrepas(DataConnectionMIVENIX dataconnection)
        {
             if (comptePassageOfRepasExists(dataconnection))
                return " and (NO_COMPTE_PASSAGE <> 1 or NO_COMPTE_PASSAGE is null) ";
            else
                return "";
        }
        /// <summary>
        /// Finds the counted meal whose time window contains the time of jourheure. With
        /// lastIfrepasEnded and no match, it falls back to the highest id among meals that ended
        /// earlier. Example: at 15:00, with meal 2 from 11:00 to 14:00 and meal 3 from 18:00 to
        /// 21:00, the first query gives 0 and the fallback gives 2. The fallback picks the highest
        /// id, not the latest end time.
        /// </summary>
        public static int getCurrentRepasWithCompte(DataConnectionMIVENIX dataconnection, DateTime jourheure, bool lastIfrepasEnded)
        {
            var rep = dataconnection.SelectInt("select id from REPAS where " + QUAMERAFirebird.ToSQLHeureSeule(jourheure) + 
                " between cast(HEURE_DEBUT as time) and cast(HEURE_FIN as time) " + 
                addSQLDoComptePassageOnrepas(dataconnection));
            if (rep == 0 & lastIfrepasEnded)
                rep = dataconnection.SelectInt("select max(id) from REPAS where  cast(HEURE_FIN as time) < " + QUAMERAFirebird.ToSQLHeureSeule(jourheure) + 
                    addSQLDoComptePassageOnrepas(dataconnection));
            return rep;
        }

        /// <summary>
        /// Sets currentRepas as getCountPassage chooses its meal, then counts per reader. For
        /// services other than restauration and reservation, currentRepas keeps the value passed
        /// in, and that value becomes the meal filter.
        /// </summary>
        public static int[,] getCountPassageByReader(DataConnectionMIVENIX dataconnection, Service service, DateTime jourheure, ref int currentRepas)
        {

            if (service == Service.C_Restauration)
            {
                currentRepas = getCurrentRepasWithCompte(dataconnection, jourheure, true);
            }
            else if (service == Service.C_Reservation)
            {
                currentRepas = 2;
            }

            return getCountPassageOfRepasByReader(dataconnection, service, currentRepas, jourheure);
           
        }

        /// <summary>
        /// Returns one [reader, count] pair per reader for the given day, filtered on jour for
        /// every service. A null reader becomes 0, a meal of 0 drops the meal filter, and an empty
        /// result gives a 0 by 2 array.
        /// </summary>
        public static int[,] getCountPassageOfRepasByReader(DataConnectionMIVENIX dataconnection, Service service, int repas, DateTime jour)
        {
            string req = " select lecteur, count(*) as CountPassages from PASSAGE " +
                                " where ((refus=0)or(refus>0 and forced=1)) " +
                                " and service= " + ((int)service).ToString() +
                                " and jour = " + QUAMERAFirebird.ToSQLJour(jour);
            if (repas != 0)
                req = req + " and idrepas = " + repas.ToString();
            req = req + " group by lecteur ";
            DataTable dt = dataconnection.Select(req);
            var r = new int[dt.Rows.Count, 2];
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Rows[i][0] != System.DBNull.Value)
                    r[i, 0] = (int)dt.Rows[i][0];
                else
                    r[i, 0] = 0;
                // Convert.ToInt32 accepts whatever integer type the driver returns for count(*),
                // where a direct cast would need the exact type.
                r[i, 1] = Convert.ToInt32(dt.Rows[i][1]);
            }
            return r;
        }
        /// <summary>
        /// gen_id with a step of 0 reads the current value of the PASSAGE generator without
        /// advancing it; any error gives 0.
        /// </summary>
        public static long lastPassageAdded(DataConnectionMIVENIX dataconnection)
        {
            try
            {
                return dataconnection.SelectInt64("select gen_id(PASSAGE,0) as lastpassage from rdb$database");
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Finds the service 1 prestation whose access hours, on acces rows with regroupement 1,
        /// overlap the meal's window. They overlap when the access starts inside the window, or
        /// starts at or before it and ends after its start. For example, a meal from 11:30 to 13:30
        /// and an access from 11:00 to 12:00 match by the second test.
        /// </summary>
        public static int getPrestationOfRepas(DataConnectionMIVENIX dataconnection, int repas)
        {
            string req =
            " select p.ID as prestation " +
            " from REPAS r, HEURE_ACCES h, PRESTATION p " +
            " left join ACCES a on a.valeur = p.id " +
            " where a.regroupement = 1 " +
            " and h.acces = a.id " +
            " and (((h.heure_debut >= r.heure_debut) and (h.heure_debut < r.heure_fin)) " +
            "     or ((h.heure_debut <= r.heure_debut) and (h.heure_fin > r.heure_debut))) " +
            " and r.ID = " + repas + " and p.service = 1";
            return dataconnection.SelectInt(req);
        }

        /// <summary>
        /// Runs the same overlap query as getPrestationOfRepas and reads the weekday flags of its
        /// first row: column 0 is the prestation, and columns 1 to 7 are lundi to dimanche.
        /// </summary>
        public static DateTime getNextJourOfRepas(DataConnectionMIVENIX dataconnection, int repas)
        {
            string req =
             " select p.id prestation,lundi,mardi,mercredi,jeudi,vendredi,samedi,dimanche " +
             " from REPAS r, HEURE_ACCES h, PRESTATION p " +
             " left join ACCES a on a.valeur = p.id " +
             " where a.regroupement = 1 " +
             " and h.acces = a.id " +
             " and (((h.heure_debut >= r.heure_debut) and (h.heure_debut < r.heure_fin)) " +
             "     or ((h.heure_debut <= r.heure_debut) and (h.heure_fin > r.heure_debut))) " +
             " and r.ID = " + repas + " and p.service = 1 ";
            DataTable dt = dataconnection.Select(req);
            DataRow row = dt.Rows[0];
            // The day number from DayOfWeek_Lundi1 is used directly as a column index, and the
            // scan starts at the column after it.
            int dayOfweek = QUAMERADateTime.DayOfWeek_Lundi1(DateTime.Now);
            int numDecal = 1;
            // Scans to the end of the week, then wraps to column 1; numDecal keeps counting across
            // both loops, so the offset stays right after the wrap. Example: from index 5 with
            // only lundi flagged, columns 6 and 7 are skipped at offsets 1 and 2, and column 1
            // returns now plus 3 days. If only the current day is flagged, the second loop reaches
            // it at offset 7.
            for (int j = dayOfweek + 1; j <= 7; j++)
            {
                if ((int)row[j] == 1)
                    return DateTime.Now.AddDays(numDecal);
                numDecal++;
            }
            for (int j = 1; j <= 7; j++)
            {
                if ((int)row[j] == 1)
                    return DateTime.Now.AddDays(numDecal);
                numDecal++;
            }

            // Reached only when no weekday is flagged at all.
            throw (new AccesException(codeAcces.No_resa_repas));
        }	

        /// <summary>
        /// Counts the named table's columns in the system catalogue, so a table counts as existing
        /// when it has at least one column; names are compared upper-cased.
        /// </summary>
        public static bool tableExists(DataConnectionMIVENIX dataconnection, string tablename)
        {
            return dataconnection.SelectInt("select  count(*) as N from rdb$relation_fields r " +
                " where upper(rdb$relation_name)=" + QUAMERAFirebird.ToSQLString(tablename.ToUpper())) > 0;
        }
        /// <summary>
        /// Does the same catalogue lookup but also requires a column with the given name, compared
        /// case-insensitively.
        /// </summary>
        public static bool fieldExistsInTable(DataConnectionMIVENIX dataconnection, string tablename, string fieldname)
        {
            return dataconnection.SelectInt("select  count(*) as N from rdb$relation_fields r " +
                " where upper(rdb$relation_name)=" + QUAMERAFirebird.ToSQLString(tablename.ToUpper()) +
                " and upper(rdb$field_name) = " + QUAMERAFirebird.ToSQLString(fieldname.ToUpper())) > 0;
        }
    }

}
