/*
 * Drives the real TestBadge window against the test database through the helpers of Base, typing
 * into text boxes, clicking buttons and raising control events. Each test starts from default
 * badge parameters, sometimes changes the PARAM_BADGES, SITES or BADGE tables first, and opens the
 * window with AvecFenetre. Assertions read back the result box, the combo, the check boxes, the
 * list of badges, the registry and the database, covering badge checks under the loaded rules,
 * reloading and saving the parameters, and keeping the badge list between sessions.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MIVENIX;
using QUAMERA;
using TestBadge;
using Xunit;
using static Tests.Base;

namespace Tests
{
    /// <summary>
    /// Les travaux de TestBadge, par les contrôles de la vraie fenêtre sur la base de test.
    /// </summary>
    public class FormTestBadgeTests
    {
        /// <summary>
        /// A valid badge of site 1 with its check digit appended, which adds one digit to the
        /// eleven given.
        /// </summary>
        static readonly string badgeSite1 = Badge.AddModuloQUAMERA("00001012345");
        /// <summary>
        /// Adds 1 modulo 10 to the last digit, so the check digit is always wrong; a final 9
        /// becomes 0.
        /// </summary>
        static readonly string badgeSite1MauvaisModulo = badgeSite1.Substring(0, 11) + ((badgeSite1[11] - '0' + 1) % 10).ToString();

        public FormTestBadgeTests()
        {
            // xUnit builds a new instance for each test, so the default parameters are restored
            // before every test.
            ParametresParDefaut();
        }

        /// <summary>
        /// Types the badge, clicks the given button and returns what the window wrote in the result
        /// box.
        /// </summary>
        static string Verifier(FormTestBadge f, string bouton, string badgeLu)
        {
            Saisir(f, "textBoxBadge1", badgeLu);
            Cliquer(f, bouton);
            return Texte(f, "textBoxbadge2");
        }

        /// <summary>
        /// Saisit les sites puis quitte le champ, comme avec Tab.
        /// </summary>
        static void SaisirSites(FormTestBadge f, string texte)
        {
            // Moving the focus away is what makes the window read the new sites, as the sitesID
            // check after "12 - x" shows.
            TextBox sites = Controle<TextBox>(f, "textBoxSites");
            sites.Focus();
            sites.Text = texte;
            Controle<TextBox>(f, "textBoxBadge1").Focus();
        }

        /// <summary>
        /// Raising OnClick toggles the box through its own click handling, so the window's handlers
        /// run as for a real click.
        /// </summary>
        static void Cocher(FormTestBadge f, string nom)
        {
            Evenement(Controle<CheckBox>(f, nom), "OnClick", EventArgs.Empty);
        }

        [Fact]
        public void Demarrage_charge_modeles_et_parametres()
        {
            // MODELE_BADGE 6 shows as ModeleCRIC in the combo.
            Exec("update PARAM_BADGES set MODELE_BADGE = 6, CONTROLER_MODULO = 1");
            AvecFenetre(f =>
            {
                Assert.Equal("Test badges QUAMERA", f.Text);
                ComboBox combo = Controle<ComboBox>(f, "comboBoxModeleBadge");
                // The combo lists 19 badge models.
                Assert.Equal(19, combo.Items.Count);
                Assert.Equal("ModeleCRIC", combo.SelectedItem);
                // The default sites 1 and 2 are shown joined by " - ".
                Assert.Equal("1 - 2", Texte(f, "textBoxSites"));
                Assert.True(Controle<CheckBox>(f, "checkBox_controler_modulo").Checked);
                Assert.False(Controle<CheckBox>(f, "checkBox_autoriser_site_0").Checked);
                Assert.Contains("controler_modulo : True", Texte(f, "textBoxParams"));
            });
        }

        [Fact]
        public void Fermeture_garde_la_liste_pour_le_demarrage_suivant()
        {
            AvecFenetre(f =>
            {
                Cliquer(f, "buttonClearList");
                foreach (string badge in new[] { "123", "456" }) { Saisir(f, "textBoxBadge1", badge); Cliquer(f, "buttonAddtolist"); }
            });
            // Closing the window stores the list in the current user's registry as entries each
            // ended by ';', and the next window restores them in the same order.
            Assert.Equal("123;456;", QUAMERARegistryFunctions.loadValueFromHKCUApplication("listbadge"));
            AvecFenetre(f =>
            {
                ListBox liste = Controle<ListBox>(f, "listBoxbadges");
                Assert.Equal("123", liste.Items[0]);
                Assert.Equal("456", liste.Items[1]);
            });
        }

        [Fact]
        public void Numero_du_badge_selon_le_modele_du_combo()
        {
            AvecFenetre(f =>
            {
                // The combo index is set from the enum value, so the combo's order follows
                // ModeleBadge.
                Controle<ComboBox>(f, "comboBoxModeleBadge").SelectedIndex = (int)ModeleBadge.ModeleCRIC;
                Assert.Equal("703710", Verifier(f, "button1", "126ABCDE"));
                Assert.Equal("ModeleCRIC", Texte(f, "label1"));
            });
        }

        [Fact]
        public void Decrypter_remplace_le_champ()
        {
            AvecFenetre(f =>
            {
                Saisir(f, "textBoxBadge1", "4567891234");
                Cliquer(f, "buttonDecrypter");
                // The expected value comes from Cryptage.Decrypte itself, so only the button's
                // wiring is tested.
                Assert.Equal(Cryptage.Decrypte("4567891234"), Texte(f, "textBoxBadge1"));
            });
        }

        [Fact]
        public void Ajouter_modulo()
        {
            AvecFenetre(f =>
            {
                Saisir(f, "textBoxBadge1", "12345");
                Cliquer(f, "button3");
                // button3 appends the check digit, here 9 for 12345.
                Assert.Equal("123459", Texte(f, "textBoxBadge1"));
            });
        }

        [Fact]
        public void Checkbadge_selon_les_regles_chargees()
        {
            Exec("update PARAM_BADGES set CONTROLER_MODULO = 1");
            AvecFenetre(f =>
            {
                Assert.Equal("Num : 12345 - Site : 1 - Type : BadgeClient - FB_PassageClient", Verifier(f, "buttonCheckBadge", badgeSite1));
                Assert.Equal("Badge_Invalide Modulo incorrect", Verifier(f, "buttonCheckBadge", badgeSite1MauvaisModulo));
                // A badge whose site is not among the loaded sites 1 and 2 is refused.
                Assert.StartsWith("Badge_Invalide", Verifier(f, "buttonCheckBadge", Badge.AddModuloQUAMERA("00003012345")));
            });
        }

        [Fact]
        public void Checkbadge_selon_le_modele_charge()
        {
            Exec("update PARAM_BADGES set MODELE_BADGE = 6");
            AvecFenetre(f =>
            {
                Assert.Equal("Num : 703710 - Site : 0 - Type : BadgeClient - FB_PassageClient", Verifier(f, "buttonCheckbadgeModele", "126ABCDE"));
                // buttonCheckBadge does not use the loaded model and refuses this badge, while
                // buttonCheckbadgeModele decodes it.
                Assert.StartsWith("Badge_Invalide", Verifier(f, "buttonCheckBadge", "126ABCDE"));
            });
        }

        [Fact]
        public void BadgeControl_cherche_dans_la_table_BADGE()
        {
            // One active technical badge and one inactive badge are inserted; a badge missing from
            // the table is still decoded by the loaded model.
            Exec("update PARAM_BADGES set MODELE_BADGE = 6",
                "insert into BADGE (BADGE_NUM, BADGE, FONCTION_BADGES_TECH, TYPE_BADGE, INACTIF) values ('123456789', 4321, 3, 2, 0)",
                "insert into BADGE (BADGE_NUM, BADGE, FONCTION_BADGES_TECH, TYPE_BADGE, INACTIF) values ('987654321', 99, 1, 0, 1)");
            AvecFenetre(f =>
            {
                Assert.Equal("Num : 4321 - Site : 0 - Type : BadgeTechnique - FB_ForcerRefus", Verifier(f, "buttonBadgeControlCheckbadge", "123456789"));
                Assert.StartsWith("Badge_Inactif", Verifier(f, "buttonBadgeControlCheckbadge", "987654321"));
                Assert.Equal("Num : 703710 - Site : 0 - Type : BadgeClient - FB_PassageClient", Verifier(f, "buttonBadgeControlCheckbadge", "126ABCDE"));
            });
        }

        [Fact]
        public void Recharger_les_parametres_depuis_la_base()
        {
            AvecFenetre(f =>
            {
                // Changes made after the window has opened only take effect once
                // buttonLoadParambadges is clicked; MODELE_BADGE 13 is
                // ModeleSTID_CarteJeuneMidiPyr.
                Exec("update PARAM_BADGES set MODELE_BADGE = 13, AUTORISER_SITE_0 = 1", "delete from SITES", "insert into SITES (ID) values (7)");
                Cliquer(f, "buttonLoadParambadges");
                Assert.Equal("ModeleSTID_CarteJeuneMidiPyr", Controle<ComboBox>(f, "comboBoxModeleBadge").SelectedItem);
                Assert.Equal("7", Texte(f, "textBoxSites"));
                Assert.True(Controle<CheckBox>(f, "checkBox_autoriser_site_0").Checked);
                Assert.Contains("autoriser_site_0 : True", Texte(f, "textBoxParams"));
            });
        }

        [Fact]
        public void Modifier_les_parametres_change_les_regles_aussitot()
        {
            AvecFenetre(f =>
            {
                // Turning modulo control on applies at once, without saving to the base.
                Cocher(f, "checkBox_controler_modulo");
                Assert.Equal("Badge_Invalide Modulo incorrect", Verifier(f, "buttonCheckBadge", badgeSite1MauvaisModulo));

                Controle<ComboBox>(f, "comboBoxModeleBadge").SelectedIndex = (int)ModeleBadge.ModeleCRIC;
                Assert.Equal("Num : 703710 - Site : 0 - Type : BadgeClient - FB_PassageClient", Verifier(f, "buttonCheckbadgeModele", "126ABCDE"));

                SaisirSites(f, "12 - x");
                // The unreadable "x" becomes 0, and the static Badge.badgeParams is updated
                // straight away, so site 1 is then refused and site 12 accepted.
                Assert.Equal(new[] { 12, 0 }, Badge.badgeParams.sitesID);
                Assert.StartsWith("Badge_Invalide", Verifier(f, "buttonCheckBadge", badgeSite1));
                Assert.StartsWith("Num : 12345 - Site : 12", Verifier(f, "buttonCheckBadge", Badge.AddModuloQUAMERA("00012012345")));
            });
        }

        [Fact]
        public void Mettre_a_jour_la_base()
        {
            AvecFenetre(f =>
            {
                Cocher(f, "checkBox_ProxCrypted_only");
                Controle<ComboBox>(f, "comboBoxModeleBadge").SelectedIndex = (int)ModeleBadge.ModeleSYTEL;
                SaisirSites(f, "4 - 5");
                // Saving writes PARAM_BADGES and replaces SITES; ModeleSYTEL is stored as 14,
                // modulo control stays 0 because it was never ticked, and the site ids 4 and 5 add
                // up to 9.
                Cliquer(f, "buttonMAJBase");
            });
            DataRow ligne = connexion.Select("select * from PARAM_BADGES").Rows[0];
            Assert.Equal(14, ligne["MODELE_BADGE"]);
            Assert.Equal(1, ligne["PROXCRYPTED_ONLY"]);
            Assert.Equal(0, ligne["CONTROLER_MODULO"]);
            Assert.Equal(9, connexion.SelectInt("select sum(ID) from SITES"));
            AvecFenetre(f =>
            {
                Cliquer(f, "buttonLoadParambadges");
                Assert.Equal("4 - 5", Texte(f, "textBoxSites"));
                Assert.True(Controle<CheckBox>(f, "checkBox_ProxCrypted_only").Checked);
            });
        }

        [Fact]
        public void Liste_des_badges()
        {
            AvecFenetre(f =>
            {
                ListBox liste = Controle<ListBox>(f, "listBoxbadges");
                Cliquer(f, "buttonClearList");
                Assert.Empty(liste.Items);
                // An empty field and a repeated "111" are not added, while the check and test
                // buttons also add the badge they read, giving three entries.
                Saisir(f, "textBoxBadge1", "");
                Cliquer(f, "buttonAddtolist");
                Saisir(f, "textBoxBadge1", "111");
                Cliquer(f, "buttonAddtolist");
                Cliquer(f, "buttonAddtolist");
                Verifier(f, "buttonCheckBadge", "222");
                Verifier(f, "buttonTest", "333");
                Assert.Equal(new object[] { "111", "222", "333" }, liste.Items.Cast<object>().ToArray());

                // Selecting an entry copies it into the input box, and the Delete key removes the
                // selected entry.
                liste.SelectedIndex = 0;
                Assert.Equal("111", Texte(f, "textBoxBadge1"));
                Evenement(liste, "OnKeyDown", new KeyEventArgs(Keys.Delete));
                Assert.Equal(new object[] { "222", "333" }, liste.Items.Cast<object>().ToArray());
                Cliquer(f, "buttonClearList");
                Assert.Empty(liste.Items);
            });
        }

        [Fact]
        public void Test_montre_la_lecture_hexadecimale()
        {
            AvecFenetre(f =>
            {
                // The test button shows the number read as hexadecimal, 255 giving FF.
                Assert.Equal("FF", Verifier(f, "buttonTest", "255"));
                Saisir(f, "textBoxBadge1", "abc");
                // Non-numeric input makes the button show a message box, which the helper closes
                // while returning its text.
                Assert.False(string.IsNullOrEmpty(CliquerEtFermerMessage(f, "buttonTest")));
            });
        }
    }
}
