/*
 * Event data carrying a count and the identifier of the counter it belongs to, both set once in
 * the constructor and exposed read-only.
 */
using System;
using System.Windows.Forms;


namespace MIVENIX
{
    public class CountChangeEventArgs : EventArgs
    {
        private int _count;
        private int _compteurID;

        public CountChangeEventArgs(int v_count, int v_CompteurID)
        {
            _count = v_count;
            _compteurID = v_CompteurID;
        }

        public int count
        {
            get { return _count; }
        }
        public int compteurID
        {
            get { return _compteurID; }
        }

    }
}
