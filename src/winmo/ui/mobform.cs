using System;
using System.Windows.Forms;
using System.Collections.Generic;
using com.prirevia.mobile.vm;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>Extend the form class to remember its title text.
    /// When a new form is opened, hide its previous title, where there's no signal level etc
    /// When the new form is closed, replace th old title
    /// </summary>
    abstract public class MobForm : Form
    {
        static private Type CLASS = typeof(MobForm);

        /// <summary>Stack of recently opened forms</summary>
        static private Stack<MobForm> stack = new Stack<MobForm>();

        /// <summary>title of most recently opened previous form</summary>
        private string text;


        /// <summary>
        /// Reads the title of the window behind the handle, for when the managed Text property
        /// comes back empty.
        /// </summary>
        private static string GetWindowText(IntPtr handle)
        {
            Control window = Control.FromHandle(handle);
            return window == null ? "" : window.Text;
        }

        /// <summary>
        /// Pushes this form onto the shared stack and blanks the title of the form it covers,
        /// saving that title so OnClosed can put it back.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // The first form has nothing beneath it whose title needs hiding.
            if (stack.Count == 0)
            {
                stack.Push(this);
                VM.log(CLASS, VM.TRACE_DEBUG, "loading '" + Text + "'; first on stack");

            }
            else
            {
                MobForm top = stack.Peek();
                // A second load of the top form must not push it again, or closing it once would
                // leave a copy on the stack.
                if (top == this)
                    VM.log(CLASS, VM.TRACE_SEVERE, "already on the stack?");
                else
                {
                    // The covered form may belong to another thread, so its Text is read and
                    // written through Invoke when required.
                    if (top.InvokeRequired)
                        top.Invoke(new ThreadStart(delegate { top.text = top.Text; }));
                    else
                        top.text = top.Text;

                    // Fall back to the native title when Text gives nothing, so the saved title is
                    // not lost.
                    if (top.text == null || top.text.Length == 0)
                    {
                        top.text = GetWindowText(top.Handle);
                        VM.log(CLASS, VM.TRACE_DEBUG, "couldn't get window text via .Text; got '" + top.text + "' via GetWindowText");
                    }

                    // The saved title is kept in the text field before Text is cleared; reversing
                    // these steps would save an empty title.
                    if (top.InvokeRequired)
                        top.Invoke(new ThreadStart(delegate { top.Text = null; }));
                    else
                        top.Text = null;
                    VM.log(CLASS, VM.TRACE_DEBUG, "hid '" + top.text + "'");


                    // Push only after the previous top has been dealt with, since Peek must still
                    // return that form above.
                    stack.Push(this);
                }
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// True only while this form is the most recently loaded one still open.
        /// </summary>
        protected bool IsTopMost
        {
            get
            {
                if (stack.Count == 0)
                    return false;
		MobForm peek = stack.Peek ();
                return peek == this;
            }
        }

        /// <summary>
        /// Only the form on top of the stack is popped, and the form beneath it then gets its saved
        /// title back.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (stack.Count == 0)
                VM.log(CLASS, VM.TRACE_SEVERE, "stack is empty on close?");
            else
            {
                MobForm top = stack.Peek();
                if (top == this)
                {
                    stack.Pop();
		    if (stack.Count == 0)
		    {
                        VM.log(CLASS, VM.TRACE_SEVERE, "closed last window");
                    }
		    else
		    {
			// The new top is the form whose title was hidden when this one loaded.
			top = stack.Peek();
			if (top.InvokeRequired)
                            top.Invoke(new ThreadStart(delegate { top.Text = top.text; }));
			else
                            top.Text = top.text;
			VM.log(CLASS, VM.TRACE_SEVERE, "closed window; restored '" + top.text + "'");
		    }
                }
                else
                {
                    // A form closed beneath the top is taken out so the stack never holds a closed form.
                    List<MobForm> rest = new List<MobForm>(stack);
                    rest.Remove(this);
                    rest.Reverse();
                    stack = new Stack<MobForm>(rest);
                }
            }

            base.OnClosed(e);
        }

    }

}
