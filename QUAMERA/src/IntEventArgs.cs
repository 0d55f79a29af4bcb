/*
 * Event arguments that carry one integer in the public field intVal.
 */
using System;

namespace QUAMERA
{
    public class IntEventArgs : System.EventArgs
    {
        public int intVal;
        public IntEventArgs(int v_intVal)
        {
            intVal = v_intVal;
        }
    }
}
