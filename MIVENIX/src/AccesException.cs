/*
 * Carries a codeAcces with an exception; the one-argument constructor's message is the enum name,
 * while the other uses codeAccesStr text, then " : ", then info.
 */
using System;
namespace MIVENIX
{
    public class AccesException : Exception
    {
        public codeAcces Code;
        public string info = "";
        public AccesException(codeAcces codeAcces)
            : base(codeAcces.ToString())
        {
            this.Code = codeAcces;
        }
        public AccesException(codeAcces codeAcces, string v_info)
            : base(codeAccesStr.toString(codeAcces) + " : " + v_info)
        {
            this.info = v_info;
            this.Code = codeAcces;
        }
    }
}
