namespace TestBadge
{
    partial class FormTestBadge
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur Windows Form

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxBadge1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.textBoxbadge2 = new System.Windows.Forms.TextBox();
            this.comboBoxModeleBadge = new System.Windows.Forms.ComboBox();
            this.buttonDecrypter = new System.Windows.Forms.Button();
            this.button3 = new System.Windows.Forms.Button();
            this.buttonCheckBadge = new System.Windows.Forms.Button();
            this.buttonLoadParambadges = new System.Windows.Forms.Button();
            this.textBoxParams = new System.Windows.Forms.TextBox();
            this.listBoxbadges = new System.Windows.Forms.ListBox();
            this.buttonAddtolist = new System.Windows.Forms.Button();
            this.buttonClearList = new System.Windows.Forms.Button();
            this.checkBox_noCheckBadgeValidOnTouchPanel = new System.Windows.Forms.CheckBox();
            this.checkBox_autoriser_site_0 = new System.Windows.Forms.CheckBox();
            this.checkBox_codeBarreCrypted_only = new System.Windows.Forms.CheckBox();
            this.checkBox_controler_modulo = new System.Windows.Forms.CheckBox();
            this.groupBoxparamBadge = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxSites = new System.Windows.Forms.TextBox();
            this.buttonMAJBase = new System.Windows.Forms.Button();
            this.checkBox_ProxCrypted_only = new System.Windows.Forms.CheckBox();
            this.buttonBadgeControlCheckbadge = new System.Windows.Forms.Button();
            this.buttonCheckbadgeModele = new System.Windows.Forms.Button();
            this.buttonTest = new System.Windows.Forms.Button();
            this.groupBoxparamBadge.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxBadge1
            // 
            this.textBoxBadge1.Location = new System.Drawing.Point(12, 9);
            this.textBoxBadge1.Name = "textBoxBadge1";
            this.textBoxBadge1.Size = new System.Drawing.Size(160, 20);
            this.textBoxBadge1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(194, 97);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(127, 24);
            this.button1.TabIndex = 1;
            this.button1.Text = "get badge num >>>";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // textBoxbadge2
            // 
            this.textBoxbadge2.Enabled = false;
            this.textBoxbadge2.Location = new System.Drawing.Point(407, 9);
            this.textBoxbadge2.Multiline = true;
            this.textBoxbadge2.Name = "textBoxbadge2";
            this.textBoxbadge2.Size = new System.Drawing.Size(359, 114);
            this.textBoxbadge2.TabIndex = 3;
            // 
            // comboBoxModeleBadge
            // 
            this.comboBoxModeleBadge.FormattingEnabled = true;
            this.comboBoxModeleBadge.Location = new System.Drawing.Point(116, 32);
            this.comboBoxModeleBadge.Name = "comboBoxModeleBadge";
            this.comboBoxModeleBadge.Size = new System.Drawing.Size(222, 21);
            this.comboBoxModeleBadge.TabIndex = 4;
            this.comboBoxModeleBadge.SelectedValueChanged += new System.EventHandler(this.comboBoxModeleBadge_SelectedValueChanged);
            // 
            // buttonDecrypter
            // 
            this.buttonDecrypter.Location = new System.Drawing.Point(12, 41);
            this.buttonDecrypter.Name = "buttonDecrypter";
            this.buttonDecrypter.Size = new System.Drawing.Size(126, 23);
            this.buttonDecrypter.TabIndex = 7;
            this.buttonDecrypter.Text = "décrypter";
            this.buttonDecrypter.UseVisualStyleBackColor = true;
            this.buttonDecrypter.Click += new System.EventHandler(this.buttonDecrypter_Click);
            // 
            // button3
            // 
            this.button3.Location = new System.Drawing.Point(12, 62);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(126, 23);
            this.button3.TabIndex = 8;
            this.button3.Text = "Ajouter modulo QUAMERA";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // 
            // buttonCheckBadge
            // 
            this.buttonCheckBadge.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCheckBadge.Location = new System.Drawing.Point(191, 5);
            this.buttonCheckBadge.Name = "buttonCheckBadge";
            this.buttonCheckBadge.Size = new System.Drawing.Size(207, 26);
            this.buttonCheckBadge.TabIndex = 9;
            this.buttonCheckBadge.Text = "Badge   Checkbadge(badgelu)";
            this.buttonCheckBadge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCheckBadge.UseVisualStyleBackColor = true;
            this.buttonCheckBadge.Click += new System.EventHandler(this.buttonCheckBadge_Click);
            // 
            // buttonLoadParambadges
            // 
            this.buttonLoadParambadges.Location = new System.Drawing.Point(16, 102);
            this.buttonLoadParambadges.Name = "buttonLoadParambadges";
            this.buttonLoadParambadges.Size = new System.Drawing.Size(195, 23);
            this.buttonLoadParambadges.TabIndex = 11;
            this.buttonLoadParambadges.Text = "Recharger parambadges depuis base";
            this.buttonLoadParambadges.UseVisualStyleBackColor = true;
            this.buttonLoadParambadges.Click += new System.EventHandler(this.buttonLoadParambadges_Click);
            // 
            // textBoxParams
            // 
            this.textBoxParams.Enabled = false;
            this.textBoxParams.Location = new System.Drawing.Point(227, 104);
            this.textBoxParams.Multiline = true;
            this.textBoxParams.Name = "textBoxParams";
            this.textBoxParams.Size = new System.Drawing.Size(240, 169);
            this.textBoxParams.TabIndex = 12;
            // 
            // listBoxbadges
            // 
            this.listBoxbadges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBoxbadges.FormattingEnabled = true;
            this.listBoxbadges.Location = new System.Drawing.Point(12, 91);
            this.listBoxbadges.Name = "listBoxbadges";
            this.listBoxbadges.Size = new System.Drawing.Size(176, 381);
            this.listBoxbadges.TabIndex = 13;
            this.listBoxbadges.SelectedValueChanged += new System.EventHandler(this.listBoxbadges_SelectedValueChanged);
            this.listBoxbadges.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxbadges_KeyDown);
            // 
            // buttonAddtolist
            // 
            this.buttonAddtolist.Location = new System.Drawing.Point(150, 35);
            this.buttonAddtolist.Name = "buttonAddtolist";
            this.buttonAddtolist.Size = new System.Drawing.Size(22, 21);
            this.buttonAddtolist.TabIndex = 14;
            this.buttonAddtolist.Text = "+";
            this.buttonAddtolist.UseVisualStyleBackColor = true;
            this.buttonAddtolist.Click += new System.EventHandler(this.buttonAddtolist_Click);
            // 
            // buttonClearList
            // 
            this.buttonClearList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonClearList.Location = new System.Drawing.Point(113, 467);
            this.buttonClearList.Name = "buttonClearList";
            this.buttonClearList.Size = new System.Drawing.Size(75, 20);
            this.buttonClearList.TabIndex = 15;
            this.buttonClearList.Text = "Effacer";
            this.buttonClearList.UseVisualStyleBackColor = true;
            this.buttonClearList.Click += new System.EventHandler(this.buttonClearList_Click);
            // 
            // checkBox_noCheckBadgeValidOnTouchPanel
            // 
            this.checkBox_noCheckBadgeValidOnTouchPanel.AutoSize = true;
            this.checkBox_noCheckBadgeValidOnTouchPanel.Location = new System.Drawing.Point(16, 135);
            this.checkBox_noCheckBadgeValidOnTouchPanel.Name = "checkBox_noCheckBadgeValidOnTouchPanel";
            this.checkBox_noCheckBadgeValidOnTouchPanel.Size = new System.Drawing.Size(195, 17);
            this.checkBox_noCheckBadgeValidOnTouchPanel.TabIndex = 16;
            this.checkBox_noCheckBadgeValidOnTouchPanel.Text = "noCheckBadgeValidOnTouchPanel";
            this.checkBox_noCheckBadgeValidOnTouchPanel.UseVisualStyleBackColor = true;
            this.checkBox_noCheckBadgeValidOnTouchPanel.Click += new System.EventHandler(this.checkBox_autoriser_site_0_Click);
            // 
            // checkBox_autoriser_site_0
            // 
            this.checkBox_autoriser_site_0.AutoSize = true;
            this.checkBox_autoriser_site_0.Location = new System.Drawing.Point(16, 158);
            this.checkBox_autoriser_site_0.Name = "checkBox_autoriser_site_0";
            this.checkBox_autoriser_site_0.Size = new System.Drawing.Size(103, 17);
            this.checkBox_autoriser_site_0.TabIndex = 17;
            this.checkBox_autoriser_site_0.Text = "autoriser_site_0 ";
            this.checkBox_autoriser_site_0.UseVisualStyleBackColor = true;
            this.checkBox_autoriser_site_0.Click += new System.EventHandler(this.checkBox_autoriser_site_0_Click);
            // 
            // checkBox_codeBarreCrypted_only
            // 
            this.checkBox_codeBarreCrypted_only.AutoSize = true;
            this.checkBox_codeBarreCrypted_only.Location = new System.Drawing.Point(16, 181);
            this.checkBox_codeBarreCrypted_only.Name = "checkBox_codeBarreCrypted_only";
            this.checkBox_codeBarreCrypted_only.Size = new System.Drawing.Size(136, 17);
            this.checkBox_codeBarreCrypted_only.TabIndex = 18;
            this.checkBox_codeBarreCrypted_only.Text = "codeBarreCrypted_only";
            this.checkBox_codeBarreCrypted_only.UseVisualStyleBackColor = true;
            this.checkBox_codeBarreCrypted_only.Click += new System.EventHandler(this.checkBox_autoriser_site_0_Click);
            // 
            // checkBox_controler_modulo
            // 
            this.checkBox_controler_modulo.AutoSize = true;
            this.checkBox_controler_modulo.Location = new System.Drawing.Point(16, 204);
            this.checkBox_controler_modulo.Name = "checkBox_controler_modulo";
            this.checkBox_controler_modulo.Size = new System.Drawing.Size(107, 17);
            this.checkBox_controler_modulo.TabIndex = 19;
            this.checkBox_controler_modulo.Text = "controler_modulo";
            this.checkBox_controler_modulo.UseVisualStyleBackColor = true;
            this.checkBox_controler_modulo.Click += new System.EventHandler(this.checkBox_autoriser_site_0_Click);
            // 
            // groupBoxparamBadge
            // 
            this.groupBoxparamBadge.Controls.Add(this.label3);
            this.groupBoxparamBadge.Controls.Add(this.label2);
            this.groupBoxparamBadge.Controls.Add(this.label1);
            this.groupBoxparamBadge.Controls.Add(this.textBoxSites);
            this.groupBoxparamBadge.Controls.Add(this.buttonMAJBase);
            this.groupBoxparamBadge.Controls.Add(this.checkBox_ProxCrypted_only);
            this.groupBoxparamBadge.Controls.Add(this.buttonLoadParambadges);
            this.groupBoxparamBadge.Controls.Add(this.checkBox_controler_modulo);
            this.groupBoxparamBadge.Controls.Add(this.checkBox_codeBarreCrypted_only);
            this.groupBoxparamBadge.Controls.Add(this.textBoxParams);
            this.groupBoxparamBadge.Controls.Add(this.checkBox_autoriser_site_0);
            this.groupBoxparamBadge.Controls.Add(this.checkBox_noCheckBadgeValidOnTouchPanel);
            this.groupBoxparamBadge.Controls.Add(this.comboBoxModeleBadge);
            this.groupBoxparamBadge.Location = new System.Drawing.Point(211, 199);
            this.groupBoxparamBadge.Name = "groupBoxparamBadge";
            this.groupBoxparamBadge.Size = new System.Drawing.Size(555, 288);
            this.groupBoxparamBadge.TabIndex = 20;
            this.groupBoxparamBadge.TabStop = false;
            this.groupBoxparamBadge.Text = "Paramètres des badges";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(103, 13);
            this.label2.TabIndex = 24;
            this.label2.Text = "Sites (séparés par - )";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(127, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(63, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "Modèle bdg";
            // 
            // textBoxSites
            // 
            this.textBoxSites.Location = new System.Drawing.Point(130, 62);
            this.textBoxSites.Name = "textBoxSites";
            this.textBoxSites.Size = new System.Drawing.Size(162, 20);
            this.textBoxSites.TabIndex = 22;
            this.textBoxSites.Leave += new System.EventHandler(this.textBoxSites_Leave);
            // 
            // buttonMAJBase
            // 
            this.buttonMAJBase.Location = new System.Drawing.Point(16, 250);
            this.buttonMAJBase.Name = "buttonMAJBase";
            this.buttonMAJBase.Size = new System.Drawing.Size(195, 23);
            this.buttonMAJBase.TabIndex = 21;
            this.buttonMAJBase.Text = "Mettre à jour la base de données";
            this.buttonMAJBase.UseVisualStyleBackColor = true;
            this.buttonMAJBase.Click += new System.EventHandler(this.buttonMAJBase_Click);
            // 
            // checkBox_ProxCrypted_only
            // 
            this.checkBox_ProxCrypted_only.AutoSize = true;
            this.checkBox_ProxCrypted_only.Location = new System.Drawing.Point(16, 227);
            this.checkBox_ProxCrypted_only.Name = "checkBox_ProxCrypted_only";
            this.checkBox_ProxCrypted_only.Size = new System.Drawing.Size(108, 17);
            this.checkBox_ProxCrypted_only.TabIndex = 20;
            this.checkBox_ProxCrypted_only.Text = "ProxCrypted_only";
            this.checkBox_ProxCrypted_only.UseVisualStyleBackColor = true;
            this.checkBox_ProxCrypted_only.Click += new System.EventHandler(this.checkBox_autoriser_site_0_Click);
            // 
            // buttonBadgeControlCheckbadge
            // 
            this.buttonBadgeControlCheckbadge.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBadgeControlCheckbadge.Location = new System.Drawing.Point(194, 65);
            this.buttonBadgeControlCheckbadge.Name = "buttonBadgeControlCheckbadge";
            this.buttonBadgeControlCheckbadge.Size = new System.Drawing.Size(207, 26);
            this.buttonBadgeControlCheckbadge.TabIndex = 21;
            this.buttonBadgeControlCheckbadge.Text = "BadgeControl   Checkbadge";
            this.buttonBadgeControlCheckbadge.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonBadgeControlCheckbadge.UseVisualStyleBackColor = true;
            this.buttonBadgeControlCheckbadge.Click += new System.EventHandler(this.buttonCheckBadge_Click);
            // 
            // buttonCheckbadgeModele
            // 
            this.buttonCheckbadgeModele.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCheckbadgeModele.Location = new System.Drawing.Point(191, 34);
            this.buttonCheckbadgeModele.Name = "buttonCheckbadgeModele";
            this.buttonCheckbadgeModele.Size = new System.Drawing.Size(207, 26);
            this.buttonCheckbadgeModele.TabIndex = 22;
            this.buttonCheckbadgeModele.Text = "Badge  CheckBadge - Modele";
            this.buttonCheckbadgeModele.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCheckbadgeModele.UseVisualStyleBackColor = true;
            this.buttonCheckbadgeModele.Click += new System.EventHandler(this.buttonCheckBadge_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(15, 31);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 13);
            this.label3.TabIndex = 25;
            this.label3.Text = "Modèle de badges";
            // 
            // buttonTest
            // 
            this.buttonTest.Location = new System.Drawing.Point(194, 127);
            this.buttonTest.Name = "buttonTest";
            this.buttonTest.Size = new System.Drawing.Size(75, 23);
            this.buttonTest.TabIndex = 26;
            this.buttonTest.Text = "Test";
            this.buttonTest.UseVisualStyleBackColor = true;
            this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
            // 
            // FormTestBadge
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(778, 493);
            this.Controls.Add(this.buttonTest);
            this.Controls.Add(this.buttonCheckbadgeModele);
            this.Controls.Add(this.buttonBadgeControlCheckbadge);
            this.Controls.Add(this.groupBoxparamBadge);
            this.Controls.Add(this.buttonClearList);
            this.Controls.Add(this.buttonAddtolist);
            this.Controls.Add(this.listBoxbadges);
            this.Controls.Add(this.buttonCheckBadge);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.buttonDecrypter);
            this.Controls.Add(this.textBoxbadge2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBoxBadge1);
            this.Name = "FormTestBadge";
            this.Text = "Test badges QUAMERA";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormTestBadge_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.groupBoxparamBadge.ResumeLayout(false);
            this.groupBoxparamBadge.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxBadge1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBoxbadge2;
        private System.Windows.Forms.ComboBox comboBoxModeleBadge;
        private System.Windows.Forms.Button buttonDecrypter;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.Button buttonCheckBadge;
        private System.Windows.Forms.Button buttonLoadParambadges;
        private System.Windows.Forms.TextBox textBoxParams;
        private System.Windows.Forms.ListBox listBoxbadges;
        private System.Windows.Forms.Button buttonAddtolist;
        private System.Windows.Forms.Button buttonClearList;
        private System.Windows.Forms.CheckBox checkBox_noCheckBadgeValidOnTouchPanel;
        private System.Windows.Forms.CheckBox checkBox_autoriser_site_0;
        private System.Windows.Forms.CheckBox checkBox_codeBarreCrypted_only;
        private System.Windows.Forms.CheckBox checkBox_controler_modulo;
        private System.Windows.Forms.GroupBox groupBoxparamBadge;
        private System.Windows.Forms.CheckBox checkBox_ProxCrypted_only;
        private System.Windows.Forms.Button buttonMAJBase;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxSites;
        private System.Windows.Forms.Button buttonBadgeControlCheckbadge;
        private System.Windows.Forms.Button buttonCheckbadgeModele;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button buttonTest;
    }
}
