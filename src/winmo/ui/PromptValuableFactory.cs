/*
 * Builds an input control for each prompt and lists the controls it creates in a PromptList placed
 * on the host form. create picks a control type from the prompt's range, multi-select and type
 * settings and gives each control its own ControlForm tied to the list. insertButton then wraps
 * the control in a PromptItem, appends it to items and rebinds the list to a fresh array of all
 * items. When no control is built, create returns null and nothing is added.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using com.prirevia.mobile;
using com.prirevia.mobile.common;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.task;

namespace com.prirevia.mobile.winmo.ui
{
    public sealed class PromptValuableFactory : Prompts.IValuableFactory
    {
        /// <summary>
        /// Resource ids, formatted with the prompt name, for the message shown for multi-select
        /// range prompts.
        /// </summary>
        private const int PROMPT_NO_MULTI_RANGE = 1419;
        private const int PROMPT_NO_MULTI_RANGE_OPTIONAL = 1418;

        private System.Windows.Forms.Form form;
        private ThreadPool tp;
        private IResourceManager rm;
        private Prompts prompts;
        private MobileServiceProxy mobileService;

        /// <summary>
        /// Sized to the form once, at construction.
        /// </summary>
        private PromptList promptList;

        public PromptValuableFactory(IResourceManager rm, ThreadPool tp, Form form,
            Prompts prompts, MobileServiceProxy mobileService)
        {
            this.form = form;
            this.tp = tp;
            this.rm = rm;
            this.prompts = prompts;
            this.mobileService = mobileService;

            // Synchronized list of PromptItem rows, kept in creation order.
            items = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));

            promptList = new PromptList(this);
            promptList.Width = form.Width;
            promptList.Height = form.Height;

            form.Controls.Add(promptList);
        }

        private System.Collections.ArrayList items;
        public System.Collections.ArrayList Items
        {
            get { return items; }
        }

        /// <summary>
        /// Copies the rows into a new array each call, so a binding that runs later on the UI
        /// thread shows the rows as they were when the call was made.
        /// </summary>
        private PromptItem[] toPromptItems(System.Collections.ArrayList items)
        {
            PromptItem[] promptItems = new PromptItem[items.Count];
            int i = 0;
            System.Collections.IEnumerator e = items.GetEnumerator();
            while (e.MoveNext())
            {
                PromptItem promptItem = (PromptItem)e.Current;

                promptItems[i++] = promptItem;
            }

            return promptItems;
        }

        private void insertButton(com.prirevia.mobile.prompts.Prompt prompt, Form form, Prompts.IValuable control)
        {
            try
            {
                PromptItem item = new PromptItem(this, control, prompt, form, rm);
                items.Add(item);

                // The snapshot is taken before marshalling, so each queued binding sets an array
                // that already includes this row.
                PromptItem[] promptItems = toPromptItems(items);

                // Data binding must happen on the thread that owns the control; on that thread, or
                // before the list has a window, it is bound here, so the rows keep their order.
                if (promptList.InvokeRequired)
                    promptList.BeginInvoke(new System.Threading.ThreadStart(
                        delegate
                        {
                            promptList.DataSource = promptItems;
                        }));
                else
                    promptList.DataSource = promptItems;
            }
            catch (Exception e)
            {
                // The exception is written out and not rethrown, so create still returns the
                // control even if it never joined the list.
                SupportClass.WriteStackTrace(e, Console.Error);
            }
        }

        public Prompts.IValuable create(com.prirevia.mobile.prompts.Prompt item)
        {
            // Every prompt gets its own ControlForm with an empty title.
            Form form = new ControlForm(rm, "", promptList);

            Prompts.IValuable control = null;

            // A range prompt with multi-select has no real control; the message differs depending
            // on whether the prompt is required.
            if (item.isRange() && item.MultiSelect)
            {
                if (item.Required)
                    control = new UnsupportedPromptControl(form, item, rm.formatString("" + PROMPT_NO_MULTI_RANGE, item.Name));
                else
                    control = new UnsupportedPromptControl(form, item, rm.formatString("" + PROMPT_NO_MULTI_RANGE_OPTIONAL, item.Name));
            }
            else if (item.isRange() && !item.MultiSelect)
            {
                control = new RangeControl(rm, tp, form, item);
            }
            else if (!item.isRange() && item.MultiSelect && item.type() != Prompt.SEARCHANDSELECT
                                                    && item.type() != Prompt.TREE
                                                    && item.type() != Prompt.LIST)
            {
                // Search-and-select, tree and list prompts handle multi-select in their own
                // controls, so they fall through to the switch below.
                control = new MultiSelectControl(rm, tp, form, item);
            }
            else
            {
                // A type with no matching case leaves control null.
                switch (item.type())
                {
                    case Prompt.DATETIME:
                        PDateTimeBox dt = (PDateTimeBox)item;
                        // Only the value type "INTERVAL" gets an IntervalControl; both branches
                        // seed the control with the current time, passed by reference.
                        if (dt.ValueType == "INTERVAL")
                        {
                            DateTime v_interval = DateTime.Now;
                            control = new IntervalControl(form, (PDateTimeBox)item, rm, ref v_interval);
                        }
                        else
                        {
                            DateTime v_date = DateTime.Now;

                            control = new DateTimeControl(form, (PDateTimeBox)item, ref v_date, true);
                        }
                        break;

                    case Prompt.LIST:
                        PListBox p = (PListBox)item;
                        // A list prompt with no options gets no control and is not added.
                        if (p.Options.Count > 0)
                        {
                            control = new ListControl(rm, tp, form, ((PListBox)item));
                        }
                        break;

                    case Prompt.TEXT:
                        control = new TextControl(form, (PTextBox)item, null);
                        break;

                    case Prompt.DATASOURCE:
                        control = new DataSourceControl(form, (PDataSource)item, rm);
                        break;

                    case Prompt.TREE:
                        control = new TreeControl(prompts, form, (PTree)item, tp, mobileService, rm);
                        break;

                    case Prompt.SEARCHANDSELECT:
                        control = new SearchAndSelectControl(prompts, form, (PSearchAndSelect)item, tp, mobileService, rm);
                        break;
                }
            }

            if (control != null)
                insertButton(item, form, control);

            return control;
        }
    }
}
