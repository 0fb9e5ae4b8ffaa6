using System;

using com.prirevia.mobile.html;
using com.prirevia.mobile.common;
using com.prirevia.mobile.winmo.core;
using System.Windows.Forms;

namespace com.prirevia.mobile.winmo.ui
{
    internal class CredentialPrompter : ICredentialPrompter
    {
        private static Type CLASS = typeof(CredentialPrompter);
        private IResourceManager resourceManager;
        private Options options;
        public CredentialPrompter(Options options, IResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            this.options = options;
        }

        public string promptServerUrl(string serverUrl, Exception lastException)
        {
            string retVal = null;
            LogonForm frm = new LogonForm(options, resourceManager, serverUrl, lastException);
            do
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    throw new com.prirevia.mobile.task.CancellationException();
                }
                retVal = frm.getServerURL();
            } while (retVal == null || retVal.Length == 0 || retVal.Equals("http://"));
            return retVal;
        }

        /// <summary>
        /// Shows the form modally and returns whatever result code the form set. Unlike the server
        /// prompt, this one does not throw on cancel.
        /// </summary>
        public int promptCredentials(string pageTitle, HTFormElement[] formElements, int displayOptions)
        {
            FlowedForm form = new FlowedForm(resourceManager, pageTitle, formElements, displayOptions);
            form.ShowDialog();
            return form.Result;
        }
    }
}
