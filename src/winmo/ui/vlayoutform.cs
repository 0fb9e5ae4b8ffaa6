/*
 * Stacks controls top to bottom in a scrolling form and moves focus between them from the
 * keyboard. The field pos holds the y coordinate where the next control goes: Add places a control
 * there and advances it by the control's height. handleKeyEvent turns certain keys into an up or
 * down step, and sendKey moves focus to the previous or next focusable control, wrapping at either
 * end.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using com.prirevia.mobile.vm;
using System.Drawing;

namespace com.prirevia.mobile.winmo.ui
{
    /// <summary>Manage the items in a form by placing then in a vertical list</summary>
    public class VLayoutForm : MobForm
    {
        /// <summary>
        /// Sequential layout keeps the fields in Win32 RECT order, so the struct can be passed to
        /// native calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }

        private static Type CLASS = typeof(VLayoutForm);
        private const int DT_TOP = 0x00000000;
        private const int DT_LEFT = 0x00000000;
        private const int DT_CENTER = 0x00000001;
        private const int DT_RIGHT = 0x00000002;
        private const int DT_VCENTER = 0x00000004;
        private const int DT_BOTTOM = 0x00000008;
        private const int DT_WORDBREAK = 0x00000010;
        private const int DT_SINGLELINE = 0x00000020;
        private const int DT_EXPANDTABS = 0x00000040;
        private const int DT_TABSTOP = 0x00000080;
        private const int DT_NOCLIP = 0x00000100;
        private const int DT_EXTERNALLEADING = 0x00000200;
        private const int DT_CALCRECT = 0x00000400;
        private const int DT_NOPREFIX = 0x00000800;
        private const int DT_INTERNAL = 0x00001000;

        private const int PADDING_IN_PIXELS = 3;

        /// <summary>
        /// Starts at the padding and grows by each added control's height. With a 20-pixel label
        /// first, the second control goes at y = 23.
        /// </summary>
        private int pos;

        public VLayoutForm()
            : base()
        {
            pos = PADDING_IN_PIXELS;
        }

        /// <summary>Add a control to the bottom of the window</summary>
        public void Add(Control control)
        {
            // Adds the control at the current bottom, using the form's client width less padding on
            // both sides.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            control.Location = new Point(PADDING_IN_PIXELS, pos);
            // Example: a client width of 240 gives a control width of 234, leaving 3 pixels on
            // each side.
            control.Width = this.ClientSize.Width - (PADDING_IN_PIXELS * 2);
            // Only labels get a measured height; other controls keep the height they already have.
            if (control is Label)
            {
                // Measured in the label's font at the label's width: the height of the wrapped
                // text.
                control.Height = TextRenderer.MeasureText(control.Text, control.Font, new Size(control.Width, 0), TextFormatFlags.Left | TextFormatFlags.WordBreak).Height;
            }

            // This must come after any label resize so the next control starts below the wrapped
            // text.
            pos += control.Height;

            Controls.Add(control);
        }

        /// <summary>Delete a control from the bottom of the window</summary>
        public void Delete(Control item)
        {
            Controls.Remove(item);
        }

        // handle page up/down
        public void handleKeyEvent(Control control, KeyEventArgs e)
        {
            try
            {
                const int KEY_PRESS_UP = 1;
                const int KEY_PRESS_DOWN = 2;
                int key = 0;

                // Left, 4 and D step up; Right, 6 and G step down; any other key leaves key at 0.
                switch (e.KeyCode)
                {
                    case Keys.NumPad4:
                    case Keys.D4:
                    case Keys.Left:
                    case Keys.D:
                        key = KEY_PRESS_UP;
                        break;
                    case Keys.NumPad6:
                    case Keys.D6:
                    case Keys.Right:
                    case Keys.G:
                        key = KEY_PRESS_DOWN;
                        break;
                }

                if (key == 0)
                    return;

                sendKey(control, key);

                // Set only when a key matched, so other keys still reach the control.
                e.Handled = true;
            }
            catch (ObjectDisposedException)
            {
                // don't worry about this exception - we've lost the menu we're acting on... 
            }

        }

        private void sendKey(Control control, int key)
        {
            ArrayList list = new ArrayList();

            IEnumerator iter = Controls.GetEnumerator();
            while (iter.MoveNext())
            {
                Object o = iter.Current;
                // Plain labels are skipped because they cannot take focus. LinkLabel derives from
                // Label, so it is let back in explicitly.
                if (!(o is Label) || o is LinkLabel)
                {
                    list.Add(o);
                }
            }

            if (list.Count == 0)
            {
                return;
            }

            // A control not in the list, such as a plain label, causes no focus change.
            int index = list.IndexOf(control);
            if (index == -1)
            {
                return;
            }

            if (key == 1)	// KEY_PRESS_UP
            {
                // Adding Count keeps the operand non-negative. With 3 controls, stepping up from
                // index 0 gives (0 + 3 - 1) % 3 = 2, the last control.
                index = (index + list.Count - 1) % list.Count;
            }
            if (key == 2)	// KEY_PRESS_DOWN
            {
                // With 3 controls, stepping down from index 2 gives (2 + 1) % 3 = 0, the first
                // control.
                index = (index + 1) % list.Count;
            }

            Control c = (Control)list[index];
            if (c != null)
            {
                c.Focus();
            }
        }
    }
}
