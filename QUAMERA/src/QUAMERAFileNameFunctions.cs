using System;
using System.IO;

namespace QUAMERA
{
    /// <summary>
    /// Noms de fichiers, séparés par '\' ou '/', avec ou sans serveur devant ("serveur:C:\dir\data.gdb").
    /// </summary>
    public static class QUAMERAFileNameFunctions
    {
        /// <summary>
        /// Le fichier dans le dossier du programme.
        /// </summary>
        public static string AddToApplicationPath(string fileName)
        { return Concat(AppDomain.CurrentDomain.BaseDirectory, fileName); }

        public static string Concat(string dir, string fileName)
        { return Path.Combine(dir, fileName); }

        public static string GetDirectory(string fileName)
        {
            int pos = fileName.LastIndexOfAny(new char[] { '\\', '/' });
            return pos < 0 ? "" : fileName.Substring(0, pos);
        }

        /// <summary>
        /// Remplace le nom du fichier en gardant serveur et dossier.
        /// </summary>
        public static string ReplaceFileName(string path, string newName)
        {
            int pos = path.LastIndexOfAny(new char[] { '\\', '/', ':' });
            return path.Substring(0, pos + 1) + newName;
        }
    }
}
