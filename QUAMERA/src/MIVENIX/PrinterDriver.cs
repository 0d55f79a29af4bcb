/*
 * Builds receipt print masks for serial ticket printers. It reads printer.ini next to the
 * application and replaces placeholder tags in each mask line with printer command strings.
 * PrinterDriver loads the settings and masks, and each subclass fills the protected command fields
 * in its constructor. formatMask substitutes whatever those fields hold when loadFromIniFile runs,
 * so it needs a subclass instance: on a bare PrinterDriver the null fields simply delete the tags.
 * The results are read through mask, maskRecu, name and serialBaudRate.
 */
using System;
using System.Collections;
using System.IO;

using QUAMERA;

namespace MIVENIX
{
    public class PrinterDriver
    {
        /// <summary>
        /// Stays 9600 when the Baud entry is missing or is not an integer.
        /// </summary>
        protected int _serialBaudRate = 9600;
        public string name;

        public int serialBaudRate { get { return _serialBaudRate; } }
        public int comNumber;

        /// <summary>
        /// Mask lines taken from keys L0..L29, with their tags already replaced. maskRecu holds the
        /// lines from R0..R29 in the same way.
        /// </summary>
        protected string[] _mask; public string[] mask { get { return _mask; } }
        protected string[] _maskRecu; public string[] maskRecu { get { return _maskRecu; } }

        protected string[] maskFields; 
        protected string line1;
        protected string line2;
            //police normal
        protected string police_normal;
            //double hauteur
        protected string DoubleHeigth_DH;
            //double largeur
        protected string DoubleWidth_DW;
            //double heuteur et largeur
        protected string DoubleHeigthWidth_DWH;
            //coupure totale
        protected string FullCut;
            //coupure partielle
        protected string PartialCut;
            //retour a la ligne
        protected string NewLine;
            //souligne
        protected string underline_S;
            // set current character set
        protected string setcar_cmd;
            //initialisation de l'imprimante
        protected string init_cmd;
            //print in black
        protected string setBlack_cmd;
            //print in red
        protected string setRed_cmd;
            //justification text
        protected string JustifyLeft;
        protected string JustifyCenter;
        protected string JustifyRight;

        public void loadFromIniFile()
        {
            string filename = QUAMERA.QUAMERAFileNameFunctions.AddToApplicationPath("printer.ini");
            // Throws with a French message before any field is changed if the file is missing.
            if (!System.IO.File.Exists(filename)) { throw new Exception("Le fichier 'printer.ini' n'existe pas !"); }
            IniFile iniFile = new IniFile(filename);
            try { _serialBaudRate = Int32.Parse(iniFile.GetValue("Printer", "Baud")); }
            catch { }

            name = iniFile.GetValue("Printer", "PrintDriver");
            try
            { string[] names = { "VKP80", "TM-300 A/B", "CMB-231 V 1.05", "TM-T80", "TM-T85", "PP-3000 Series", "TG2460" };
                // PrintDriver may be an index into the fixed table, so "3" gives "TM-T80". A
                // non-number, or an index outside 0..6, throws and is swallowed, and name keeps
                // the raw ini text.
                name = names[Int32.Parse(name)];
            }
            catch { }
            line1 = iniFile.GetValue("Printer", "Line1");
            line2 = iniFile.GetValue("Printer", "Line2");
            // PrintMask selects the section name. The default 1 gives "MASK01", 7 gives "MASK07"
            // and 12 gives "MASK12".
            int nmask = 1;
            try
            { nmask = Int32.Parse(iniFile.GetValue("Printer", "PrintMask")); }
            catch { }
            string sectionName = "MASK";
            if (nmask < 10) { sectionName = sectionName + "0" + nmask.ToString(); }
            else { sectionName += nmask.ToString(); }
            // A missing section is fatal. By this point baud, name, line1 and line2 have already
            // been updated.
            if (!iniFile.SectionExists(sectionName)) { throw new Exception("Le masque d'impression - " + sectionName + " - n'existe pas !");}
            ArrayList cc = new ArrayList();
            ArrayList cc1 = new ArrayList();
            string val;
            // Keys are read with "" as the default, and empty entries are skipped, so gaps close
            // up. For example, L0 and L2 alone make a two-line mask.
            for (int ix = 0; ix < 30; ix++)
            {
                val = iniFile.GetValue(sectionName, "L" + ix.ToString(), "");
                if(val!="" ) cc.Add(val);
                val = iniFile.GetValue(sectionName, "R" + ix.ToString(), "");
                if(val!="" ) cc1.Add(val);
            }
            _mask = (string[])cc.ToArray(typeof(string));
            _maskRecu = (string[])cc1.ToArray(typeof(string));
            formatMask(ref _mask);
            formatMask(ref _maskRecu);
        }

