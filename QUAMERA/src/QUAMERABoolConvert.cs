/*
 * Converts between bool and the three-state QUAMERABool, and gives French text for a QUAMERABool.
 */
namespace QUAMERA
{
    /// <summary>
    /// Maps between bool and QUAMERABool; notDefined converts to false.
    /// </summary>
    public class QUAMERABoolConvert
    {
        public static QUAMERABool fromBool(bool value)
        {return(value==true ? QUAMERABool.booltrue : QUAMERABool.boolfalse);}

        public static bool fromQUAMERABool(QUAMERABool value)
        { return (value == QUAMERABool.booltrue); }  

        /// <summary>
        /// Any value other than boolfalse or booltrue, such as notDefined, gives "non défini".
        /// </summary>
        public static string ToStringFr(QUAMERABool value)
        {
            if (value == QUAMERABool.boolfalse) { return "faux"; }
            else if (value == QUAMERABool.booltrue) { return "vrai"; }
            else { return "non défini"; }
        }
    }
}
