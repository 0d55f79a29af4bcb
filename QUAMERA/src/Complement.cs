/*
 * Parses a "key=value;key=value" string into a SortedList, so lookups and ToString output follow
 * key order. The string constructor fills the list, keyExists, getValue and setValue read and
 * change it, and ToString writes it back in the same format.
 */
using System;
using System.Collections.Generic;
using System.Collections;


namespace QUAMERA
{
    public class Complement
    {
        SortedList _complementList = new SortedList();

        public Complement() { }

        public Complement(string comp)
        {
            _complementList.Clear();
            if (comp == null || comp == "" || comp == string.Empty) { return; }
            try
            {
                string[] cps;
                string[] cp;
                cps = comp.Split(';');
                foreach (string cix in cps)
                {
                    cp = cix.Split('=');
                    // A piece without '=' throws on cp[1], and a repeated key throws on Add. Both
                    // are swallowed, so bad pieces are dropped and the first occurrence wins:
                    // "b=2;a=1;b=3" keeps a=1 and b=2.
                    try { _complementList.Add(cp[0], cp[1]); }
                    catch { }
                }
            }
            catch { }
        }

        public bool keyExists(string key)
        { return (_complementList.IndexOfKey(key) >= 0); }

        /// <summary>
        /// A missing key returns string.Empty, which looks the same as an empty value. keyExists
        /// tells the two apart.
        /// </summary>
        public string getValue(string key)
        { 
            try
            { int ix = _complementList.IndexOfKey(key);
                if (ix >= 0) { return _complementList.GetByIndex(ix).ToString(); }
                else { return string.Empty; }
            }
            catch { return string.Empty; }
        }

        public void setValue(string key, string value)
        { int ix = _complementList.IndexOfKey(key);
            if (ix >= 0) { _complementList.SetByIndex(ix, value); }
            else { _complementList.Add(key, value); }
        }

        public void setValue(string key, bool value)
        {
            setValue(key, QUAMERAConvert.boolToInt(value).ToString());
        }

        /// <summary>
        /// Keys come out in sorted order, so "b=2;a=1" is written back as "a=1;b=2".
        /// </summary>
        public override string ToString()
        {
            string res = "";
            for (int ix = 0; ix < _complementList.Count; ix++)
            {
                if (res != "") { res += ";"; }
                res = res + _complementList.GetKey(ix).ToString() + "=" + _complementList.GetByIndex(ix).ToString();
            }
            return res;
        }

    }
}
