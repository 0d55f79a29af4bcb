/*
 * Returns the first row whose field equals a given int or string, or null when no row matches.
 */
using System;
using System.Data;

namespace QUAMERA
{
    public class QUAMERAData
    {

        public static DataRow findInt(DataTable dt, string fieldname, int tofind)
        {
            foreach (DataRow r in dt.Rows)
            { if ( r[fieldname]!=null && r[fieldname].ToString() == tofind.ToString()) return r; }
            return null;
        }

        public static DataRow findIntOld(DataTable dt, string fieldname, int tofind)
        {
            DataRow[] res = dt.Select(fieldname + "=" + tofind.ToString());
            if (res.Length > 0) { return res[0]; } else { return null; }
        }

        public static DataRow findString(DataTable dt, string fieldname, string tofind)
        {
            // Single quotes are doubled for the Select filter syntax. A null value searches for
            // the empty string.
            string escaped = (tofind == null) ? "" : tofind.Replace("'", "''");
            DataRow[] res = dt.Select(fieldname + "= '" + escaped + "'");
            if (res.Length > 0) { return res[0]; } else { return null; }
        }
    }
}
