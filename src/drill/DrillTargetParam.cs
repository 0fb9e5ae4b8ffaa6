namespace com.prirevia.mobile.drill {
    /// <summary>
    /// Container class for the Target and Type respond code of the Drill Thru AH response.
    /// </summary>
    public class DrillTargetParam {
        /// <summary>
        /// To keep the information of the target of a drill thru.
        /// </summary>
        private  System.String name;
        private  System.String type;
        
        public virtual System.String Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        public virtual System.String Type {
            get {
                return this.type;
            }
            set {
                this.type = value;
            }
        }
        
        public DrillTargetParam(System.String name, System.String type) 
        {
            this.name = name;
            this.type = type;
        }
        
        /// <summary>
        /// Both the name and the type start as null and are meant to be set later through the
        /// properties.
        /// </summary>
        public DrillTargetParam() 
        {
            this.name = null;
            this.type = null;
        }
    }//end-class: DrillTargetParam
}
