using System;
using System.Collections.Generic;
using System.Data;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Badge rules loaded from the database. Badge.badgeParams points at one shared instance.
    /// </summary>
    public class BadgeParams
    {
        public int[] sitesID;
        /// <summary>
        /// Version 3.3.0 alpha9 5 digit prox badge
        /// </summary>
        public bool prox_badge_5_chiffres = false;
        /// <summary>
        /// Autoriser les passes gratuits
        /// </summary>
        public bool useBadgeOubliTicket;
        /// <summary>
        /// Le code site 0 est-il accepté en lecture ?
        /// </summary>
        public bool autoriser_site_0 = false;
        public bool codeBarreCrypted_only = false;
        public bool proxCrypted_only = false;
        /// <summary>
        ///  le controleur contrôle il le modulo 10 du badge ?
        ///  que l'on soit sur un client joueur ou un client technique*
        /// </summary>
        public bool controler_modulo = false;

        public const string TC_314159_PassageManuel = "314159";
        /// <summary>
        /// Le combo de la table badge_params
        /// </summary>
        public ModeleBadge modelebadge = ModeleBadge.ModeleUnknown;

        private bool _noCheckBadgeValidOnTouchPanel = false;
        public bool noCheckBadgeValidOnTouchPanel
        {
            get { return _noCheckBadgeValidOnTouchPanel; }
            set { _noCheckBadgeValidOnTouchPanel = value; }
        }

        private struct BadgeModeleRange
        {
            public int debut;
            public int fin;
            public ModeleBadge modele;
        }

        private List<BadgeModeleRange> badgeModeleRangeList = new List<BadgeModeleRange>();

        /// <summary>
        /// permet de charger les paramètres des badges dans la base
        /// </summary>
        /// <param name="dataconnection"></param>
        public void loadFromBase(QUAMERA.DMISQLInterface dataconnection)
        {
            // The site list is loaded outside the try below, so a failing SITES query propagates
            // to the caller.
            LoadSiteID(dataconnection.Select("select ID from SITES"));

            //lecture des paramètres liés à la gestion des badges
            try
            {
                DataTable listParam = dataconnection.Select("select * from PARAM_BADGES");
                // The model is reset on every load, but each flag below keeps its previous value
                // when its column is missing or NULL.
                modelebadge = ModeleBadge.ModeleUnknown;
                if (listParam.Rows.Count > 0)
                {
                    DataRow dr = listParam.Rows[0];
                    // Each flag column must be an integer type. Any other type throws on the cast,
                    // the catch swallows it, and the remaining flags are not read.
                    if (listParam.Columns.Contains("MODELE_BADGE") && !dr.IsNull("MODELE_BADGE"))
                        modelebadge = (ModeleBadge)((int)dr["MODELE_BADGE"]);

                    if (listParam.Columns.Contains("PROX_BADGE_5_CHIFFRES") && !dr.IsNull("PROX_BADGE_5_CHIFFRES"))
                        prox_badge_5_chiffres = (int)dr["PROX_BADGE_5_CHIFFRES"] == 1;

                    if (listParam.Columns.Contains("autoriser_site_0") && !dr.IsNull("autoriser_site_0"))
                        autoriser_site_0 = (int)dr["autoriser_site_0"] == 1;

                    if (listParam.Columns.Contains("codeBarreCrypted_only") && !dr.IsNull("codeBarreCrypted_only"))
                        codeBarreCrypted_only = (int)dr["codeBarreCrypted_only"] == 1;

                    if (listParam.Columns.Contains("proxCrypted_only") && !dr.IsNull("proxCrypted_only"))
                        proxCrypted_only = (int)dr["proxCrypted_only"] == 1;

                    if (listParam.Columns.Contains("controler_modulo") && !dr.IsNull("controler_modulo"))
                        controler_modulo = (int)dr["controler_modulo"] == 1;

                    if (listParam.Columns.Contains("noCheckBadgeValidOnTouchPanel") && !dr.IsNull("noCheckBadgeValidOnTouchPanel"))
                        _noCheckBadgeValidOnTouchPanel = (int)dr["noCheckBadgeValidOnTouchPanel"] == 1;
                }
            }
            catch { }

            // Set from the global model first. The range table below can also turn it on.
            _haveBadgeSytel = modelebadge == ModeleBadge.ModeleSYTEL;

            try
            {
                if (!_haveBadgeSytel)
                    _haveBadgeSytel = dataconnection.SelectInt("select count(*) as N from MODELEBADGE_FOR_BADGES where MODELEBADGE = " + ((int)ModeleBadge.ModeleSYTEL).ToString()) > 0;

                _haveModeleBadgeRange = dataconnection.SelectInt("select count(*) as N from MODELEBADGE_FOR_BADGES") > 0;
            }
            catch { }

            try
            {
                // The list is rebuilt on each load; the first matching range found wins.
                DataTable dt = dataconnection.Select("select * from MODELEBADGE_FOR_BADGES");
                badgeModeleRangeList.Clear();
                foreach (DataRow dr in dt.Rows)
                {
                    BadgeModeleRange modeleRange = new BadgeModeleRange();
                    // A NULL bound stays 0, so a range with both bounds NULL matches only badge
                    // number 0.
                    if (dr["badge_debut"] != System.DBNull.Value)
                        modeleRange.debut = ((int)dr["badge_debut"]);
                    if (dr["badge_fin"] != System.DBNull.Value)
                        modeleRange.fin = ((int)dr["badge_fin"]);
                    if (dr["modelebadge"] != System.DBNull.Value)
                        modeleRange.modele = (ModeleBadge)((int)dr["modelebadge"]);
                    badgeModeleRangeList.Add(modeleRange);
                }
            }
            catch { }

            try
            {
                useBadgeOubliTicket = dataconnection.SelectInt("select count(*) as N from BADGE_OUBLI_PASSAGE") > 0;
            }
            catch { }
        }

        /// <summary>
        /// Saauvegarde des paramètres de la classe badgeParams.
        /// Attention ! les timings de points d'arrêt ne sont pas sauvegardés (voir ControleAcces.SaveParamsToTableParams
        /// </summary>
        /// <param name="dataconnection"></param>
        public void saveToTableBadgePARAMS(QUAMERA.DMISQLInterface dataconnection)
        {
            // The update has no where clause and applies to every row of PARAM_BADGES.
            string req = "update PARAM_BADGES set MODELE_BADGE = " + ((int)modelebadge).ToString()
                        + ", noCheckBadgeValidOnTouchPanel = " + QUAMERA.QUAMERAConvert.boolToInt(_noCheckBadgeValidOnTouchPanel).ToString()
                        + ", prox_badge_5_chiffres = " + QUAMERA.QUAMERAConvert.boolToInt(prox_badge_5_chiffres).ToString()
                        + ", proxCrypted_only = " + QUAMERA.QUAMERAConvert.boolToInt(proxCrypted_only).ToString()
                        + ", autoriser_site_0 = " + QUAMERA.QUAMERAConvert.boolToInt(autoriser_site_0).ToString()
                        + ", codeBarreCrypted_only = " + QUAMERA.QUAMERAConvert.boolToInt(codeBarreCrypted_only).ToString()
                        + ", controler_modulo = " + QUAMERA.QUAMERAConvert.boolToInt(controler_modulo).ToString();
            dataconnection.Exec(req);

            // The site list is rewritten by deleting all rows and then inserting each id. sitesID
            // must be non-null or the foreach throws.
            dataconnection.Exec("delete from SITES");

            foreach (int id in sitesID)
                dataconnection.Exec("insert into SITES (ID) values (" + id.ToString() + ")");
        }

        private bool _haveBadgeSytel;
        private bool _haveModeleBadgeRange;

        /// <summary>
        /// Bounds are inclusive. Returns ModeleUnknown when no range matches or no ranges are
        /// loaded.
        /// </summary>
        public ModeleBadge getModeleBadgeFromRange(int badgeNum)
        {
            foreach (BadgeModeleRange modeleRange in badgeModeleRangeList)
            {
                if (badgeNum >= modeleRange.debut && badgeNum <= modeleRange.fin)
                    return modeleRange.modele;
            }
            return ModeleBadge.ModeleUnknown;
        }

        public void LoadSiteID(DataTable ListID)
        {
            sitesID = new int[ListID.Rows.Count];
            for (int i = 0; i < ListID.Rows.Count; i++)
            {
                try
                {
                    // A value that does not parse as an int is stored as site 0 instead of being
                    // skipped.
                    sitesID[i] = int.Parse(ListID.Rows[i][0].ToString());
                }
                catch { sitesID[i] = 0; }
            }
        }

        /// <summary>
        /// Accesseur pour savoir si l'on a au moins un code site badge SYTEL en cours (si modèle badge = SYTEL ou si badge SYTEL trouvé dans la liste des ranges de badges)
        /// </summary>
        public bool haveBadgeSytel { get { return _haveBadgeSytel; } }
        /// <summary>
        /// Accesseur pour savoir si l'on a au moins une page d'un modèle de badge spécial
        /// </summary>
        public bool haveModeleBadgeRange { get { return _haveModeleBadgeRange; } }

        /// <summary>
        /// Accesseur pour savoir si l'on doit vérifier la validité des badges entrés sur le terminal (si le modèle est CDB ou QUAMERA10)
        /// </summary>
        public bool checkBadgeValidOnTouchPanel
        {
            // Checks only apply for the unknown model, the QUAMERA, QUAMERA10 and QUAMERA12 barcode
            // models, and the QUAMERA proximity model, unless the override flag is set.
            get
            {
                if (_noCheckBadgeValidOnTouchPanel)
                    return false;
                if (modelebadge == ModeleBadge.ModeleUnknown || modelebadge == ModeleBadge.ModeleCodeBarreQUAMERA
                    || modelebadge == ModeleBadge.ModeleCodeBarreQUAMERA10 || modelebadge == ModeleBadge.ModeleCodeBarreQUAMERA12
                    || modelebadge == ModeleBadge.ModeleProxQUAMERA)
                    return true;
                return false;
            }
        }

        public override string ToString()
        {
            string strInfo = "Sites : ";
            foreach (int site in sitesID)
                strInfo += site.ToString() + " - ";

            strInfo += QUAMERAFunctions.newLine() + " autoriser_site_0 : " + autoriser_site_0.ToString() + QUAMERAFunctions.newLine()
                + " noCheckBadgeValidOnTouchPanel : " + _noCheckBadgeValidOnTouchPanel.ToString() + QUAMERAFunctions.newLine()
                + " controler_modulo : " + controler_modulo.ToString() + QUAMERAFunctions.newLine()
                + " codeBarreCrypted_only : " + codeBarreCrypted_only.ToString() + QUAMERAFunctions.newLine()
                + " proxCrypted_only : " + proxCrypted_only.ToString() + QUAMERAFunctions.newLine()
                + " modelebadge : " + modelebadge.ToString() + QUAMERAFunctions.newLine()
                + " useBadgeOubliTicket : " + useBadgeOubliTicket.ToString() + QUAMERAFunctions.newLine()
                + " haveBadgeSytel : " + _haveBadgeSytel.ToString() + QUAMERAFunctions.newLine()
                + " prox_badge_5_chiffres : " + prox_badge_5_chiffres.ToString() + QUAMERAFunctions.newLine();
            return strInfo;
        }
    }
}
