/*
 * Parameterless exception type that differs from others only by its type.
 */
using System;


namespace QUAMERA
{
    public class ReturnException : System.Exception
    {
        public ReturnException()
            : base()
        {
        }
    }
}
