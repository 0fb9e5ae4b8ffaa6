/*
 * Shows server-URL and credential prompts as modal forms on the thread that created the prompter.
 * Calls from other threads are marshalled there through a hidden Control and block until the form
 * closes. Cancelling the logon form throws CancellationException; the credential form's result
 * code is returned as is.
 */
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
        /// <summary>
        /// Made on the UI thread; prompts asked from other threads are shown on its thread.
        /// </summary>
        private Control uiThread = new Control();

        private delegate string PromptServerUrl(string serverUrl, Exception lastException);
        private delegate int PromptCredentials(string pageTitle, HTFormElement[] formElements, int displayOptions);

        public CredentialPrompter(Options options, IResourceManager resourceManager)
        {
            this.resourceManager = resourceManager;
            this.options = options;
            // Reading Handle forces the control's window to be created now, on the constructing
            // thread, which InvokeRequired and Invoke rely on later.
            IntPtr handle = uiThread.Handle;
        }

        public string promptServerUrl(string serverUrl, Exception lastException)
        {
            // From another thread, the same method is re-entered on the control's thread through
            // the delegate, and its result is returned to the caller.
            if (uiThread.InvokeRequired)
                return (string)uiThread.Invoke(new PromptServerUrl(promptServerUrl), serverUrl, lastException);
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

        public int promptCredentials(string pageTitle, HTFormElement[] formElements, int displayOptions)
        {
            if (uiThread.InvokeRequired)
                return (int)uiThread.Invoke(new PromptCredentials(promptCredentials), pageTitle, formElements, displayOptions);
            // Unlike the logon form, cancelling this form does not throw; the caller interprets
            // form.Result.
            FlowedForm form = new FlowedForm(resourceManager, pageTitle, formElements, displayOptions);
            form.ShowDialog();
            return form.Result;
        }
    }
}
