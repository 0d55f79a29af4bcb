using QUAMERA;
using Microsoft.Win32;
using System.IO;

namespace MIVENIX
{
    class PelmenoIniFile
    {
        /// <summary>
        /// Search order: application folder, then InstallPath from the registry, then the fixed
        /// C:\PelmenoCSv2 path; any registry error falls back to the fixed path.
        /// </summary>
        public static string getFileName()
        {
            string file = "";
            file = QUAMERAFileNameFunctions.AddToApplicationPath("PelmenoCSv2.ini");
            if (!File.Exists(file))
            {
                try
                {
                    //regarder dans la registry
                    string s;
                    using (RegistryKey r = Registry.CurrentUser.OpenSubKey(@"Software\PelmenoCSv2", true))
                        s = (string)r.GetValue("InstallPath");
                    file = s + @"\PelmenoCSv2.ini";
                    if (!File.Exists(file))
                        file = @"C:\PelmenoCSv2\PelmenoCSv2.ini";
                }
                catch
                {
                    file = @"C:\PelmenoCSv2\PelmenoCSv2.ini";
                }
            }
            return file;
        }

        /// <summary>
        /// A value is written only to a section that already exists; otherwise the file is left as
        /// it is.
        /// </summary>
        public static void saveValue( string section, string key, string value)
        {
            IniFile f = new IniFile(getFileName() );
            if (f.SectionExists(section))
            {
                f.SetValue(section, key,  value);
                f.Save();
            }
        }

    }
}
