/*
 * Event data that carries one CheckAccesInfos object, set once in the constructor and exposed
 * through a read-only property.
 */
using System;


namespace MIVENIX
{
    public class CheckAccesInfosEventArgs : EventArgs
    {
        public CheckAccesInfos checkAccesInfos
        {
            get{return _checkAccesInfos;}
        }

        public CheckAccesInfosEventArgs(CheckAccesInfos v_ca)
        {
            _checkAccesInfos = v_ca;
        }

        private CheckAccesInfos _checkAccesInfos;
    }
}
