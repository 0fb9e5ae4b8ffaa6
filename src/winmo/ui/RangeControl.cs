/*
 * Builds a single labelled input for a range prompt out of two child controls, one for the start
 * and one for the end. The prompt type picks the child kind: date-time, interval, list or text.
 * Both children are seeded from the prompt's default range where one exists. Reading the value
 * returns a two-element array, taken from the children once the control has been viewed and from
 * the prompt's default range before that.
 */
using System;
using System.Windows.Forms;
using com.prirevia.mobile.prompts;
using com.prirevia.mobile.common;
using com.prirevia.mobile.task;

using OpenNETCF.Windows.Forms;
using com.prirevia.mobile.model.ui;

namespace com.prirevia.mobile.winmo.ui
{
    public class RangeControl : LabeliousControl
    {
        private IResourceManager rm;
        private ThreadPool tp;
        private LabeliousControl start;
        private LabeliousControl end;
        private System.Windows.Forms.Label label;
        private Prompt item;

        public override string Label
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public RangeControl(IResourceManager rm, ThreadPool tp, Form form, Prompt item)
            : base(form)
        {
            // Rejects prompts that are not ranges before any field is set.
            if (!item.isRange())
            {
                throw new SystemException("Item is not a range!");
            }
            this.rm = rm;
            this.tp = tp;
            this.item = item;

            label = new System.Windows.Forms.Label();
            label.Text = item.Label;
            add(label);

            switch (item.type())
            {
                case Prompt.DATETIME: // date time box
                    PDateTimeBox dt = (PDateTimeBox)item;
                    Prompt.Range r = dt.DefaultRange;

                    // Both ends start at the current time and are replaced only by bounds present
                    // in the default range.
                    DateTime st = DateTime.Now;
                    DateTime en = DateTime.Now;

                    if (r != null)
                    {
                        if (r.StartUseValue != null) st = dt.parse(r.StartUseValue);
                        if (r.EndUseValue != null) en = dt.parse(r.EndUseValue);
                    }

                    // Exact, case-sensitive match, and any other value type falls through to
                    // DateTimeControl.
                    if (dt.ValueType == "INTERVAL")
                    {
                        start = new IntervalControl(form, (PDateTimeBox)item, rm, ref st);
                        end = new IntervalControl(form, (PDateTimeBox)item, rm, ref en);
                    }
                    else
                    {
                        // The last argument is true only when the prompt has no default range at
                        // all.
                        start = new DateTimeControl(form, dt, ref st, r == null);
                       
                        end = new DateTimeControl(form, dt, ref en, r == null);
                    }

                    break;
                case Prompt.LIST: // list box
                    // Two independent list controls are built over the same prompt, one per end.
                    start = new ListControl(rm, tp, form, (PListBox)item);
                    end = new ListControl(rm, tp, form, (PListBox)item);
                    break;
                case Prompt.TEXT: // text box
                    Prompt.Range pr = item.DefaultRange;

                    // Text bounds that are missing stay null rather than empty.
                    string s = null;
                    string e = null;

                    if (pr != null)
                    {
                        if (pr.StartUseValue != null) s = pr.StartUseValue;
                        if (pr.EndUseValue != null) e = pr.EndUseValue;
                    }

                    start = new TextControl(form, (PTextBox)item, s);
                    end = new TextControl(form, (PTextBox)item, e);

                    break;
            }

            // For a prompt type the switch does not match, both children stay null and this step
            // is skipped.
            if (start != null && end != null)
            {
                // Example: a child labelled "Date" becomes "Date " plus the loaded start text plus
                // a trailing space.
                start.Label = start.Label + " " + rm.loadString("PROMPTS_START") + " ";
                end.Label = end.Label + " " + rm.loadString("PROMPTS_END") + " ";
            }
        }//end RangeControl

        /// <summary>
        /// Only the heading label shows the message, and the two child labels are left as they are.
        /// </summary>
        public override void reportProblem(string message)
        {
            label.Text = message;
        }//reportProblem

