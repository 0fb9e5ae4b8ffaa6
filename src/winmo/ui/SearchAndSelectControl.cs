/*
 * Form control for a search-and-select prompt. It shows the prompt's label and owns a
 * SearchAndSelectForm, created up front, whose current selection becomes the control's value as an
 * array of strings.
 */
namespace com.prirevia.mobile.winmo.ui {
    class SearchAndSelectControl : LabeliousControl {
        public override System.String Label {
            get {
                return fieldLabel.Text;
            }
            
            set {
                fieldLabel.Text = value;
            }
            
        }
        private  System.Windows.Forms.Label fieldLabel;
        private  SearchAndSelectForm ssForm;
        private  com.prirevia.mobile.prompts.PSearchAndSelect item;
        
        public SearchAndSelectControl(com.prirevia.mobile.prompts.Prompts p, System.Windows.Forms.Form parent, com.prirevia.mobile.prompts.PSearchAndSelect item, com.prirevia.mobile.task.ThreadPool threadPool, com.prirevia.mobile.common.MobileServiceProxy serverManager, com.prirevia.mobile.common.IResourceManager resourceManager) : base(parent) 
        {
            this.item = item;
            fieldLabel = new System.Windows.Forms.Label();
            fieldLabel.Text = LabeliousControl.createLabelText(item);
            add(fieldLabel);
            // The parent form must be a ControlForm; any other Form makes this cast throw
            // InvalidCastException.
            ssForm = new SearchAndSelectForm((ControlForm)parent, p, serverManager, resourceManager, threadPool, item);
        }
        
        public override void  reportProblem(System.String msg) 
        {
            // Overwrites the label text, so the prompt's own label is not shown until Label is set
            // again.
            fieldLabel.Text = msg;
        }
        
        public override System.Object value_Renamed() 
        //value_Renamed is used because using value would conflict with the FormField instance variable "value"
        {
            if (ssForm != null) {
                System.Collections.ArrayList selectedValues = ssForm.Selected;
                System.String[] array = new System.String[selectedValues.Count];
                for (int i = 0; i < selectedValues.Count; i++) {
                    // Each selected entry becomes its ToString() text, and an empty selection
                    // gives an empty string array.
                    array[i] = selectedValues[i].ToString();
                }
                return array;
            }
            // Without a form the value is an empty object array, not a string array.
            return new System.Object[0];
        }
        
        public override void Focus() 
        {
        }
    }
}
