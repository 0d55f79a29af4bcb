/*
 * Checks that SendMailMIVENIX, configured from a PARAM_MAIL row, delivers a message to a small
 * SMTP server that the test runs itself on the loopback address. Serveur opens the listener on a
 * free port and writes that port into PARAM_MAIL, so LoadConfig must be called after it.
 * RecevoirUnMail accepts one connection and returns the DATA lines it received. A send with false
 * runs while another thread plays the server. A send with true lets the test thread receive
 * afterwards. The listener is stopped in finally, whatever the outcome.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MIVENIX;
using Xunit;
using static Tests.Base;

namespace Tests
{
    /// <summary>
    /// SendMailMIVENIX lit PARAM_MAIL et envoie au serveur SMTP que joue le test sur la boucle locale.
    /// </summary>
    public class MailTests
    {
        /// <summary>
        /// Reçoit un message SMTP et renvoie ses lignes DATA, null si rien n'arrive à temps.
        /// </summary>
        static List<string> RecevoirUnMail(TcpListener serveur)
        {
            // Every wait here is bounded at 10 s, so a send that never arrives fails the test
            // instead of blocking it.
            serveur.Server.ReceiveTimeout = 10000;
            IAsyncResult attente = serveur.BeginAcceptTcpClient(null, null);
            // A null return means no client connected within the wait.
            if (!attente.AsyncWaitHandle.WaitOne(10000)) return null;
            using (TcpClient client = serveur.EndAcceptTcpClient(attente))
            {
                // A stalled sender makes ReadLine throw after 10 s rather than block the thread.
                client.ReceiveTimeout = 10000;
                StreamReader lecture = new StreamReader(client.GetStream());
                // SMTP replies must end in CRLF. AutoFlush sends each reply at once; a reply left
                // in the buffer would leave both sides waiting on each other.
                StreamWriter ecriture = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                List<string> donnees = new List<string>();
                // The client waits for this greeting before it sends its first command.
                ecriture.WriteLine("220 test");
                string ligne;
                while ((ligne = lecture.ReadLine()) != null)
                {
                    // Commands are upper-cased so they match in any letter case.
                    string commande = ligne.ToUpperInvariant();
                    if (commande.StartsWith("DATA"))
                    {
                        ecriture.WriteLine("354 suite");
                        while ((ligne = lecture.ReadLine()) != ".") donnees.Add(ligne);
                        ecriture.WriteLine("250 ok");
                    }
                    else if (commande.StartsWith("QUIT")) { ecriture.WriteLine("221 fin"); break; }
                    else if (commande.StartsWith("STARTTLS")) { donnees.Add(commande); break; }
                    else ecriture.WriteLine("250 ok");
                }
                return donnees;
            }
        }

        static TcpListener Serveur()
        {
            // Port 0 lets the system choose a free port, which is then read back from
            // LocalEndpoint.
            TcpListener serveur = new TcpListener(IPAddress.Loopback, 0);
            serveur.Start();
            // Every PARAM_MAIL row is replaced by this one. FROM and USER are quoted because they
            // are SQL reserved words.
            Exec("delete from PARAM_MAIL",
                "insert into PARAM_MAIL (\"FROM\", HOST, PORT, \"USER\", PASS, SSLTYPE, AUTHENTICATIONTYPE) values ('cantine@localhost', 'localhost', " + ((IPEndPoint)serveur.LocalEndpoint).Port + ", '', '', 0, 0)");
            return serveur;
        }

        [Fact]
        public void Envoi_du_mail_en_attendant_et_en_arriere_plan()
        {
            TcpListener serveur = Serveur();
            try
            {
                SendMailMIVENIX mail = new SendMailMIVENIX();
                mail.LoadConfig(connexion);
                List<string> recu = null;
                // The receiver thread starts before send so that the server is already listening
                // while the send with false runs on the test thread.
                Thread reception = new Thread(() => recu = RecevoirUnMail(serveur));
                reception.Start();
                mail.send("gestion@localhost", "Compteur", "Passages : 12", false);
                // Join makes sure the lambda has set recu before the asserts read it.
                reception.Join();
                Assert.Contains("Subject: Compteur", recu);
                Assert.Contains("Passages : 12", recu);

                // With true, send does not hold the test thread, so the test can accept the queued
                // connection itself.
                mail.send("gestion@localhost", "Fond de tâche", "Passages : 13", true);
                recu = RecevoirUnMail(serveur);
                Assert.Contains("Passages : 13", recu);
                // StartsWith allows for more text after the address in the To header.
                Assert.Contains(recu, l => l.StartsWith("To: gestion@localhost"));

                // The value 2 is what makes the client send STARTTLS. LoadConfig is called again
                // because the settings are read from the table only when it runs.
                Exec("update PARAM_MAIL set SSLTYPE = 2");
                mail.LoadConfig(connexion);
                reception = new Thread(() => recu = RecevoirUnMail(serveur));
                reception.Start();
                mail.send("gestion@localhost", "Chiffré", "Passages : 14", false);
                reception.Join();
                Assert.Contains("STARTTLS", recu);
            }
            finally { serveur.Stop(); }
        }

        [Fact]
        public void Sans_PARAM_MAIL_la_configuration_echoue()
        {
            Exec("delete from PARAM_MAIL");
            // Assert.Throws requires the exact type Exception, not a subclass.
            Exception erreur = Assert.Throws<Exception>(() => new SendMailMIVENIX().LoadConfig(connexion));
            Assert.Equal("pas de configuration mail", erreur.Message);
        }
    }
}
