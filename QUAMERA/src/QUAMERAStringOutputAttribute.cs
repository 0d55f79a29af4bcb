/*
 * Lets a field or property be tagged with a text display format, which is read back through the
 * format field.
 */
using System;

namespace QUAMERA
{
    public enum QUAMERAStringFormat
    {
        CURRENCY
    }

    /// <summary>
    /// Format d'affichage d'un champ en texte.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class QUAMERAStringOutputAttribute : Attribute
    {
        public QUAMERAStringFormat format;

        public QUAMERAStringOutputAttribute(QUAMERAStringFormat v_format)
        { format = v_format; }
    }
}
