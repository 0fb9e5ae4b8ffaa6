/*
 * Field for a tree prompt that shows a label and delegates node selection to a TreeForm, which is
 * created as soon as the control is constructed. Its value is the use-value of each selected node,
 * or the prompt's default values when the form reports no selection.
 */
using com.prirevia.mobile.prompts;
using System.Windows.Forms;
using com.prirevia.mobile.task;
using com.prirevia.mobile.common;

using OpenNETCF.Windows.Forms;
using com.prirevia.mobile.model.ui;

namespace com.prirevia.mobile.winmo.ui
{
    public class TreeControl : LabeliousControl
    {
        private System.Windows.Forms.Label fieldLabel;
        private TreeForm treeForm;
        private PTree item;

        public override string Label
        {
            get { return fieldLabel.Text; }
            set { fieldLabel.Text = value; }
        }

        public TreeControl(Prompts p, Form parent, PTree item, ThreadPool threadPool, MobileServiceProxy serverManager, IResourceManager resourceManager):base(parent) {
            this.item = item;
            fieldLabel = new System.Windows.Forms.Label();
            // The label text comes from the shared helper and not from item.Label directly.
            fieldLabel.Text = LabeliousControl.createLabelText(item);
            add(fieldLabel);

            // The parent form is cast to ControlForm, so this control must only be
            // placed on a ControlForm or construction throws.
            treeForm = new TreeForm((ControlForm)parent, p, serverManager, resourceManager, threadPool, item);
        }

        /// <summary>
        /// The problem message replaces the field label in place.
        /// </summary>
        public override void reportProblem(string msg) {
            fieldLabel.Text = msg;
        }   

        public override object value_Renamed()
        {
            TreePromptNode[] t = treeForm.SelectedNode;
            if (t != null)
            {
                // The result matches the selection's length, and null nodes become null entries.
                string[] u = new string[t.Length];
                for (int i = 0; i < t.Length; i++)
                {
                    u[i] = t[i] != null ? t[i].UseValue : null;
                }
                return u;
            }
            // When the form reports no selection, the prompt's default values are returned.
            return item.DefaultsValues;
        }

        /// <summary>
        /// Focus does nothing for this control.
        /// </summary>
        public override void Focus(){ }
    }
}
