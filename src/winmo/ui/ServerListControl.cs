/*
 * Owner-drawn, scrollable list that paints IntChoice items as text on striped rows. The
 * constructor sizes rows from the measured font height plus a fixed padding, and the same padding
 * indents the text when each row is drawn. Selected rows use the system highlight text colour. The
 * selection is read back by indexing the data source as an ArrayList, and any failure is mapped to
 * null.
 */
using System;
using OpenNETCF.Windows.Forms;
using System.Windows.Forms;
using com.prirevia.mobile.model.ui;
using com.prirevia.mobile.task;
using System.Drawing;
using System.Collections;

namespace com.prirevia.mobile.winmo.ui
{
    public class ServerListControl : OwnerDrawnList
    {
        /// <summary>
        /// Padding in pixels, added once to the row height and once to the text's left edge.
        /// </summary>
        private const int DRAW_OFFSET = 4;

        public ServerListControl()
        {
            this.ShowScrollbar = true;
            this.BackColor = SystemColors.AppWorkspace;
            this.ForeColor = SystemColors.WindowText;

            Graphics g = this.CreateGraphics();
            // Example: if "A" measures 13 pixels high and ItemHeight is 16, the row height becomes
            // max(13,16)+4=20.
            this.ItemHeight=Math.Max((int)g.MeasureString("A", this.Font).Height, this.ItemHeight) + DRAW_OFFSET;
            g.Dispose();
        }

        protected override object BuildItemForRow(object row)
        {
            // Adds the row to BaseItems and returns whatever that Add call returns.
            return BaseItems.Add(row);
        }
        
        protected override void OnDrawItem(object sender, OpenNETCF.Windows.Forms.DrawItemEventArgs e)
        {
            Rectangle r = e.Bounds;
            r.X += DRAW_OFFSET;

            Brush b;

            // Any state that includes Selected, alone or with other flags, is drawn as selected.
            if ((e.State & OpenNETCF.Windows.Forms.DrawItemState.Selected) == OpenNETCF.Windows.Forms.DrawItemState.Selected)
            {
                e.DrawBackground();
                b = new SolidBrush(SystemColors.HighlightText);
            }
            else
            {
                // Unselected rows alternate: even indices use ControlLight and odd indices use the
                // control's BackColor.
                if (e.Index % 2 == 0)
                    e.DrawBackground(SystemColors.ControlLight);
                else
                    e.DrawBackground(this.BackColor);

                b = new SolidBrush(this.ForeColor);
            }

            // get the item to draw
            IntChoice ic = (IntChoice)BaseItems[e.Index];
            // Assumes every entry in BaseItems is an IntChoice, because the cast throws otherwise.
            e.Graphics.DrawString(ic.label, e.Font, b, r);

            // The base drawing runs after this method has painted the background and text.
            base.OnDrawItem(sender, e);
        }

        /// <summary>
        /// Requires DataSource to be an ArrayList. An index outside 0..Count-1, such as -1, returns
        /// null, and any exception, including a failed cast, also returns null.
        /// </summary>
        public IntChoice SelectedValue
        {
            get
            {
                try
                {
                    ArrayList items = (ArrayList)this.DataSource;
                    if ((this.SelectedIndex >= 0) && (this.SelectedIndex < items.Count))
                    {
                        return (IntChoice)items[this.SelectedIndex];
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Returns the colour of the image's top-left pixel, read through a new Bitmap copy.
        /// </summary>
        private Color BackgroundImageColor(Image image)
        {
            Bitmap backgroundMap = new Bitmap(image);
            Color c = backgroundMap.GetPixel(0, 0);
            return c;
        }
    }
}
