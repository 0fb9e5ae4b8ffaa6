using System;
using com.prirevia.mobile.common;

namespace com.prirevia.mobile.vm.render
{
    /// <summary> Render TEXT tokens in text format. Maintains a local buffer
	/// of received text.
	/// </summary>
	public class TextState:State
	{
        /// <summary>
        /// All text appended so far, joined in the order it arrived.
        /// </summary>
        virtual public System.String LoadedText
        {
            get
            {
                return sb.ToString();
            }

        }
        /// <summary> Append to the local text buffer.</summary>
        private System.Text.StringBuilder sb;
        
        public TextState(IVMReader reader) : base(TOKEN_TEXT, reader)
        {
            this.sb = new System.Text.StringBuilder();
        }
        
        /// <summary>
        /// Adds received text to the end of the buffer; the buffer is never cleared here.
        /// </summary>
        public virtual void  appendText(System.String text)
        {
            sb.Append(text);
        }
    }
}
