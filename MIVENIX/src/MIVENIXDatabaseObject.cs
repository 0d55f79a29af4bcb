/*
 * Pairs an integer id with a designation, both set in the constructor, and renders them as one
 * string.
 */
namespace MIVENIX {
    public class MIVENIXDatabaseObject {
        public int id;
        public string designation;


        public MIVENIXDatabaseObject(int vid, string vdesignation) {
            id = vid;
            designation = vdesignation;
        }

        public override string ToString() {
            // Id 7 with designation "Gold" gives "7 - Gold".
            return id.ToString() + " - " + designation;
        }
    }
}
