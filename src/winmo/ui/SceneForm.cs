namespace com.prirevia.mobile.winmo.ui
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using ITimer = com.prirevia.mobile.common.ITimer;
    using Tooltip = com.prirevia.mobile.common.Tooltip;
    using TooltipPainter = com.prirevia.mobile.winmo.core.TooltipPainter;
    using Options = com.prirevia.mobile.winmo.core.Options;
    using Painter = com.prirevia.mobile.winmo.core.Painter;
    using SceneManagerStack = com.prirevia.mobile.vm.render.SceneManagerStack;
    using FontCache = com.prirevia.mobile.vm.FontCache;
    using VM = com.prirevia.mobile.vm.VM;
    using VMRect = com.prirevia.mobile.vm.VMRect;
    using VMScene = com.prirevia.mobile.vm.VMScene;
    using VMViewport = com.prirevia.mobile.vm.VMViewport;

    /// <summary>
    /// The report screen. It paints the scene its controller gives it, scrolled by the scene's
    /// viewport, or the error that took the scene's place; keys, the pointer and size changes go to
    /// the controller. The left menu is the Back/Close soft key, the right one the menu the
    /// controller fills from the scene's commands.
    /// </summary>
    public class SceneForm : MobForm
    {
        private const int TOOLTIP_MARGIN = 2;
        private const int TOOLTIP_MILLIS = 5000;

        private SceneController sceneController;
        private Options options;
        private SceneManagerStack sceneStackManager;
        private FontCache fontCache;
        private VMScene scene;
        private string error;
        private Tooltip tooltip;
        private MenuItem leftMenu;
        private MenuItem rightMenu;

        public SceneForm(SceneController sceneController, Options options, SceneManagerStack sceneStackManager, FontCache fontCache, ITimer timer)
        {
            this.sceneController = sceneController;
            this.options = options;
            this.sceneStackManager = sceneStackManager;
            this.fontCache = fontCache;

            this.BackColor = Color.White;
            this.DoubleBuffered = true;
            this.StartPosition = FormStartPosition.Manual;
            // The first scene is laid out for the whole screen, as the device shows every form.
            this.Bounds = Screen.PrimaryScreen.WorkingArea;

            leftMenu = new MenuItem();
            rightMenu = new MenuItem();
            MainMenu menu = new MainMenu();
            menu.MenuItems.Add(leftMenu);
            menu.MenuItems.Add(rightMenu);
            // The keys come back to the screen when its menu closes, as after a dialog.
            menu.Collapse += delegate { Application.Idle += takeFocus; };
            this.Menu = menu;

            tooltip = new Tooltip(new TooltipPainter(this), TOOLTIP_MARGIN, timer);
        }

        public MenuItem LeftMenu
        {
            get
            {
                return leftMenu;
            }
        }

        public MenuItem RightMenu
        {
            get
            {
                return rightMenu;
            }
        }

        /// <summary>
        /// Shows the scene in place of any error and repaints.
        /// </summary>
        public void setScene(VMScene scene)
        {
            this.scene = scene;
            this.error = null;
            Invalidate();
        }

        /// <summary>
        /// Shows the message in place of the scene until the next scene is set.
        /// </summary>
        public void setError(string message)
        {
            this.error = message;
            Invalidate();
        }

        public void showTooltip(string message)
        {
            using (Graphics g = CreateGraphics())
            {
                tooltip.setBounds(0, 0, ClientSize.Width, ClientSize.Height);
                tooltip.showMessage(g, message, TOOLTIP_MILLIS);
            }
        }

        public void hideTooltip()
        {
            tooltip.hide();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (error != null)
            {
                using (Brush brush = new SolidBrush(Color.FromArgb(0xcc, 0, 0)))
                {
                    e.Graphics.DrawString(error, Font, brush, new RectangleF(0, 0, ClientSize.Width, ClientSize.Height));
                }
            }
            else if (scene != null)
            {
                // Nodes paint in canvas coordinates; the painter shifts them by the scroll offset,
                // which is 0 or negative, and the clip is taken back into canvas coordinates.
                VMViewport viewport = scene.Viewport;
                Painter painter = new Painter(e.Graphics, fontCache);
                try
                {
                    painter.addOffset(viewport.x, viewport.y);
                    Rectangle clip = e.ClipRectangle;
                    scene.paintScene(painter, new VMRect(clip.X - viewport.x, clip.Y - viewport.y, clip.Width, clip.Height));
                }
                finally
                {
                    painter.dispose();
                }
            }
            tooltip.paint(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The controller only knows this form once the first scene is set.
            if (scene != null)
            {
                sceneController.resizeScene();
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return toVMKey(keyData) != VM.KEY_NULL || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            int vmKey = toVMKey(e.KeyData);
            if (vmKey == VM.KEY_PAGE_PREV || vmKey == VM.KEY_PAGE_NEXT)
            {
                // A page is opened again from the inbox, as the page menu does: the render holds
                // only the page it was opened at.
                e.Handled = true;
                long command = vmKey == VM.KEY_PAGE_PREV ? VM.CMD_PREV_PAGE : VM.CMD_NEXT_PAGE;
                if (scene != null && (scene.EnabledCommands & command) != 0)
                {
                    sceneController.gotoPage(sceneStackManager.peek().CurrentPage + (vmKey == VM.KEY_PAGE_PREV ? -1 : 1));
                }
            }
            else if (vmKey != VM.KEY_NULL)
            {
                e.Handled = true;
                sceneController.sendKey(vmKey);
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// The screen is enabled again when a dialog over it closes. Once the dialog is gone it
        /// takes back the keys, which nothing else gives it where no window manager activates it.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (Enabled)
            {
                Application.Idle += takeFocus;
            }
        }

        private void takeFocus(object sender, EventArgs e)
        {
            if (IsDisposed || !Visible || Focus())
            {
                Application.Idle -= takeFocus;
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            sceneController.sendMouse(VM.MOUSE_DOWN, e.X, e.Y);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Only drags go to the scene; a move without a button is no gesture.
            if (e.Button != MouseButtons.None)
            {
                sceneController.sendMouse(VM.MOUSE_MOVE, e.X, e.Y);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            sceneController.sendMouse(VM.MOUSE_UP, e.X, e.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && tooltip != null)
            {
                tooltip.dispose();
                tooltip = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The device's keys as the VM knows them: the arrows or the keypad's 2, 4, 6 and 8 move,
        /// 1 and 9 page, 5 focuses, Q and A zoom in and out, Escape goes back.
        /// </summary>
        private static int toVMKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.D4:
                case Keys.NumPad4:
                    return VM.KEY_LEFT;
                case Keys.Right:
                case Keys.D6:
                case Keys.NumPad6:
                    return VM.KEY_RIGHT;
                case Keys.Up:
                case Keys.D2:
                case Keys.NumPad2:
                    return VM.KEY_UP;
                case Keys.Down:
                case Keys.D8:
                case Keys.NumPad8:
                    return VM.KEY_DOWN;
                case Keys.Tab:
                    return VM.KEY_NEXT;
                case Keys.Tab | Keys.Shift:
                    return VM.KEY_PREV;
                case Keys.Home:
                    return VM.KEY_HOME;
                case Keys.End:
                    return VM.KEY_END;
                case Keys.PageUp:
                case Keys.D1:
                case Keys.NumPad1:
                    return VM.KEY_PAGE_PREV;
                case Keys.PageDown:
                case Keys.D9:
                case Keys.NumPad9:
                    return VM.KEY_PAGE_NEXT;
                case Keys.Enter:
                    return VM.KEY_ENTER;
                case Keys.Space:
                    return VM.KEY_TOGGLE_MARK;
                case Keys.Escape:
                case Keys.Back:
                    return VM.KEY_CANCEL;
                case Keys.D5:
                case Keys.NumPad5:
                    return VM.KEY_ZOOM;
                case Keys.Q:
                case Keys.Add:
                case Keys.Oemplus:
                    return VM.KEY_ZOOM_IN;
                case Keys.A:
                case Keys.Subtract:
                case Keys.OemMinus:
                    return VM.KEY_ZOOM_OUT;
            }
            return VM.KEY_NULL;
        }
    }
}