        /// <summary>
        /// Marks this control and both children as viewed, which switches value_Renamed from
        /// returning default-range values to returning the children's live values.
        /// </summary>
        public override void setViewed()
        {
            base.setViewed();
            start.setViewed();
            end.setViewed();
        }

        /// <summary>
        /// Picks a branch from the runtime type of the start control and returns null when no
        /// branch matches.
        /// </summary>
        public override object value_Renamed()
        {
            if (start is ListControl) // its a list box
            {
                if (isViewed())
                {
                    // Each list child yields a string array, and only its first entry is kept, so
                    // a null array gives null for that end.
                    String[] s = (String[])start.value_Renamed();
                    String s2 = s == null ? null : s[0];

                    String[] e = (String[])end.value_Renamed();
                    String e2 = e == null ? null : e[0];

                    return new String[] { s2, e2 };
                }
                else
                {
                    // When not yet viewed, returns the prompt's default bounds directly, with each
                    // missing bound left as null.
                    Prompt.Range pr = ((PListBox)item).DefaultRange;

                    string sv = null;
                    string e = null;

                    if (pr != null)
                    {
                        if (pr.StartUseValue != null) sv = pr.StartUseValue;
                        if (pr.EndUseValue != null) e = pr.EndUseValue;
                    }

                    return new String[] { sv, e };
                }

            }
            else if (start is TextControl) // its a text box
            {
                if (isViewed())
                {
                    return new String[] {
                        (String)start.value_Renamed(),
                        (String)end.value_Renamed()
                    };
                }
                else
                {
                    // Same fallback as the list branch, reading the text prompt's default range.
                    Prompt.Range pr = ((PTextBox)item).DefaultRange;

                    string s = null;
                    string e = null;

                    if (pr != null)
                    {
                        if (pr.StartUseValue != null) s = pr.StartUseValue;
                        if (pr.EndUseValue != null) e = pr.EndUseValue;
                    }

                    return new String[] { s, e };
                }

            }
            else if (start is DateTimeControl) // its a date time
            {
                // DateTimeControl yields a single DateTime for each end.
                if (isViewed())
                {
                    DateTime[] dates = new DateTime[] {
                    (DateTime)start.value_Renamed(),
                    (DateTime)end.value_Renamed()
                     };
                    return dates;
                }

                // When not yet viewed, both default bounds must be present. If either is missing,
                // null is returned instead of a partial pair.
                Prompt.Range pr = ((PDateTimeBox)item).DefaultRange;
                DateTime? s = null;
                DateTime? e = null;

                if (pr != null)//handles NoDefault prompts
                {
                    if (pr.StartUseValue != null) s = ((PDateTimeBox)item).parse(pr.StartUseValue);
                    if (pr.EndUseValue != null) e = ((PDateTimeBox)item).parse(pr.EndUseValue);
                }

                if (s != null && e != null)
                    return new DateTime[] { s.Value, e.Value };

                return null;
            }
            else if (start is IntervalControl)
            {
                // Each interval child yields a DateTime array, and only element 0 of each is used.
                if (isViewed())
                {
                    DateTime[] dates = new DateTime[] {
                    ((DateTime[])start.value_Renamed())[0],
                    ((DateTime[])end.value_Renamed())[0]
                     };

                    return dates;
                }

                Prompt.Range pr = ((PDateTimeBox)item).DefaultRange;
                DateTime? s = null;
                DateTime? e = null;

                if (pr != null)//handles NoDefault prompts
                {
                    if (pr.StartUseValue != null) s = ((PDateTimeBox)item).parse(pr.StartUseValue);
                    if (pr.EndUseValue != null) e = ((PDateTimeBox)item).parse(pr.EndUseValue);
                }

                // As in the date-time branch, a pair is returned only when both bounds parsed.
                if (s != null && e != null)
                    return new DateTime[] { s.Value, e.Value };

                return null;
            }
            return null;
        }

        /// <summary>
        /// Focus always goes to the start control.
        /// </summary>
        public override void Focus()
        {
            start.Focus();
        }
    }//class RangeControl
}
