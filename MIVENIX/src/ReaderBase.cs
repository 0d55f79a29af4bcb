/*
 * Holds one reader's settings as the loader fills them. Per-reader values are instance fields. The
 * general display flags are static, so the whole process shares one copy.
 */
using System;
using QUAMERA;

namespace MIVENIX
{
    /// <summary>
    /// Paramètres d'un lecteur (table LECTEUR), chargés par DataMIVENIXLoader.LoadReader ; les
    /// valeurs générales viennent de la ligne id 0.
    /// </summary>
    public class ReaderBase
    {
        /// <summary>
        /// Static fields keep one value for every ReaderBase instance. The per-reader display_*
        /// fields further down sit beside them.
        /// </summary>
        public static bool displayPhotoGeneral;
        public static bool displaySoldeGeneral;
        public static bool displaySoldeStudentGeneral;
        public static bool displaySoldePostpaiementGeneral;
        public static bool displaySoldeNRepasSeulGeneral;

        /// <summary>
        /// After loading an id that has no row, the tests expect this field to read 0.
        /// </summary>
        public int Id;
        public string name = "";
        public Service service;
        public int prestationResa;
        public int repasResa;
        public bool noRecordPassage;
        public int AntiPassBack_sec;
        public bool consultation;
        public bool boissonAdd;
        /// <summary>
        /// Starts as notDefined rather than a boolean, so a reader whose direction was never loaded
        /// can be told apart from one set to a value.
        /// </summary>
        public QUAMERABool entree = QUAMERABool.notDefined;
        public Service service_hors_resa;
        public bool display_photo;
        public bool display_solde;
        public bool display_solde_student;
        public bool display_solde_postpaiment;
        public bool display_Solde_NRepasSeul;
    }
}
