/*
 * Event data carrying one IndivInfoSolde, set in the constructor and exposed through a read-only
 * property.
 */
using System;

namespace MIVENIX
{
    public class SoldesIndivInfosArgs : EventArgs
    {
        public IndivInfoSolde soldesIndiv
        {
            get{return _soldesIndiv;}
        }

        public SoldesIndivInfosArgs(IndivInfoSolde v_soldesIndiv)
        {
            _soldesIndiv = v_soldesIndiv;
        }

        private IndivInfoSolde _soldesIndiv;
    }
}
