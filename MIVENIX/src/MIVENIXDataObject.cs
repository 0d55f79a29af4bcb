/*
 * Turns id, designation and complement rows from a DataTable into simple objects, looks them up by
 * id or by designation, and lets the user pick one from a list dialog. MIVENIXDataObjectList fills
 * itself from the table when it is constructed; the chooser builds such a list and passes its
 * items to ChooseListViewForm.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QUAMERA;

namespace MIVENIX
{
    public class MIVENIXDataObject 
    {
        public int id = 0;
        public string designation;
        public string complement;
        public MIVENIXDataObject(int v_id, string v_des)
        {
            id = v_id;
            designation = v_des;
        }
        public MIVENIXDataObject()
        { }
        /// <summary>
        /// Adds the complement only when it is present: id 3 with designation "Soupe" and
        /// complement "Bio" gives "3 - Soupe - Bio", and without a complement gives "3 - Soupe".
        /// </summary>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(complement))
                return id.ToString() + " - " + designation + " - " + complement;
            else
                return id.ToString() + " - " + designation;
        }
        public string ToStringNoID()
        {
            if (!string.IsNullOrEmpty(complement))
                return designation + " - " + complement;
            else
                return designation;
        }
    }
    public class MIVENIXDataObjectList
    {
        private List<MIVENIXDataObject> _list = new List<MIVENIXDataObject>();
        public List<MIVENIXDataObject> items
        {
            get { return _list; }
        }
  
        public MIVENIXDataObjectList(DataTable dt)
        {
            loadFromtable(dt);
        }

        /// <summary>
        /// Appends rather than replaces, so a second call duplicates the entries; a row whose read
        /// throws is skipped silently.
        /// </summary>
        public void  loadFromtable(DataTable dt)
        { 
            foreach(DataRow r in dt.Rows)
            {
                try
                {
                    MIVENIXDataObject obj = new MIVENIXDataObject();
                    obj.id = QUAMERADataRow.getInt_CheckExists(r, "id" );
                    obj.designation = QUAMERADataRow.getString_CheckExists( r, "designation");
                    obj.complement =  QUAMERADataRow.getString_CheckExists( r, "complement");
                    _list.Add(obj);
                }
                catch 
                {
                }
            }
     
        }

        /// <summary>
        /// Compares case-insensitively; the first match wins, and 0 is returned when there is none.
        /// </summary>
        public int getID(string designation)
        {
            foreach (MIVENIXDataObject o in _list)
                if (o.designation.ToLower() == designation.ToLower())
                    return o.id;
            return 0;
        }

        /// <summary>
        /// Returns the designation of the first object with that id, or an empty string when there
        /// is none.
        /// </summary>
        public string getDesignation(int id)
        {
            foreach (MIVENIXDataObject o in _list)
                if (o.id == id)
                    return o.designation;
            return string.Empty;
        }

    }

    public class MIVENIXChooseDataObjectForm
    {
        public static MIVENIXDataObject choose(DataTable dt, string msg)
        {
            MIVENIXDataObjectList l = new MIVENIXDataObjectList(dt);
            object o;
            // Returns null when the dialog returns nothing.
            o =  ChooseListViewForm.chooseObject(l.items.ToArray(), msg, (ISkinable)null);
            if (o != null)
                return (MIVENIXDataObject)o;
            return null;
        }
    }
}
