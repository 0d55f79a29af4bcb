/*
 * Static helpers for file system work, semicolon-separated and plain text file I/O, byte
 * conversion of text lines and rounding, plus shared enums, delegates and a printer interface.
 * getFilesOfDir gathers the files of a folder and, through the recursion in getAllSubDirsInfo, of
 * all its subfolders. synchFiles builds on that list and on copy to mirror a tree into another
 * folder, optionally after emptying the target with deleteFilesAndDirs. Sync and delete failures
 * go into a string list instead of being thrown. loadFromFile and loadStringFromFile return null
 * on failure, while write errors in the save methods propagate. No static fields exist, so calls
 * share no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Data;
using System.Data.SqlClient;

namespace QUAMERA
{
    #region Gestion Fichier

    public static class QUAMERAFileFunctions
    {
        public static void openDirectory(String dirPath)
        {
            Process.Start("explorer.exe", dirPath);
        }

        /// <summary>
        /// Files of the top folder come first, then those of each subfolder in the depth-first
        /// order built by getAllSubDirsInfo; only the top folder's files appear when
        /// SearchInSubDirs is false.
        /// </summary>
        public static String[] getFilesOfDir(String dir, String pattern, bool SearchInSubDirs)
        {
          
            ArrayList dirs =  new ArrayList();
            dirs.Add(  new DirectoryInfo(dir));

            if(SearchInSubDirs) {
                List<DirectoryInfo> list = getAllSubDirsInfo(dir);
                dirs.AddRange(list);
            }
            ArrayList fileinfoarray = new ArrayList();
            FileInfo[] fileinfo;
            foreach(DirectoryInfo dirinfo in dirs){
                fileinfo = dirinfo.GetFiles(pattern);
                foreach(FileInfo finfo in fileinfo){
                    fileinfoarray.Add(finfo);
                }
            } 

            String[] files = new String[fileinfoarray.Count];

            for (int i = 0; i < fileinfoarray.Count; i++)
            {
               
               files[i] = ((FileInfo)fileinfoarray[i]).FullName;
            }
            return files;
        }

        /// <summary>
        /// Builds the list in pre-order: each child is followed by all of its own descendants
        /// before the next child. For example, a folder with children A (containing A1) and B
        /// yields A, A1, B, with siblings in the order GetDirectories returns them.
        /// </summary>
        public static List<DirectoryInfo> getAllSubDirsInfo(String dir)
        {  
              
            List<DirectoryInfo> dirs = new List<DirectoryInfo>();
            List<DirectoryInfo> subDirs = getAllDirsOfDir(dir);
            foreach(DirectoryInfo subdir in subDirs) {
              dirs.Add( subdir );
              // Recursing on each child's full path is what makes the listing reach every depth;
              // the input folder itself is never added.
              List<DirectoryInfo> subdirs = getAllSubDirsInfo(subdir.FullName);
              dirs.AddRange(subdirs);
            }

            return dirs;
        }
        public static List<String> getAllSubDirs(String dir)
        {
            List<DirectoryInfo> infos = getAllSubDirsInfo(dir);
            List<String> infosname = new List<string>();
            foreach(DirectoryInfo info in infos){
                infosname.Add(info.FullName);
            }
            return infosname;
        }
        private static List<DirectoryInfo> getAllDirsOfDir(String dir)
        {
            List<DirectoryInfo> list = new List<DirectoryInfo>();

            DirectoryInfo info = new DirectoryInfo(dir);
            foreach (DirectoryInfo dirinfo in info.GetDirectories())
            {
                list.Add(dirinfo);
            }
            return list;
        }

        /// <summary>
        /// Returns the number of files copied successfully; a file that fails is logged and left
        /// out of the count. When logErreur is null, a local list is used, so those messages are
        /// not visible to the caller. The same list also receives the delete errors.
        /// </summary>
        public static int synchFiles(String dirFrom, String DirTo, bool deleteExisting, List<string> logErreur)
        {
            int count = 0;

            if (logErreur == null) logErreur = new List<string>();
            if(deleteExisting && Directory.Exists(DirTo))
                deleteFilesAndDirs(DirTo, logErreur);

            String[] files = getFilesOfDir(dirFrom,"*",true);
            foreach (String fileFrom in files)
            {
                try
                {
                    // Cuts dirFrom plus one separator character off the source path to get the
                    // relative part, e.g. C:\a and C:\a\b\c.txt give b\c.txt, which is then
                    // combined with DirTo to form the target path.
                    String filecut = fileFrom.Substring(dirFrom.Length + 1, fileFrom.Length - dirFrom.Length - 1);
                    filecut = QUAMERAFileNameFunctions.Concat(DirTo, filecut);
                    copy(fileFrom, filecut);
                    count++;
                }
                catch {
                    logErreur.Add("Echec fichier : " + fileFrom);
                }
            }
            return count;
        }

        /// <summary>
        /// Creates the target folder when it is missing, then overwrites any existing target file.
        /// </summary>
        public static void copy(String fileFrom, String fileTo)
        {
            String dir = Path.GetDirectoryName(fileTo);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            File.Copy(fileFrom, fileTo, true);
        }

        /// <summary>
        /// The source is deleted only after the copy succeeds; if the delete throws, the file
        /// remains at both locations and the exception reaches the caller.
        /// </summary>
        public static void move(String fileFrom, String fileTo)
        {
            copy(fileFrom, fileTo);
            File.Delete(fileFrom);
        }

        public static void deleteFilesAndDirs(String dir, List < string > logErreur )
        {
            // Directory.GetDirectories and Directory.GetFiles are called outside the try blocks,
            // so a missing or unreadable dir throws instead of being logged.
            if ( logErreur == null) logErreur = new List<string>();

            // Top-level subdirectories are deleted first, each with its content, then the files at
            // the top level. The top folder itself stays in place. Each failure is logged, and the
            // remaining entries are still processed.
            string[] dirs = Directory.GetDirectories(dir);
            foreach (string dirDel in dirs)
            {
                try
                {
                    Directory.Delete(dirDel, true);
                }
                catch {
                    logErreur.Add("Erreur suppression : " + dirDel);
                }
            }

            foreach (String fileDel in Directory.GetFiles(dir))
            {
                try
                {
                    File.Delete(fileDel);
                }
                catch (Exception)
                {
                    logErreur.Add("Erreur suppression : "+fileDel);
                }
            }
        }

        public static String[] getFilesOfDir(String dir)
        {
            return getFilesOfDir(dir, "*", true);
        }
        /// <summary>
        /// Returns one array of fields per line, including empty lines, which become a single empty
        /// field. Open and read errors are not caught.
        /// </summary>
        public static List<String[]> loadFromCSV(String filename)
        {
            List<String[]> lstringSplit = new List<String[]>();
            char sep = ';';

            FileStream f = new FileStream(filename, FileMode.Open);
            StreamReader sr = new StreamReader(f);
            try
            {
                string line;
                String[] comm;
                while ((line = sr.ReadLine()) != null)
                {
                    line = QUAMERAString.RemoveGuillemets(line); //enleve guillemets initial
                    // A line without the current separator yields a one-element array, e.g. "x"
                    // gives ["x"]; "a;b" gives ["a","b"].
                    comm = line.Split(sep);
                    // Falls back to comma when a line has no semicolon but a comma. The fallback
                    // persists, so every later line is also split on commas, even if it contains
                    // semicolons.
                    if (comm.Length < 2 && line.IndexOf(',') >= 0)
                    {
                        sep = ',';
                        comm = line.Split(sep);
                    }
                    lstringSplit.Add(comm);
                }
            }
            finally
            {
                sr.Close();
            }
            return lstringSplit;
        }
        /// <summary>
        /// Joins each row's fields with ';' without any quoting, so a field that itself contains
        /// ';' is read back by loadFromCSV as several fields. The target folder is created first
        /// when missing.
        /// </summary>
        public static void saveToCSV(List<String[]> list, String filename) 
        {
            char sep = ';';

            if (!Directory.Exists(QUAMERAFileNameFunctions.GetDirectory(filename)))
                Directory.CreateDirectory(QUAMERAFileNameFunctions.GetDirectory(filename));

            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(filename);
                String str;
                foreach (String[] ar in list)
                {
                    str = String.Join(sep.ToString(), ar);
                    sw.WriteLine(str);
                }
                sw.Close();
            }
            finally
            {
                if (sw != null) sw.Close();
            }

        }

        /// <summary>
        /// Distinguishes failure from emptiness: an empty file gives an empty list, while any
        /// error, such as a missing file, gives null.
        /// </summary>
        public static List<string> loadFromFile(String filename)
        {
            FileStream fs=null ;
            StreamReader sr=null ;
            List<string > list = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open);
                sr = new StreamReader(fs);
                string line;
                list = new List<string>();
                while ((line = sr.ReadLine()) != null)
                {
                    list.Add(line);
                }
                sr.Close();
                 return list;
            }
            catch {
                if (sr != null) sr.Close();
                return null;
            }
        }

        /// <summary>
        /// Overwrites an existing file. An error while creating the folder is ignored here, so it
        /// only surfaces as the exception thrown when the StreamWriter cannot open the path.
        /// </summary>
        public static void saveToFile(List<string> list, String filename) 
        {
            if (!Directory.Exists(QUAMERAFileNameFunctions.GetDirectory(filename))) 
            try
            {
                Directory.CreateDirectory(QUAMERAFileNameFunctions.GetDirectory(filename));
            }
            catch {
            }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(filename);
                foreach (String ar in list)
                {
                    sw.WriteLine(ar);
                }
                sw.Close();
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }

        /// <summary>
        /// Returns the whole content as one string: an empty string for an empty file and null on
        /// any error.
        /// </summary>
        public static string loadStringFromFile(String filename)
        {
            FileStream fs = null;
            StreamReader sr = null;
            string str = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open);
                sr = new StreamReader(fs);
                str = sr.ReadToEnd();
                sr.Close();
                return str;
            }
            catch
            {
                if (sr != null) sr.Close();
                return null;
            }
        }

        /// <summary>
        /// Overwrites an existing file; a null str writes nothing and leaves an empty file. Folder
        /// creation errors are ignored as in saveToFile.
        /// </summary>
        public static void saveStringToFile(String str, String filename)
        {        
            if (!Directory.Exists(QUAMERAFileNameFunctions.GetDirectory(filename)))
                try
                {
                    Directory.CreateDirectory(QUAMERAFileNameFunctions.GetDirectory(filename));
                }
                catch
                {
                }
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(filename);
               
                    sw.Write(str);
               
                sw.Close();
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
    }
    #endregion

    #region Gestion carte
    public static class QUAMERAConvertcarToString
    {
        public enum Type
        {
            ascii = 0,
            deci = 1,
            hex = 2
        }
        /// <summary>
        /// For ascii, spaces are stripped and the text goes to HexaStringToAsciiString; deci and
        /// hex pass the line with true to the matching converter. Any other enum value returns the
        /// line unchanged.
        /// </summary>
        public static string convert(Type type, String line)
        {
            if (type == Type.ascii)
                return QUAMERAConvert.HexaStringToAsciiString(QUAMERAString.RemoveChars(line, new char[] { ' ' }));
            if (type == Type.deci)
                return QUAMERAConvert.AsciiStringToDecimalString(line,true);
            if (type == Type.hex)
                return QUAMERAConvert.AsciiStringToHexaString(line,true);

            return line;
        }

        /// <summary>
        /// An enum value other than the three listed returns an empty array.
        /// </summary>
        public static byte [] toByte(string line,Type linetype)
        {
            byte[] btab= new byte[0];
            string[] lchar = new string[0];
            
            if (linetype == Type.deci)
            {
                // Splitting on single spaces means a double space or an empty line produces an
                // empty token, on which Byte.Parse throws; each value must lie within 0 to 255,
                // e.g. "12 255" gives {12, 255}.
                lchar = line.Trim().Split(' ');
                btab = new byte[lchar.Length];
                for(int i=0;i<lchar.Length;i++)
                {
                    btab[i] = Byte.Parse(lchar[i]);
                }
            }
            else if (linetype == Type.hex)
            {
                lchar = line.Trim().Split(' ');
                btab = new byte[lchar.Length];
                for (int i = 0; i < lchar.Length; i++)
                {
                    // The cast to byte keeps only the low eight bits in an unchecked context, so
                    // the token's value should fit in one byte.
                    btab[i] = (byte)QUAMERAConvert.HexToDec(lchar[i]);
                }
            }
            else if (linetype == Type.ascii)
            {
                // Encoding.ASCII replaces each character outside the 7-bit range with '?' (63).
                btab = Encoding.ASCII.GetBytes(line);
            }
            return btab;
        }
    }
    #endregion

    #region Gestion Maths
    public static class QUAMERAMath
    {
        /// <summary>
        /// A zero divisor returns 0 instead of throwing; divide(5, 2) gives 2.5 because the cast
        /// makes the division floating point.
        /// </summary>
        public static double divide(int diviser, int par)
        {
            if (par != 0)
                return (double)diviser / par;
            return 0;
        }

        /// <summary>
        /// Rounds toward positive infinity: 1.2 gives 2, and -1.5 gives -1.
        /// </summary>
        public static int arrondiSup(double val)
        {
            return (int)(Math.Ceiling(val));
        }
        /// <summary>
        /// Rounds toward negative infinity: 1.8 gives 1, and -1.5 gives -2.
        /// </summary>
        public static int arrondiInf(double val)
        {
            return (int)(Math.Floor(val));
        }
        public static int arrondiProche(double val)
        {
            // Math.Round without a mode rounds halves to the nearest even number: 2.5 gives 2, and
            // 3.5 gives 4.
            return (int)(Math.Round(val));
        }
    }
    #endregion

    #region Gestion bool
    /// <summary>
    /// A three-state flag in which notDefined (-1) marks an unknown value, as returned by
    /// IDMIPrint.paperOK.
    /// </summary>
    public enum QUAMERABool
    {
        notDefined = -1,
        booltrue = 1,
        boolfalse = 0,
    }
    #endregion

    #region Event delegate

    public delegate void EventBool(bool val);
    public delegate void EventMessage(String val);
    #endregion

    #region Gestion impression
    /// <summary>
    /// A printer abstraction that prints ticket lines, supplies mask lines and reports paper state.
    /// The state is available as the QUAMERABool from paperOK, as a message, or from
    /// checkPaperStatutSync; checkPaperStatutAsync returns nothing.
    /// </summary>
    public interface IDMIPrint
    {
        void printTicket(string[] lines);
        String[] getMask();
        String[] getMaskRecu();
        QUAMERABool paperOK();
        String getpaperMessage();
        void stop();
        void checkPaperStatutAsync();
        QUAMERAPaperStatut checkPaperStatutSync();
    }
    #endregion

    public delegate void IntEventHandler(object sender, IntEventArgs e);
    public delegate void ProgressPourcentDelegate(object sender, ProgressPourcentEventArgs e);

    public delegate void paperStatutEventHandler(object sender, QUAMERAPaperStatutEventArgs statut);
}
