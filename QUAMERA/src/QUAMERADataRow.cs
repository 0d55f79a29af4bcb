/*
 * Reads typed values from DataRow fields and turns DBNull into a default: 0, false, string.Empty,
 * DateTime.MinValue or a value the caller gives. The _CheckExists and _ifNotNullAndExists variants
 * also return that default when the row has no table or the table lacks the column. The other
 * methods throw for an unknown column name.
 */
using System;
using System.Data;

namespace QUAMERA
{
    public class QUAMERADataRow
    {
        public static bool isNull(DataRow row, string fieldname)
        { return row.IsNull(fieldname); }

        /// <summary>
        /// Does its own null check before calling getInt, so valueIfNull replaces the 0 that getInt
        /// would return.
        /// </summary>
        public static int getInt_ifNotNull(DataRow row, string fieldname, int valueIfNull)
        { if (row.IsNull(fieldname)) { return valueIfNull; } else { return getInt(row, fieldname); } }

        public static bool getbool_ifNotNull(DataRow row, string fieldname, bool valueIfNull)
        { if (row.IsNull(fieldname)) { return valueIfNull; } else { return getbool(row, fieldname); } }

        public static bool getbool_ifNotNullAndExists(DataRow row, string fieldname, bool valueIfNull)
        { if (row.Table != null && row.Table.Columns.Contains(fieldname) && !row.IsNull(fieldname)) { return getbool(row, fieldname); } else { return valueIfNull; } }

        public static bool fieldExists(DataRow row, string fieldname)
        { return row.Table.Columns.Contains(fieldname); }

        public static string getString(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return row[fieldname].ToString(); } else { return string.Empty; } }

        public static string getString_CheckExists(DataRow row, string fieldname)
        { if (row.Table != null && row.Table.Columns.Contains(fieldname) && !row.IsNull(fieldname)) { return row[fieldname].ToString(); } else { return string.Empty; } }

        /// <summary>
        /// Convert.ToInt32 rounds fractional values to even, so 2.5 gives 2 and 3.5 gives 4. Text
        /// that is not a number throws.
        /// </summary>
        public static int getInt(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return Convert.ToInt32(row[fieldname]); } else { return 0; } }

        /// <summary>
        /// Only a value that converts to exactly 1 is true. 0, 2 and -1 all give false, and a value
        /// Convert.ToInt32 cannot handle throws.
        /// </summary>
        public static bool getbool(DataRow row, string fieldname)
        { return (!row.IsNull(fieldname) && Convert.ToInt32(row[fieldname]) == 1); }

        public static int getInt_CheckExists(DataRow row, string fieldname)
        { if (row.Table != null && row.Table.Columns.Contains(fieldname) && !row.IsNull(fieldname)) { return Convert.ToInt32(row[fieldname]); } else { return 0; } }

        public static Int64 getInt64(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return Convert.ToInt64(row[fieldname]); } else { return 0; } }

        public static decimal getDecimal(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return Convert.ToDecimal(row[fieldname]); } else { return 0; } }

        public static decimal getDecimal_ifNotNull(DataRow row, string fieldname, decimal valueIfNull)
        { if (row.IsNull(fieldname)) { return valueIfNull; } else { return getDecimal(row, fieldname); } }

        public static float getFloat(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return Convert.ToSingle(row[fieldname]); } else { return 0; } }

        /// <summary>
        /// A null field gives DateTime.MinValue.
        /// </summary>
        public static DateTime getDateTime(DataRow row, string fieldname)
        { if (!row.IsNull(fieldname)) { return Convert.ToDateTime(row[fieldname]); } else { return new DateTime(); } }
    }
}
