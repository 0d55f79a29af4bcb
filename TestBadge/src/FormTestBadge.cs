/*
 * A Windows Forms test bench for badges: the badge string in the input box, typed or picked from
 * the list, is decrypted, given its modulo, converted or checked, and the result is shown in the
 * right-hand box. The parameters live in MIVENIX.Badge.badgeParams, which the form loads from the
 * database, edits through the check boxes, model combo and sites box, and writes back on request.
 * The tried badges persist in the current user's registry between runs.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MIVENIX;
using QUAMERA;
using System.Data.Sql;
using System.Data.SqlClient;
using TestBadge.Properties;

namespace TestBadge
{
    public partial class FormTestBadge : Form
    {
        /// <summary>
        /// Created on first need and then reused for loading, saving and BadgeControl lookups; null
        /// until loadbadgeParams or buttonMAJBase_Click runs.
        /// </summary>
        MIVENIX.DataConnectionMIVENIX dataConnection;

        public FormTestBadge()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Enum.GetValues returns the values sorted, so combo index i matches ModeleBadge value
            // i only if the enum's values run 0, 1, 2 without gaps; every SelectedIndex cast in
            // this form relies on that.
            foreach (ModeleBadge modeleBadge in Enum.GetValues(typeof(ModeleBadge)))
            {
                comboBoxModeleBadge.Items.Add(modeleBadge.ToString());
            }
            try
            {
                loadbadgeParams();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            try
            {
                // The list is stored as one ';'-separated string; 'A;B;' splits into 'A', 'B' and
                // an empty entry, which is added here but dropped again on save. Any failure is
                // ignored so the form still opens.
                String allBadges = QUAMERA.QUAMERARegistryFunctions.loadValueFromHKCUApplication("listbadge").ToString();
                string[] listbadgesFromsettingsString = allBadges.Split(new char[] { ';' });
                foreach (String badge in listbadgesFromsettingsString) listBoxbadges.Items.Add(badge);
            }
            catch (Exception ex)
            {
            }
        }

        private void FormTestBadge_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                String badges = "";
                // Empty entries are skipped and each kept badge ends with ';'.
                foreach (Object o in listBoxbadges.Items) if (o.ToString() != String.Empty) badges += o.ToString() + ";";
                QUAMERA.QUAMERARegistryFunctions.saveValueToHKCUApplication("listbadge", badges);
            }
            catch (Exception ex)
            {
            }
        }


        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                addtoList();

                // With no selection SelectedIndex is -1, and the cast still yields a ModeleBadge
                // value of -1.
                ModeleBadge modele = (ModeleBadge)comboBoxModeleBadge.SelectedIndex;

                label1.Text = modele.ToString();
                MIVENIX.Badge badge = new MIVENIX.Badge(textBoxBadge1.Text, modele);
                textBoxbadge2.Text = badge.num.ToString();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void buttonDecrypter_Click(object sender, EventArgs e)
        {
            // The encrypted input is kept in the list before the box is overwritten with its
            // decrypted form.
            addtoList();
            textBoxBadge1.Text = MIVENIX.Cryptage.Decrypte(textBoxBadge1.Text);
        }

        private void button3_Click(object sender, EventArgs e)
        {
            textBoxBadge1.Text = MIVENIX.Badge.AddModuloQUAMERA(textBoxBadge1.Text);
        }






        private void loadbadgeParams()
        {
            // badgeParams is replaced before the database read, so after a failed load it holds a
            // fresh object rather than null, and the check box and combo handlers can still write
            // into it.
            MIVENIX.Badge.badgeParams = new BadgeParams();
            if (dataConnection == null) dataConnection = new DataConnectionMIVENIX();
            MIVENIX.Badge.badgeParams.loadFromBase(dataConnection);
            textBoxParams.Text = MIVENIX.Badge.badgeParams.ToString();
            checkBox_autoriser_site_0.Checked = MIVENIX.Badge.badgeParams.autoriser_site_0;
            checkBox_codeBarreCrypted_only.Checked = MIVENIX.Badge.badgeParams.codeBarreCrypted_only;
            checkBox_controler_modulo.Checked = MIVENIX.Badge.badgeParams.controler_modulo;
            checkBox_noCheckBadgeValidOnTouchPanel.Checked = MIVENIX.Badge.badgeParams.noCheckBadgeValidOnTouchPanel;
            checkBox_ProxCrypted_only.Checked = MIVENIX.Badge.badgeParams.proxCrypted_only;
            // Setting the index raises comboBoxModeleBadge_SelectedValueChanged, which writes the
            // same model back into badgeParams.
            comboBoxModeleBadge.SelectedIndex = (int)MIVENIX.Badge.badgeParams.modelebadge;

            string[] sitesStrings = new string[MIVENIX.Badge.badgeParams.sitesID.Length];
            for (int i = 0; i < MIVENIX.Badge.badgeParams.sitesID.Length; i++) sitesStrings[i] = MIVENIX.Badge.badgeParams.sitesID[i].ToString();
            // Sites appear as e.g. '3 - 12', the format textBoxSites_Leave parses back.
            textBoxSites.Text = String.Join(" - ", sitesStrings);
        }

        #region list badges

        /// <summary>
        /// Adds the input unless it is empty or already listed; IndexOf compares strings exactly,
        /// so 'ab' and 'AB' are both kept.
        /// </summary>
        private void addtoList()
        {
            // si pas déjà dans la liste
            if (listBoxbadges.Items.IndexOf(textBoxBadge1.Text) == -1)
            if (textBoxBadge1.Text != String.Empty) listBoxbadges.Items.Add(textBoxBadge1.Text);
        }

        private void buttonCheckBadge_Click(object sender, EventArgs e)
        {
            try
            {
                addtoList();
                // Loads only when no parameters exist yet; otherwise the edited, possibly unsaved,
                // values are used.
                if (MIVENIX.Badge.badgeParams == null) loadbadgeParams();

                Badge badge;

                // Three buttons share this handler; the sender picks plain construction,
                // construction with the parameter model, or a BadgeControl lookup through the
                // database connection.
                if (sender == buttonCheckBadge) badge = new Badge(textBoxBadge1.Text);
                else if (sender == buttonCheckbadgeModele) badge = new MIVENIX.Badge(textBoxBadge1.Text, MIVENIX.Badge.badgeParams.modelebadge);
                else if (sender == buttonBadgeControlCheckbadge) badge = MIVENIX.BadgeControl.getBadge(textBoxBadge1.Text, true, dataConnection);
                else badge = new Badge(textBoxBadge1.Text);

                textBoxbadge2.Text = badge.toLogInfos();
            }
            catch (AccesException ex)
            {
                // Access refusals show their code and info rather than a generic message.
                textBoxbadge2.Text = ex.Code.ToString() + " " + ex.info;
            }
            catch (Exception ex)
            {
                textBoxbadge2.Text = ex.Message;
            }
        }

        private void buttonLoadParambadges_Click(object sender, EventArgs e)
        {
            try { loadbadgeParams(); }
            catch(Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void listBoxbadges_SelectedValueChanged(object sender, EventArgs e)
        {
            if (listBoxbadges.SelectedItem != null) 
                textBoxBadge1.Text = listBoxbadges.SelectedItem.ToString();
        }

        private void buttonAddtolist_Click(object sender, EventArgs e)
        {
            addtoList();
        }

        private void buttonClearList_Click(object sender, EventArgs e)
        {
            listBoxbadges.Items.Clear();
        }

        private void listBoxbadges_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete) {
                if (listBoxbadges.SelectedIndex < 0) return;
                 listBoxbadges.Items.RemoveAt(listBoxbadges.SelectedIndex);
                }
        }
        #endregion


        private void checkBox_autoriser_site_0_Click(object sender, EventArgs e)
        {
            // All five parameter check boxes use this handler, so any click copies the state of
            // all five.
            MIVENIX.Badge.badgeParams.autoriser_site_0 = checkBox_autoriser_site_0.Checked;
            MIVENIX.Badge.badgeParams.codeBarreCrypted_only = checkBox_codeBarreCrypted_only.Checked;
            MIVENIX.Badge.badgeParams.controler_modulo = checkBox_controler_modulo.Checked;
            MIVENIX.Badge.badgeParams.noCheckBadgeValidOnTouchPanel = checkBox_noCheckBadgeValidOnTouchPanel.Checked;
            MIVENIX.Badge.badgeParams.proxCrypted_only = checkBox_ProxCrypted_only.Checked;
        }

        private void buttonMAJBase_Click(object sender, EventArgs e)
        {
            
            if (dataConnection == null) dataConnection = new DataConnectionMIVENIX();
            try { MIVENIX.Badge.badgeParams.saveToTableBadgePARAMS(dataConnection); }
            catch (Exception ex) { MessageBox.Show(ex.Message); }
            // Refreshed even when the save throws, so it then shows the unsaved in-memory values.
            textBoxParams.Text = MIVENIX.Badge.badgeParams.ToString();
        }

        private void comboBoxModeleBadge_SelectedValueChanged(object sender, EventArgs e)
        {
            if (comboBoxModeleBadge.SelectedIndex < 0) return;
            MIVENIX.Badge.badgeParams.modelebadge = (ModeleBadge)comboBoxModeleBadge.SelectedIndex;
        }

        private void textBoxSites_Leave(object sender, EventArgs e)
        {
            // '12 - 7 - x' gives 12, 7 and 0: each part is trimmed and an unparsable part, empty
            // box included, becomes 0. With '-' as separator, negative IDs cannot be entered.
            string[] sitesStrings = textBoxSites.Text.Split(new char[] { '-' });
            MIVENIX.Badge.badgeParams.sitesID = new int[sitesStrings.Length];
            for (int i = 0; i < sitesStrings.Length; i++) {
                try { MIVENIX.Badge.badgeParams.sitesID[i] = int.Parse(sitesStrings[i].Trim()); }
                catch { MIVENIX.Badge.badgeParams.sitesID[i] = 0; }
            }
        }

        private void buttonTest_Click(object sender, EventArgs e)
        {
            try
            {
                addtoList();

                // The input must be a whole number; other text ends in the message box.
                textBoxbadge2.Text = MIVENIX.Badge.midiPyrenees_badgeLuFromBadgeNum(int.Parse(textBoxBadge1.Text));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
