using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MIVENIX;
using TestBadge;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// La base de test (PelmenoCSv2.ini des tests) par la connexion de la bibliothèque, et la
    /// fenêtre de TestBadge montrée sur un fil STA.
    /// </summary>
    public static class Base
    {
        public static DataConnectionMIVENIX connexion = new DataConnectionMIVENIX();

        public static void Exec(params string[] sqls)
        {
            foreach (string sql in sqls) connexion.Exec(sql);
        }

        /// <summary>
        /// Paramètres des badges remis à zéro, sites 1 et 2, table BADGE vide.
        /// </summary>
        public static void ParametresParDefaut()
        {
            Exec("update PARAM_BADGES set MODELE_BADGE = 5, PROX_BADGE_5_CHIFFRES = 0, AUTORISER_SITE_0 = 0, CODEBARRECRYPTED_ONLY = 0, PROXCRYPTED_ONLY = 0, CONTROLER_MODULO = 0, NOCHECKBADGEVALIDONTOUCHPANEL = 0",
                "delete from SITES", "insert into SITES (ID) values (1)", "insert into SITES (ID) values (2)",
                "delete from BADGE", "delete from MODELEBADGE_FOR_BADGES", "delete from BADGE_OUBLI_PASSAGE");
            Badge.badgeParams = null;
        }

        /// <summary>
        /// Textes des boîtes de message que la fenêtre a ouvertes, fermées aussitôt.
        /// </summary>
        static List<string> messages = new List<string>();

        /// <summary>
        /// Montre une fenêtre neuve, y fait l'action puis la ferme ; une boîte de message que
        /// l'action n'attendait pas fait échouer le test.
        /// </summary>
        public static void AvecFenetre(Action<FormTestBadge> action)
        {
            Exception erreur = null;
            messages.Clear();
            Thread fil = new Thread(() =>
            {
                try
                {
                    System.Windows.Forms.Timer minuterie = new System.Windows.Forms.Timer { Interval = 50 };
                    FormTestBadge fenetre = new FormTestBadge();
                    minuterie.Tick += (s, e) =>
                    {
                        foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
                            if (f != fenetre)
                            {
                                messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                                f.Close();
                            }
                    };
                    minuterie.Start();
                    fenetre.Show();
                    Application.DoEvents();
                    try { action(fenetre); }
                    finally { fenetre.Close(); fenetre.Dispose(); minuterie.Stop(); }
                    if (messages.Count > 0) throw new Exception("Message inattendu : " + string.Join(" / ", messages));
                }
                catch (Exception ex) { erreur = ex; }
            });
            fil.SetApartmentState(ApartmentState.STA);
            fil.Start();
            fil.Join();
            if (erreur != null) throw new Exception(erreur.Message, erreur);
        }

        public static T Controle<T>(Form fenetre, string nom) where T : Control
        {
            return (T)fenetre.Controls.Find(nom, true)[0];
        }

        public static void Cliquer(Form fenetre, string nom)
        {
            Controle<Button>(fenetre, nom).PerformClick();
        }

        public static string Texte(Form fenetre, string nom)
        {
            return Controle<Control>(fenetre, nom).Text;
        }

        public static void Saisir(Form fenetre, string nom, string texte)
        {
            Controle<Control>(fenetre, nom).Text = texte;
        }

        /// <summary>
        /// Clique et renvoie le texte de la boîte de message ouverte pendant le clic, null sans boîte.
        /// </summary>
        public static string CliquerEtFermerMessage(Form fenetre, string nom)
        {
            messages.Clear();
            Cliquer(fenetre, nom);
            string message = messages.Count > 0 ? messages[0] : null;
            messages.Clear();
            return message;
        }

        /// <summary>
        /// Ce que fait le contrôle quand on clique dessus ou appuie sur une touche.
        /// </summary>
        public static void Evenement(Control controle, string methode, EventArgs e)
        {
            typeof(Control).GetMethod(methode, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(controle, new object[] { e });
        }
    }
}
