/*
 * Exception that adds nothing to Exception, so a catch block can single it out by its type.
 */
using System;

namespace QUAMERA
{
    public class QUAMERAExceptionAbortTreatment : Exception
    {
        public QUAMERAExceptionAbortTreatment(string msg)
            : base(msg)
        {
        }

        public QUAMERAExceptionAbortTreatment()
            : base()
        {
        }
    }
}
