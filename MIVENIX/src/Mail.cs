/*
 * Sends e-mail through SMTP with settings loaded from the PARAM_MAIL table. Mail holds one message
 * together with its server settings. SendMailMIVENIX keeps a template Mail filled by LoadConfig,
 * and each send copies that template through newmail with the recipient and texts filled in.
 * LoadConfig must run before send, or the copy carries empty settings. A message is sent either on
 * the calling thread or on a new thread of its own, and failures are only logged.
 */
using System;
using QUAMERA;
using System.Net.Mail;
using System.Net;
using System.Threading;
using System.Data;


namespace MIVENIX
{
    public class Mail
    {
	    public string host;
        public int port;
        public string user;
        public string pass;
        public string to;
        public string from;
        public string subject;
        public string body;
        public bool authentification;
        public SSlType ssl;
        /// <summary>
        /// SSL and TLS both turn on EnableSsl in Send.
        /// </summary>
        public enum SSlType
        {
            noSSL = 0,
            SSL = 1,
            TLS = 2
        }
        /// <summary>
        /// Copies the server settings into a new Mail; an empty subject or body falls back to this
        /// instance's value, while null is kept as null.
        /// </summary>
        public  Mail newmail(string vto, string vObjet, string vbody)
        {
            Mail m  = new Mail();
            m.to =  vto;
            if (vObjet != string.Empty)
                m.subject = vObjet;
            else
                m.subject = subject;
            if (vbody != string.Empty)
                m.body = vbody;
            else
                m.body = body;
            m.port = port;
            m.host = host;
            m.from = from;
            m.user = user;
            m.pass = pass;
            m.authentification = authentification;
            m.ssl = ssl;
            return m;
        }
    }

    public class SendMailMIVENIX
    {
        Mail mailConfig = new Mail();
        public void LoadConfig(DataConnectionMIVENIX dataconnection)
        {
            System.Data.DataTable dt = dataconnection.Select("select * from PARAM_MAIL");
            // Only the first row of PARAM_MAIL is used; an empty table throws.
            if (dt.Rows.Count == 0)
                throw new Exception("pas de configuration mail");
                
            System.Data.DataRow r = dt.Rows[0];
            mailConfig.from = QUAMERADataRow.getString(r, "from");
            mailConfig.host = QUAMERADataRow.getString(r, "host");
            mailConfig.port = QUAMERADataRow.getInt(r, "port");
            mailConfig.user = QUAMERADataRow.getString(r, "user");
            mailConfig.pass = QUAMERADataRow.getString(r, "pass");
            mailConfig.ssl =  (Mail.SSlType) QUAMERADataRow.getInt(r, "SSLTYPE");
            // AUTHENTICATIONTYPE 1 turns authentication on; any other value leaves it off.
            mailConfig.authentification = QUAMERADataRow.getInt(r, "AUTHENTICATIONTYPE") ==1;

        }

        public void send(string vto, string vObjet, string vbody, bool asynch)
        {
            Mail mail = mailConfig.newmail(vto, vObjet, vbody);
            if (asynch)
                sendAsynck(mail);
            else
                Send(mail);
        }
        public static void Send(Mail mail)
        {
            System.Net.Mail.MailMessage myMessage = new System.Net.Mail.MailMessage(mail.from, mail.to, mail.subject, mail.body);
            SmtpClient smtp = new SmtpClient(mail.host, mail.port);
            // Explicit credentials are used only when authentication is on and the user is
            // non-empty; otherwise the process's default network credentials are sent.
            if (mail.authentification && mail.user != string.Empty)
                smtp.Credentials = new NetworkCredential(mail.user, mail.pass);
            else
                smtp.Credentials = CredentialCache.DefaultNetworkCredentials;

            if (mail.ssl == Mail.SSlType.SSL || mail.ssl == Mail.SSlType.TLS)
                smtp.EnableSsl = true;
               
            // Send errors are written to Console and swallowed, so the caller cannot tell that a
            // send failed; the message and the client are disposed either way.
            try
            {
                smtp.Send(myMessage);
                QUAMERAConsole.WriteLine("Mail envoyé à " + mail.to);
            }
            catch (Exception e)
            {
                Console.WriteLine("Erreur send mail à {0} : {1}", mail.to, e.ToString());
            }
            finally
            {
                myMessage.Dispose();
                smtp.Dispose();
            }
           
        }
        public static void sendAsynck(Mail mail)
        {
            // Each call starts a thread of its own and returns at once.
            Thread threadSendMail = new Thread(sendMail);
            threadSendMail.Start(mail);
        }

        private static void sendMail(object newmail)
        {
            Send((Mail) newmail);
        }
        
    }
}
