/*
 * Exception subclass with only a parameterless constructor, adding no fields.
 */
using System;

namespace MIVENIX
{
    public class ReturnException : Exception
    {
        public ReturnException()
            : base()
        {
        }
    }
}
