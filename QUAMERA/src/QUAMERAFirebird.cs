/*
 * Builds SQL text fragments for Firebird. It produces quoted date and time literals in fixed
 * formats, cast expressions, numbers with a dot decimal separator, "null" for zero values, and
 * queries on the rdb$relation_fields system table. Quoting goes through quotedStr, built on
 * QUAMERAString.addQuotes, and ToSQLString, built on DMISQLFormat.toSQL.
 */
using System;

namespace QUAMERA
{
    public class QUAMERAFirebird
    {
        /// <summary>
        /// In these custom formats '-' is a literal, but ':' is the current culture's time
        /// separator, so the output follows the current culture.
        /// </summary>
        public const string C_IBJour = "MM-dd-yyyy";
        /// <summary>
        /// Time-only values are written on the day 12-30-1899, the same day as dateO. For example,
        /// 14:05:09 gives "12-30-1899 14:05:09" before quoting.
        /// </summary>
        public const string C_IBHeure = "12-30-1899 HH:mm:ss";
        public const string C_IBHeure_Short = "HH:mm:ss";
        public const string C_IBJourHeure = "MM-dd-yyyy HH:mm:ss";
        public const string C_IBHeureSeule = "HH:mm:ss";
        public static DateTime dateO { get { return new DateTime(1899, 12, 30); } }

        public static string quotedStr(string val)
        { return QUAMERAString.addQuotes(val); }

        public static string addGuillemets(string value)
        { char tmpChr = System.Convert.ToChar(34); return tmpChr + value + tmpChr; }

        public static string ToSQLHeure(DateTime date_Time)
        { return QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBHeure)); }

        public static string ToSQLHeureShort(DateTime date_Time)
        { return QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBHeure_Short)); }

        public static string ToSQLHeureSeule(DateTime date_Time)
        { return QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBHeureSeule)); }

        /// <summary>
        /// 14:05 gives " cast(" + quoted "14:05:00" + " as time) ", with spaces on both sides so it
        /// can be concatenated into a query.
        /// </summary>
        public static string ToSQLHeureCast(DateTime date_Time)
        { return " cast(" + QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBHeureSeule)) + " as time) "; }

        public static string ToSQLJourCast(DateTime date_Time)
        { return  " cast(" + QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBJour)) + " as date) "; }

        /// <summary>
        /// fieldname is inserted exactly as given, without quoting.
        /// </summary>
        public static string ToSQLJourCast(string fieldname)
        { return " cast(" + fieldname + " as date) "; }

        public static string ToSQLJourCastEgal(string fieldname, DateTime date_time)
        { return " cast(" + fieldname + " as date) = cast(" + QUAMERAFirebird.quotedStr(date_time.ToString(C_IBJour)) + " as date) ";}


        public static string ToSQLJour(DateTime date_Time)
        { return QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBJour)); }

        public static string ToSQLJourHeure(DateTime date_Time)
        { return QUAMERAFirebird.quotedStr(date_Time.ToString(C_IBJourHeure)); }


        public static string ToSQLString(string val)
        { return DMISQLFormat.toSQL(val); }

        public static string ToSQLInt(int val)
        { return val.ToString(); }

        /// <summary>
        /// Returns the string unchanged.
        /// </summary>
        public static string ToSQLInt(string intval)
        { return intval.ToString(); }

        /// <summary>
        /// 0 becomes the SQL keyword null, so the column gets no value, while 42 gives "42".
        /// NullIfZero does the same.
        /// </summary>
        public static string ToSQLIntNullIfZero(int val)
        {
            if (val == 0) { return "null"; }
            else { return val.ToString(); }
        }

        /// <summary>
        /// A new NumberFormatInfo is culture-invariant except for the separator set here, so 3.5
        /// gives "3.5" even under a comma culture.
        /// </summary>
        public static string ToSqlFloat(double val)
        { System.Globalization.NumberFormatInfo nfinfo = new System.Globalization.NumberFormatInfo(); nfinfo.NumberDecimalSeparator = ".";
            return val.ToString(nfinfo); }

        public static string ToSqlDecimal(decimal val)
        {
            System.Globalization.NumberFormatInfo nfinfo = new System.Globalization.NumberFormatInfo(); nfinfo.NumberDecimalSeparator = ".";
            return val.ToString(nfinfo);
        }

        public static string NullIfZero(int val)
        { 
            if (val == 0) { return "null"; }
            else { return val.ToString(); }
        }

        public static string NullIfZero(Int64 val)
        {
            if (val == 0) { return "null"; }
            else { return val.ToString(); }
        }

        public static string tableExists_sql(String tablename)
        {
            // Counts the column rows of the table, with the name upper-cased on both sides so the
            // match ignores case. N > 0 means the table exists.
            return "select  count(*) as N from rdb$relation_fields r " +
                " where upper(rdb$relation_name)=" + QUAMERAFirebird.ToSQLString(tablename.ToUpper());
        }

        public static string fieldExistsInTable_sql(String tablename, string fieldname)
        { return "select  count(*) as N from rdb$relation_fields r " +
            " where upper(rdb$relation_name)=" + QUAMERAFirebird.ToSQLString(tablename.ToUpper()) +
            " and upper(rdb$field_name) = " + QUAMERAFirebird.ToSQLString(fieldname.ToUpper());
        }

    }
}
