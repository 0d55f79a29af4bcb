/*
 * Tests the helper library: ticket masks read from printer.ini, file and CSV functions, card text
 * conversion, time-of-day and timeout actions, and small data, SQL, math and status helpers. The
 * tests call the helpers directly, and each one checks a worked input against its expected output.
 * File tests build their trees in fresh temporary folders from Dossier. The printer test writes
 * printer.ini where the drivers look for it and removes it in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using MIVENIX;
using QUAMERA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Masques de ticket, fichiers, texte de carte, actions minutées et aides.
    /// </summary>
    public class QUAMERATests
    {
        /// <summary>
        /// printer.ini in the application folder, where loadFromIniFile reads it.
        /// </summary>
        static readonly string printerIni = QUAMERAFileNameFunctions.AddToApplicationPath("printer.ini");

        /// <summary>
        /// A new folder on each call. The GUID in "N" form gives the folder a unique name of 32 hex
        /// digits.
        /// </summary>
        static string Dossier()
        {
            string dossier = Path.Combine(Path.GetTempPath(), "quamera_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dossier);
            return dossier;
        }

        [Fact]
        public void Masques_de_ticket_depuis_printer_ini()
        {
            // PrintMask=2 selects the section [MASK02]. Lines L0 and L2 become mask entries 0 and
            // 1, and R0 becomes maskRecu. <L1> and <L2> insert the Line1 and Line2 texts, [n]
            // appends n CRLF pairs, and brace tokens turn into bytes that depend on the driver.
            File.WriteAllText(printerIni, "[Printer]\r\nBaud=19200\r\nPrintDriver=3\r\nLine1=Cantine\r\nLine2=Merci\r\nPrintMask=2\r\n" +
                "[MASK02]\r\nL0={Init}(C){DH}<L1>[2]\r\nL2={DWH}<L2>{TC}\r\nR0={None}Recu[1]{PC}\r\n");
            try
            {
                PosLigneODP200_Driver odp = new PosLigneODP200_Driver();
                odp.loadFromIniFile();
                Assert.Equal("TM-T80", odp.name);
                Assert.Equal(19200, odp.serialBaudRate);
                Assert.Equal(new[] { "\u001b@\u001b!\u0010Cantine\r\n\r\n", "\u001b!0Merci\u001bi" }, odp.mask);
                Assert.Equal(new[] { "\u001b!\u0002Recu\r\n\u001bm" }, odp.maskRecu);

                CustomTG_Driver tg = new CustomTG_Driver();
                tg.loadFromIniFile();
                // The same L2 line gives a different entry for CustomTG_Driver than for
                // PosLigneODP200_Driver, since each driver renders the tokens its own way.
                Assert.Equal("\u001b!0Merci\u001c\u00c04", tg.mask[1]);

                File.WriteAllText(printerIni, "[Printer]\r\nPrintDriver=Autre\r\nPrintMask=12\r\n");
                // A PrintMask with no matching section throws. The message shows the two-digit
                // section name.
                Exception sansMasque = Assert.Throws<Exception>(() => new PosLigneODP200_Driver().loadFromIniFile());
                Assert.Equal("Le masque d'impression - MASK12 - n'existe pas !", sansMasque.Message);
            }
            finally { File.Delete(printerIni); }
            // Runs after the finally has deleted the file, so it checks the error raised when
            // printer.ini is missing.
            Assert.Equal("Le fichier 'printer.ini' n'existe pas !", Assert.Throws<Exception>(() => new CustomTG_Driver().loadFromIniFile()).Message);
        }

        [Fact]
        public void Fichiers()
        {
            string source = Dossier(), cible = Dossier();
            Directory.CreateDirectory(Path.Combine(source, "a", "b"));
            File.WriteAllText(Path.Combine(source, "racine.txt"), "r");
            File.WriteAllText(Path.Combine(source, "a", "un.csv"), "1");
            File.WriteAllText(Path.Combine(source, "a", "b", "deux.txt"), "2");
            File.WriteAllText(Path.Combine(cible, "ancien.txt"), "x");

            // Three files in the tree are found by default, which goes into subfolders. "*.csv"
            // with true finds only a/un.csv, and "*" with false finds only racine.txt.
            Assert.Equal(3, QUAMERAFileFunctions.getFilesOfDir(source).Length);
            Assert.Single(QUAMERAFileFunctions.getFilesOfDir(source, "*.csv", true));
            Assert.Single(QUAMERAFileFunctions.getFilesOfDir(source, "*", false));
            // Subfolders come back with each parent before its children.
            Assert.Equal(new List<string> { Path.Combine(source, "a"), Path.Combine(source, "a", "b") }, QUAMERAFileFunctions.getAllSubDirs(source));

            List<string> erreurs = new List<string>();
            // Returns the number of files copied. With true, ancien.txt, which is absent from the
            // source, is removed from the target.
            Assert.Equal(3, QUAMERAFileFunctions.synchFiles(source, cible, true, erreurs));
            Assert.Empty(erreurs);
            Assert.False(File.Exists(Path.Combine(cible, "ancien.txt")));
            Assert.Equal("2", File.ReadAllText(Path.Combine(cible, "a", "b", "deux.txt")));
            // A target folder that does not exist yet is created, and all three files are copied
            // again.
            Assert.Equal(3, QUAMERAFileFunctions.synchFiles(source, Path.Combine(cible, "neuf"), true, erreurs));

            // The missing folder c is created for the destination.
            QUAMERAFileFunctions.move(Path.Combine(cible, "racine.txt"), Path.Combine(cible, "c", "deplace.txt"));
            Assert.False(File.Exists(Path.Combine(cible, "racine.txt")));
            Assert.Equal("r", File.ReadAllText(Path.Combine(cible, "c", "deplace.txt")));

            string csv = Path.Combine(cible, "csv", "liste.csv");
            QUAMERAFileFunctions.saveToCSV(new List<string[]> { new[] { "1", "Martin" }, new[] { "2", "Durand" } }, csv);
            // Fields are joined with ';' and the csv folder is created. CRs are stripped so the
            // comparison holds for either line ending.
            Assert.Equal("1;Martin\n2;Durand\n", File.ReadAllText(csv).Replace("\r", ""));
            File.WriteAllText(csv, "\"1\";\"Martin\"\r\n2,Durand\r\n3;Zoé\r\n");
            List<string[]> lignes = QUAMERAFileFunctions.loadFromCSV(csv);
            Assert.Equal(new[] { "1", "Martin" }, lignes[0]);
            Assert.Equal(new[] { "2", "Durand" }, lignes[1]);
            Assert.Equal(new[] { "3;Zoé" }, lignes[2]);
            File.WriteAllText(csv, "1;Martin\r\n\r\nseul\r\n2;Durand\r\n");
            // The blank line and the single-field line stay as entries, so the Durand line is at
            // index 3.
            Assert.Equal(new[] { "2", "Durand" }, QUAMERAFileFunctions.loadFromCSV(csv)[3]);

            string texte = Path.Combine(cible, "t", "lignes.txt");
            QUAMERAFileFunctions.saveToFile(new List<string> { "un", "deux" }, texte);
            Assert.Equal(new List<string> { "un", "deux" }, QUAMERAFileFunctions.loadFromFile(texte));
            QUAMERAFileFunctions.saveStringToFile("tout", Path.Combine(cible, "s", "chaine.txt"));
            Assert.Equal("tout", QUAMERAFileFunctions.loadStringFromFile(Path.Combine(cible, "s", "chaine.txt")));
            // A missing file gives null rather than an exception.
            Assert.Null(QUAMERAFileFunctions.loadFromFile(Path.Combine(cible, "absent.txt")));
            Assert.Null(QUAMERAFileFunctions.loadStringFromFile(Path.Combine(cible, "absent.txt")));

            // The contents are emptied and the folder is kept, which is why the plain
            // Directory.Delete below succeeds on it.
            QUAMERAFileFunctions.deleteFilesAndDirs(cible, erreurs);
            Assert.Empty(Directory.GetFileSystemEntries(cible));
            Assert.Empty(erreurs);
            Directory.Delete(source, true);
            Directory.Delete(cible);
        }

        [Fact]
        public void Texte_de_carte()
        {
            // Type.ascii reads space-separated hex codes into text. deci and hex write the codes
            // of each character, separated by spaces.
            Assert.Equal("ABC", QUAMERAConvertcarToString.convert(QUAMERAConvertcarToString.Type.ascii, "41 42 43"));
            Assert.Equal("65 66 67", QUAMERAConvertcarToString.convert(QUAMERAConvertcarToString.Type.deci, "ABC"));
            Assert.Equal("41 42 43", QUAMERAConvertcarToString.convert(QUAMERAConvertcarToString.Type.hex, "ABC"));
            // A type value outside the enum returns the input unchanged.
            Assert.Equal("brut", QUAMERAConvertcarToString.convert((QUAMERAConvertcarToString.Type)9, "brut"));
            Assert.Equal(new byte[] { 65, 255 }, QUAMERAConvertcarToString.toByte("65 255", QUAMERAConvertcarToString.Type.deci));
            // Spaces at either end are ignored, and a token longer than two digits keeps its last
            // byte: 1234 gives 0x34.
            Assert.Equal(new byte[] { 0x41, 0xFF, 0x34 }, QUAMERAConvertcarToString.toByte(" 41 ff 1234 ", QUAMERAConvertcarToString.Type.hex));
            Assert.Equal(new byte[] { 65, 66 }, QUAMERAConvertcarToString.toByte("AB", QUAMERAConvertcarToString.Type.ascii));
            // A double space creates an empty token, which fails to parse. 256 does not fit in a
            // byte.
            Assert.Throws<FormatException>(() => QUAMERAConvertcarToString.toByte("65  66", QUAMERAConvertcarToString.Type.deci));
            Assert.Throws<OverflowException>(() => QUAMERAConvertcarToString.toByte("256", QUAMERAConvertcarToString.Type.deci));
        }

        [Fact]
        public void Action_aux_heures_du_jour()
        {
            // An invalid time such as 25:00 leaves the list of times empty.
            TimerDoActionOfDay vide = new TimerDoActionOfDay("25:00", 100, null);
            Assert.Equal("", vide.getActionTimesStr());
            DateTime minuteSuivante = DateTime.Now.AddMinutes(1);
            string minutePassee = DateTime.Now.AddMinutes(-1).ToString("HH:mm");
            string heures = minutePassee + ";" + minuteSuivante.ToString("HH:mm");
            int appels = 0;
            ManualResetEvent fait = new ManualResetEvent(false);
            // The callback runs on another thread, hence Interlocked and the event.
            TimerDoActionOfDay minuterie = new TimerDoActionOfDay(minutePassee, 100, (s, e) => { Interlocked.Increment(ref appels); fait.Set(); });
            minuterie.setActionTimes(heures);
            // Times are given separated by ';' and reported separated by ','.
            Assert.Equal(heures.Replace(';', ','), minuterie.getActionTimesStr());
            // The next minute can be up to 60 s away, so the wait allows 65 s.
            Assert.True(fait.WaitOne(65000));
            // The action fired no earlier than the start of the chosen minute.
            Assert.True(DateTime.Now >= new DateTime(minuteSuivante.Year, minuteSuivante.Month, minuteSuivante.Day, minuteSuivante.Hour, minuteSuivante.Minute, 0));
            Thread.Sleep(300);
            minuterie.stop();
            // Exactly one call shows that the minute already past never fired and the next minute
            // fired only once.
            Assert.Equal(1, appels);
        }

        /// <summary>
        /// An action that ends almost at once, used to check a run that finishes before its
        /// timeout.
        /// </summary>
        class ActionRapide : QUAMERATimeOutThreadAction
        {
            protected override void action() { action_patern(); }
        }

        static QUAMERATimeOutThreadAction.EndedEventArgs Executer(QUAMERATimeOutThreadAction action, int timeout_ms)
        {
            QUAMERATimeOutThreadAction.EndedEventArgs fin = null;
            ManualResetEvent termine = new ManualResetEvent(false);
            // The handler is attached before execute so the ended event cannot be missed. The wait
            // is capped at 15 s.
            action.ended += (s, e) => { fin = e; termine.Set(); };
            action.execute(timeout_ms);
            Assert.True(termine.WaitOne(15000));
            return fin;
        }

        [Fact]
        public void Action_arretee_a_son_delai()
        {
            QUAMERATimeOutThreadActionExample exemple = new QUAMERATimeOutThreadActionExample { data = "initialisation" };
            // The example action appends steps to data. A 1500 ms timeout stops it after step 1
            // and before step 9.
            QUAMERATimeOutThreadAction.EndedEventArgs fin = Executer(exemple, 1500);
            Assert.True(fin.timeOutReached);
            Assert.False(fin.endedOK());
            Assert.StartsWith("initialisation - 0 - 1", exemple.data);
            Assert.DoesNotContain("- 9", exemple.data);

            Assert.True(Executer(new ActionRapide(), 1500).endedOK());
        }

        [Fact]
        public void Aides()
        {
            Complement complement = new Complement("b=2;a=1;sans;a=3;c=x=y");
            // Keys are sorted, the first value of a repeated key is kept, an item without '=' is
            // dropped, and a value ends at the next '='.
            Assert.Equal("a=1;b=2;c=x", complement.ToString());
            complement.setValue("d", true);
            // true is stored as "1". A missing key reads as an empty string.
            Assert.Equal("1", complement.getValue("d"));
            Assert.Equal("", complement.getValue("z"));
            Assert.False(complement.keyExists("sans"));

            DataTable table = new DataTable();
            table.Columns.Add("ID", typeof(int));
            table.Columns.Add("NOM", typeof(string));
            table.Columns.Add("DATE", typeof(DateTime));
            table.Rows.Add(5, "l'eau", DBNull.Value);
            table.Rows.Add(6, null, new DateTime(2026, 12, 14));
            Assert.Equal(6, QUAMERAData.findInt(table, "ID", 6)["ID"]);
            // No matching row gives null.
            Assert.Null(QUAMERAData.findInt(table, "ID", 7));
            Assert.Equal(5, QUAMERAData.findString(table, "NOM", "l'eau")["ID"]);
            DataRow ligne = table.Rows[0];
            Assert.Equal(5, QUAMERADataRow.getInt_ifNotNull(ligne, "ID", 9));
            // DBNull reads as the default DateTime and a null string reads as empty. A missing
            // column gives false or 0 in the variants that check for it.
            Assert.Equal(new DateTime(), QUAMERADataRow.getDateTime(ligne, "DATE"));
            Assert.Equal(string.Empty, QUAMERADataRow.getString(table.Rows[1], "NOM"));
            Assert.False(QUAMERADataRow.getbool_ifNotNullAndExists(ligne, "ABSENT", false));
            Assert.Equal(0, QUAMERADataRow.getInt_CheckExists(ligne, "ABSENT"));

            Assert.True(DMIIPAddress.isIPV4("127.0.0.1"));
            // An octet above 255 or a count other than four parts is rejected.
            Assert.False(DMIIPAddress.isIPV4("127.0.0.256"));
            Assert.False(DMIIPAddress.isIPV4("127.0.1"));

            // Dates are written as 'MM-dd-yyyy'. Times are placed on 12-30-1899. Quotes inside
            // strings are doubled, and floats use '.'.
            Assert.Equal("'12-14-2026'", QUAMERAFirebird.ToSQLJour(new DateTime(2026, 12, 14)));
            Assert.Equal("'12-30-1899 08:05:00'", QUAMERAFirebird.ToSQLHeure(new DateTime(2026, 12, 14, 8, 5, 0)));
            Assert.Equal("'l''eau'", QUAMERAFirebird.ToSQLString("l'eau"));
            Assert.Equal("3.5", QUAMERAFirebird.ToSqlFloat(3.5));
            Assert.Equal("null", QUAMERAFirebird.NullIfZero(0));
            Assert.Equal("\"NOM\"", QUAMERAFirebird.addGuillemets("NOM"));
            // The table name is upper-cased to match upper(rdb$relation_name).
            Assert.EndsWith("where upper(rdb$relation_name)='REPAS'", QUAMERAFirebird.tableExists_sql("repas"));

            // Dividing by zero returns 0. 2.5 rounds to 2, 2.1 goes up to 3, and -2.1 goes down to
            // -3.
            Assert.Equal(0, QUAMERAMath.divide(1, 0));
            Assert.Equal(2.5, QUAMERAMath.divide(5, 2));
            Assert.Equal(2, QUAMERAMath.arrondiProche(2.5));
            Assert.Equal(3, QUAMERAMath.arrondiSup(2.1));
            Assert.Equal(-3, QUAMERAMath.arrondiInf(-2.1));
            Assert.Equal(new byte[] { 1, 2, 3 }, QUAMERAByte.addBytes(new byte[] { 1 }, new byte[] { 2, 3 }));

            QUAMERAPaperStatut papier = new QUAMERAPaperStatut();
            // A new status is unknown. With paperEngaged and paperLow both true it is not OK, and
            // with paperLow false it becomes OK.
            Assert.Equal("statut papier inconnu", papier.ToString());
            Assert.Equal(QUAMERABool.notDefined, papier.OK);
            papier.paperEngaged = QUAMERABool.booltrue;
            papier.paperLow = QUAMERABool.booltrue;
            Assert.Equal(" - niveau papier bas ", papier.ToString());
            Assert.Equal(QUAMERABool.boolfalse, papier.OK);
            papier.paperLow = QUAMERABool.boolfalse;
            Assert.Equal("papier OK", papier.ToString());
            Assert.Equal(QUAMERABool.booltrue, papier.OK);

            Assert.Equal("non défini", QUAMERABoolConvert.ToStringFr(QUAMERABool.notDefined));
            Assert.False(QUAMERABoolConvert.fromQUAMERABool(QUAMERABool.notDefined));
            // 1 of 4 is 25 percent, and 1.5 of 3 is 50 percent.
            Assert.Equal(25, ProgressPourcentEventArgs.getPourcentFromInt(1, 4));
            Assert.Equal(50, ProgressPourcentEventArgs.getPourcentFromDouble(1.5, 3));

            ElvoTro tronque = new ElvoTro();
            // By default the amount is cut to two decimals. ArrondiVrai=1 in [general] rounds it
            // instead, so 12.349 becomes 12.35.
            Assert.Equal(12.34m, tronque.RoundCurrency(12.349m));
            string ini = Path.Combine(Dossier(), "duplex.ini");
            File.WriteAllText(ini, "[general]\r\nArrondiVrai=1\r\n");
            ElvoTro arrondi = new ElvoTro();
            arrondi.LoadFromIniFile(ini);
            Assert.Equal(12.35m, arrondi.RoundCurrency(12.349m));
            Assert.Equal(Service.C_Reservation, ElvoTro.serviceFromString("Réservation"));
            // The match is case-sensitive: the lower-case spelling gives C_NoService.
            Assert.Equal(Service.C_NoService, ElvoTro.serviceFromString("réservation"));
            Assert.Equal("Boisson", ElvoTro.serviceToString(Service.C_boisson));
            Assert.True(ElvoTro.isNullDate(ElvoTro.getNullDate()));

            Assert.Equal("Badge inactif", codeAccesStr.toString(codeAcces.Badge_Inactif));
            Assert.Equal("", codeAccesStr.toString(codeAcces.NotDefined));
            // A detail is appended after " : ". Without one, the message is the enum name.
            Assert.Equal("Badge invalide : Modulo", new AccesException(codeAcces.Badge_Invalide, "Modulo").Message);
            Assert.Equal("Badge_Inconnu", new AccesException(codeAcces.Badge_Inconnu).Message);
            Assert.Equal("7 - Porte", new MIVENIXDatabaseObject(7, "Porte").ToString());

            Label afficheur = new Label();
            CompteurQUAMERADisplayOnControl compteur = new CompteurQUAMERADisplayOnControl("Passages", afficheur);
            // displayCount returns true and writes "label : count". start replaces the text with
            // the started message.
            Assert.True(compteur.displayCount(12));
            Assert.Equal("Passages : 12", afficheur.Text);
            compteur.start();
            Assert.Equal("Passages démarré", afficheur.Text);
        }
    }
}