        /// <summary>
        /// Rewrites every element in place. [1]..[5] become that many NewLine sequences. {TC} and
        /// {PC} become the cut commands, and (G)/(C)/(R) the justification commands.
        /// {DH}/{DW}/{DWH}/{None} become the font modes, {S} underline, {Rouge}/{Noir} colour, and
        /// {Init} and {SetCar} the setup commands. A field that is null or empty removes its tag.
        /// </summary>
        protected void formatMask(ref string[] v_mask)
        {
            for (int ix = 0; ix < v_mask.Length; ix++)
            {
                string val = v_mask[ix];
                val = val.Replace("[1]", NewLine);
                val = val.Replace("[2]", NewLine + NewLine);
                val = val.Replace("[3]", NewLine + NewLine + NewLine);
                val = val.Replace("[4]", NewLine + NewLine + NewLine + NewLine);
                val = val.Replace("[5]", NewLine + NewLine + NewLine + NewLine + NewLine);
                val = val.Replace("{TC}", FullCut);
                val = val.Replace("{PC}", PartialCut);
            
                val = val.Replace("(G)", JustifyLeft);
                val = val.Replace("(C)", JustifyCenter);
                val = val.Replace("(R)", JustifyRight);
            
                val = val.Replace("{DH}", DoubleHeigth_DH);
                val = val.Replace("{DW}", DoubleWidth_DW);
                val = val.Replace("{DWH}", DoubleHeigthWidth_DWH);
                val = val.Replace("{None}", police_normal);
                
                val = val.Replace("{S}", underline_S);
                
                val = val.Replace("{Rouge}", setRed_cmd);
                val = val.Replace("{Noir}", setBlack_cmd);
                val = val.Replace("{Init}", init_cmd);
                val = val.Replace("{SetCar}", setcar_cmd);
            
                // The Line1 and Line2 texts are inserted last, so any tags inside them are printed
                // as written rather than expanded.
                val = val.Replace("<L1>", line1);
                val = val.Replace("<L2>", line2);
                v_mask[ix] = val;
            }
            
            
        }

    }

    /// <summary>
    /// Fills the command fields for one printer model. The font fields are ESC ! sequences, and
    /// each cut, character-set and init command is an ESC sequence. Underline and colour are empty
    /// and justification stays null, so those tags vanish from the masks.
    /// </summary>
    public class PosLigneODP200_Driver : PrinterDriver
    {
        public PosLigneODP200_Driver()
        {
            police_normal = new String(new char[] { (char)(27), '!', (char)(2) });
            DoubleHeigth_DH = new String(new char[] { (char)(27), '!', (char)(16) });
            DoubleWidth_DW = new String(new char[] { (char)(27), '!', (char)(32) });
            DoubleHeigthWidth_DWH = new String(new char[] { (char)(27), '!', (char)(48) });
            FullCut = new String(new char[] { (char)(27), 'i' });
            PartialCut = new String(new char[] { (char)(27), 'm' });
            NewLine = new String(new char[] { '\r', '\n' });
            underline_S = "";
            setBlack_cmd = "";
            setcar_cmd = new string(new char[] { (char)(27), 'R', (char)(1) });
            setRed_cmd = "";
            init_cmd = new string(new char[] { (char)(27), '@' });
        }
    }

    /// <summary>
    /// Fills the command fields for another model. Full cut and partial cut are the same sequence,
    /// so {TC} and {PC} print alike. Character set, underline and colour are empty.
    /// </summary>
    public class CustomTG_Driver : PrinterDriver
    {
        public CustomTG_Driver()
        {
            police_normal = new String(new char[] { (char)(27), '!', (char)(2) });
            DoubleHeigth_DH = new String(new char[] { (char)(27), '!', (char)(16) });
            DoubleWidth_DW = new String(new char[] { (char)(27), '!', (char)(32) });
            DoubleHeigthWidth_DWH = new String(new char[] { (char)(27), '!', (char)(48) });
            FullCut = new String(new char[] { (char)(28), (char)(192), '4' });
            PartialCut = new String(new char[] { (char)(28), (char)(192), '4' });
            NewLine = new String(new char[] { '\r', '\n' });
            underline_S = "";
            setBlack_cmd = "";
            setcar_cmd = "";
            setRed_cmd = "";
            init_cmd = new string(new char[] { (char)(27), (char)(92) });
        }
    }
}
