/*
 * Tracks a printer's paper state as two three-state flags, paperLow and paperEngaged. Both start
 * as notDefined and return to it on reset, and an event-arguments class wraps the state. OK and
 * ToString combine the flags, and blockIfPaperKO reads a static setting shared by all instances.
 */
using System;

using QUAMERA;

namespace QUAMERA
{
    public class QUAMERAPaperStatutEventArgs : System.EventArgs
    {
        QUAMERAPaperStatut _statut;

        public QUAMERAPaperStatutEventArgs(QUAMERAPaperStatut value)
        { _statut = value; }

        public QUAMERAPaperStatut statut { get { return _statut; } }
    }

    public class QUAMERAPaperStatut
    {
        public static PaperKOAction blockIfPaperKOCommon = PaperKOAction.block;
        public PaperKOAction blockIfPaperKO { get { return blockIfPaperKOCommon; } }

        public enum PaperKOAction { noAction, block, warning }
        public QUAMERABool paperLow = QUAMERABool.notDefined;
        
        public QUAMERABool paperEngaged=QUAMERABool.notDefined;

        public QUAMERAPaperStatut()
        { paperLow = QUAMERABool.notDefined; paperEngaged = QUAMERABool.notDefined; }

        public void reset()
        { paperLow = QUAMERABool.notDefined; paperEngaged = QUAMERABool.notDefined; }

        public override string ToString()
        {
            string msg = "";
            // An unknown paperEngaged gives "statut papier inconnu". Engaged paper with paperLow
            // notDefined reaches the else branch and returns an empty string.
            if (paperEngaged == QUAMERABool.notDefined) { return "statut papier inconnu"; }
            else if (paperEngaged == QUAMERABool.booltrue && paperLow == QUAMERABool.boolfalse) { return "papier OK"; }
            else
            {  
                if (paperEngaged==QUAMERABool.boolfalse)  msg="pas de papier engagé";
                if (paperLow== QUAMERABool.booltrue) msg = msg + " - niveau papier bas ";
            }
            return msg;
        }

        public QUAMERABool OK
        {
            get
            {
                // paperLow is checked first, and notDefined gives notDefined. Otherwise the result
                // is true unless paper is low or paperEngaged is boolfalse, so an unknown
                // paperEngaged still counts as OK.
                if (paperLow == QUAMERABool.notDefined) { return QUAMERABool.notDefined; }
                else if (paperLow != QUAMERABool.booltrue && paperEngaged != QUAMERABool.boolfalse) return QUAMERABool.booltrue;
                else return QUAMERABool.boolfalse;
            }
        }

    }
}
