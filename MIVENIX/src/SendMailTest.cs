/*
 * Interactive mail test: lets the user edit the recipient, the subject (stamped with the current
 * time) and the body, then sends them with the PARAM_MAIL settings, either synchronously or on a
 * thread.
 */
using System;
using QUAMERA;

namespace MIVENIX
{
    public class SendMailTest
    {
        public static void SendMailMIVENIX(DataConnectionMIVENIX db, bool asynch)
        {
            string toto = "destinataire@mail.example";
            string objet = "Essai envoi mail : " + System.DateTime.Now.ToString();
            string body = "message de essai envoi mail";
            GetValueForm.getString(ref toto, "Anvoyer à");
            GetValueForm.getString(ref objet,"Objet" );
            GetValueForm.getString(ref body, "Message");
            SendMailMIVENIX m = new SendMailMIVENIX();
            m.LoadConfig(db);
            m.send(toto, objet, body, asynch);
        }
    }
}
