/*
 * Holds the parts of a mailto link (to, cc, bcc, subject, body) and a display label as plain
 * mutable strings, with no parsing or checking. ToString joins all six into one tagged string.
 */
using System;
using System.Text;

namespace com.prirevia.mobile.html
{
    /// <summary> This class is used to store information about mailto links. </summary>

    public class HTMailInfo
    {
        virtual public String MailTo
        {
            get
            {
                return mailTo;
            }

            set
            {
                mailTo = value;
            }
        }
        virtual public String CcTo
        {
            get
            {
                return ccTo;
            }

            set
            {
                ccTo = value;
            }
        }
        virtual public String BccTo
        {
            get
            {
                return bccTo;
            }

            set
            {
                bccTo = value;
            }
        }
        virtual public String Subject
        {
            get
            {
                return subject;
            }

            set
            {
                subject = value;
            }
        }
        virtual public String Body
        {
            get
            {
                return body;
            }

            set
            {
                body = value;
            }
        }
        virtual public String Label
        {
            get
            {
                return label;
            }

            set
            {
                label = value;
            }
        }
        private String mailTo;
        private String ccTo;
        private String bccTo;
        private String subject;
        private String body;
        private String label;

        /// <summary>
        /// All six parts start null, and ToString renders each null part as an empty section.
        /// </summary>
        public HTMailInfo()
        {
            mailTo = null;
            ccTo = null;
            bccTo = null;
            subject = null;
            body = null;
            label = null;
        }

        /// <summary>
        /// Values are stored as given, null or empty included; nothing is trimmed or checked.
        /// </summary>
        public HTMailInfo(String mailTo, String ccTo, String bccTo, String subject, String body, String label)
        {
            this.mailTo = mailTo;
            this.ccTo = ccTo;
            this.bccTo = bccTo;
            this.subject = subject;
            this.body = body;
            this.label = label;
        }

        public override String ToString()
        {
            // Parts are written in a fixed order with the label first. A null part leaves only its
            // tag, so an object with only Subject set to "Hi" gives
            // "[label:][to:][cc:][bcc:][subject:]Hi[body:]".
            StringBuilder buf = new StringBuilder();

            buf.Append("[label:]" + label);
            buf.Append("[to:]" + mailTo);
            buf.Append("[cc:]" + ccTo);
            buf.Append("[bcc:]" + bccTo);
            buf.Append("[subject:]" + subject);
            buf.Append("[body:]" + body);

            return buf.ToString();
        }
    }
}
