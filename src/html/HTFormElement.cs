using System;

namespace com.prirevia.mobile.html
{
	/// <summary>
	/// This class is used by the HTMLParser and represents an FORM element
	/// parsed from the HTML result.
	/// </summary>
	public class HTFormElement
	{
		public const int TYPE_STATIC_TEXT = 0;
		public const int TYPE_INPUT_TEXT = 1;
		public const int TYPE_INPUT_PASSWORD = 2;
		public const int TYPE_HIDDEN = 3;
		public const int TYPE_SELECT = 4;
		public const int TYPE_INPUT_DATETIME  = 5;
		/// <summary>
		/// Other names of the page text and select types.
		/// </summary>
		public const int TYPE_PAGE_ELEMENT = TYPE_STATIC_TEXT;
		public const int TYPE_INPUT_SELECT = TYPE_SELECT;

		/// <summary>
		/// The FORM element type 
		/// </summary>
		private int type;

		public virtual int Type
		{
			get
			{
				return type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <summary>
		/// The name element read directly from the HTML
		/// </summary>
		private System.String name;

		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// The value element read directly from the HTML
		///  
		/// type == dropdown -> value should be:
		/// SHOW --- SELECT --> VALUE A| SHOW A | .... | SHOW N ---> SELECT1 -> VALUE 1| SHOW 1 | .... | SHOW N
		/// 
		/// </summary>
		private System.String value_Renamed;

		public virtual string Value
		{
			get
			{
				return value_Renamed;
			}
			set
			{
				this.value_Renamed = value;
			}
		}
		/// <summary>
		/// Position of the chosen entry, presumably in DisplayValues. Nothing here keeps it within
		/// the bounds of that array.
		/// </summary>
		private int selectedDisplayValue;

        /// <summary>
        /// One choice of a drop-down field. ToString returns the display text, so a list control
        /// that calls ToString shows the label rather than the value.
        /// </summary>
        public class DisplayValuePair
        {
            public string display;
            public string value_Renamed;
            public DisplayValuePair(string display, string value_Renamed)
            {
                this.display = display;
                this.value_Renamed = value_Renamed;
            }
            public override string ToString()
            {
                return display;
            }
        }

        private DisplayValuePair[] displayValues;
        public virtual DisplayValuePair[] DisplayValues
        {
            get
            {
                return displayValues;
            }
            set
            {
                this.displayValues = value;
            }
        }
        public virtual int SelectedDisplayValue
        {
            get
            {
                return selectedDisplayValue;
            }
            set
            {
                this.selectedDisplayValue = value;
            }
        }

		/// <summary>
		/// Values are assigned through the virtual properties, so subclass overrides of those
		/// setters run during construction.
		/// </summary>
		public HTFormElement(int type, string name, string value_Renamed)
		{
			Type = type;
			Name = name;
			Value = value_Renamed;
		}
	}

	/// <summary>
	/// The element types by their HTML input names.
	/// </summary>
	public struct HTFormElement_Fields
	{
		public const int INPUT = HTFormElement.TYPE_INPUT_TEXT;
		public const int PASSWORD = HTFormElement.TYPE_INPUT_PASSWORD;
		public const int HIDDEN = HTFormElement.TYPE_HIDDEN;
		public const int SELECT = HTFormElement.TYPE_SELECT;
	}
}
