/*
 * Declares BadgesTable, whose only member is a parameterless constructor that sets nothing.
 */
using System.Data.SqlClient;
using QUAMERA;
using System.Windows.Forms;


namespace MIVENIX {
    public class BadgesTable {
        public BadgesTable() {
        }
    }
}
