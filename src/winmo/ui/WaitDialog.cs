/*
 * Shows a modal progress dialog while an IMonitorableTask runs on a thread-pool thread. The dialog
 * draws a logo, a title, an optional step gauge, a label and an animated sprite. The task reports
 * back through setDescriptions, nextStep and throwIfCancelled. Drawing is double-buffered: the
 * back bitmap is rendered off the UI thread, swapped with the front under _lock, and OnPaint
 * copies the front one. After the dialog closes, taskState, read under _lock, decides whether
 * Runner.run returns the result, rethrows, or cancels. InitAsync must have run first, since
 * construction waits for it.
 */
namespace com.prirevia.mobile.winmo.ui
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using System.Threading;
	using com.prirevia.mobile.model.ui;
	using com.prirevia.mobile.task;
	using com.prirevia.mobile.common;
	using com.prirevia.mobile.vm;
	using com.prirevia.mobile.model.data;
	using com.prirevia.mobile.winmo.core;
	using com.prirevia.mobile.winmo;
	
	[CLSCompliant(false)]
	public class WaitDialog : MobForm, ITaskMonitor
	{
		private const int GAUGE_HEIGHT = 10;
		private const int HEADER_HEIGHT = 23;
		private const int NUMBER_OF_IMAGES = 19;
		/// <summary>
		/// Idle time after the last step or text change before redrawing switches to animating only
		/// the sprite.
		/// </summary>
		private const int WAIT_WHEN_NO_MESSAGES_TIME = 2000;

		private com.prirevia.mobile.common.IResourceManager resourceManager;
		
		/// <summary>
		/// Advanced every 125 ms by the animation thread; taken modulo NUMBER_OF_IMAGES to pick the
		/// frame.
		/// </summary>
		private int currentImageIndex = 0;
		
		private Bitmap backBuffer;
		private Bitmap frontBuffer;
		
		private ProgressUIModel model;
		
		private string text1;
		private string text2;
		private string cancelText = null;
		
		private System.Threading.WaitCallback task;
		
		private int totalSteps;
		private long totalTime;		// milliseconds
		
		private int timeStep;
		private int stepSize;
		private int step;
		
		private DateTime lastStep;
		/// <summary>
		/// Starts different from lastStep, so the first redraw is a full one.
		/// </summary>
		private DateTime oldLastStep = new DateTime(1969,5,18);

		private WrappedTextPainter wrappedTextPainter = new WrappedTextPainter();
		
		/// <summary>
		/// Placeholder object, so cancel can always be called without a null check.
		/// </summary>
		private ICancellable cancellable = ICancellable_Fields.NULL;

		private WaitDialog(com.prirevia.mobile.common.IResourceManager resourceManager, int totalSteps, long totalTime, System.Threading.WaitCallback task)
		{
			// this part create a menu with a cancel option
			this.Menu = new System.Windows.Forms.MainMenu();
			menuCancel = new System.Windows.Forms.MenuItem();
			this.Menu.MenuItems.Add(menuCancel);
			menuCancel.Text = "";
			menuCancel.Click += new System.EventHandler(menuCancel_Click);
			
			
			FormBorderStyle = FormBorderStyle.None;
			BackColor = Color.White;
			
			Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
			// Layout depends on logo and the font heights set by InitAsync, so wait here until that
			// work item has finished.
			initDone.WaitOne();
			// Layout uses the working area minus the header strip, plus the sizes measured by
			// InitAsync.
			model = new ProgressUIModel(workingArea.Width, workingArea.Height - WaitDialog.HEADER_HEIGHT, WaitDialog.logo.Width, WaitDialog.logo.Height, titleFontHeight, labelFontHeight, WaitDialog.GAUGE_HEIGHT, 16);

			// One pixel larger than the box, so the border rectangle drawn at BoxWidth and
			// BoxHeight falls inside the bitmap.
			backBuffer = new Bitmap(model.BoxWidth + 1, model.BoxHeight + 1);
			frontBuffer = new Bitmap(model.BoxWidth + 1, model.BoxHeight + 1);

			ClientSize = new Size(model.BoxWidth + 1, model.BoxHeight + 1);
			this.ControlBox = false;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			Location = new Point(model.Left, model.Top + WaitDialog.HEADER_HEIGHT);
			
			this.Text = "IBM Prirevia Mobile";


			this.resourceManager = resourceManager;
			this.task = task;
			this.totalSteps = totalSteps;
			this.totalTime = totalTime;
			this.lastStep = DateTime.Now;
			
			
			// Integer division: a gauge 200 wide with 7 steps gives 28 per step, so the full gauge
			// fills 196. Runner passes -1 for tasks without steps, which means no gauge is drawn.
			if (totalSteps > 0)
			{
				this.stepSize = model.GaugeWidth / this.totalSteps;
				if (totalTime > 0)
					this.timeStep = (int) (totalTime / totalSteps);
			}
			

		}
		
		/// <summary>
		/// Loads the sprite frames and logo on the thread pool and measures both fonts on a logo
		/// Graphics before setting initDone. initDone is set only here, so a constructor called
		/// without this never returns.
		/// </summary>
		static public void InitAsync()
		{
			System.Threading.ThreadPool.QueueUserWorkItem(delegate(object state)
										 {
											bitmaps[0] = global::com.prirevia.mobile.winmo.Properties.Resources.progress01_16;
											bitmaps[1] = global::com.prirevia.mobile.winmo.Properties.Resources.progress02_16;
											bitmaps[2] = global::com.prirevia.mobile.winmo.Properties.Resources.progress03_16;
											bitmaps[3] = global::com.prirevia.mobile.winmo.Properties.Resources.progress04_16;
											bitmaps[4] = global::com.prirevia.mobile.winmo.Properties.Resources.progress05_16;
											bitmaps[5] = global::com.prirevia.mobile.winmo.Properties.Resources.progress06_16;
											bitmaps[6] = global::com.prirevia.mobile.winmo.Properties.Resources.progress07_16;
											bitmaps[7] = global::com.prirevia.mobile.winmo.Properties.Resources.progress08_16;
											bitmaps[8] = global::com.prirevia.mobile.winmo.Properties.Resources.progress09_16;
											bitmaps[9] = global::com.prirevia.mobile.winmo.Properties.Resources.progress10_16;
											bitmaps[10] = global::com.prirevia.mobile.winmo.Properties.Resources.progress11_16;
											bitmaps[11] = global::com.prirevia.mobile.winmo.Properties.Resources.progress12_16;
											bitmaps[12] = global::com.prirevia.mobile.winmo.Properties.Resources.progress13_16;
											bitmaps[13] = global::com.prirevia.mobile.winmo.Properties.Resources.progress14_16;
											bitmaps[14] = global::com.prirevia.mobile.winmo.Properties.Resources.progress15_16;
											bitmaps[15] = global::com.prirevia.mobile.winmo.Properties.Resources.progress16_16;
											bitmaps[16] = global::com.prirevia.mobile.winmo.Properties.Resources.progress17_16;
											bitmaps[17] = global::com.prirevia.mobile.winmo.Properties.Resources.progress18_16;
											bitmaps[18] = global::com.prirevia.mobile.winmo.Properties.Resources.progress19_16;
											logo = global::com.prirevia.mobile.winmo.Properties.Resources.logo_rollover;
							
											Graphics g = Graphics.FromImage(logo);
											titleFontHeight = (int) g.MeasureString("ABC", titleFont).Height;
											labelFontHeight = (int) g.MeasureString("ABC", labelFont).Height;
											initDone.Set();

										 });
		}

		
		private delegate object RunDelegate(ITaskMonitor waitDialogUI);
		
		public class Runner : IMonitorableTaskRunner 
		{
			private com.prirevia.mobile.common.IResourceManager resourceManager;
			
			public Runner(com.prirevia.mobile.common.IResourceManager resourceManager)
			{
				this.resourceManager = resourceManager;
			}

			public object run(IMonitorableTask task)
			{
				// totalTime stays -1 here, so timeStep is never computed.
				int totalSteps = -1;
				long totalTime = -1;
				
				object result = null;
				Exception exception = null;
				
				if (task is com.prirevia.mobile.task.SteppedMonitorableTask)
				{
					totalSteps = ((com.prirevia.mobile.task.SteppedMonitorableTask)task).totalSteps();
				}
			
				
				// The task body gets the dialog as its state and stores the result or exception in
				// these locals. Its finally marks COMPLETED unless the state is already CANCELLED,
				// then posts Close to the UI thread. Failure to post is swallowed, and the timer
				// tick closes the dialog instead.
				WaitDialog waitDialogUI = new WaitDialog(resourceManager, totalSteps, totalTime, new System.Threading.WaitCallback(delegate(object state)
				{
					WaitDialog _this = (WaitDialog) state;
					try
					{
						result = task.run(_this);
					}
					catch (System.Exception t)
					{
						VM.log(GetType(), VM.SEVERITY_ERROR, "task exception", t);
						
						exception = t;
					}
					finally
					{
						lock (_this._lock)
						{
							if (_this.taskState == State.RUNNING)
							{
								_this.taskState = State.COMPLETED;
							}
						}
						try
						{
							_this.BeginInvoke(new VoidVoidDelegate(_this.Close));
						}
						catch (System.Exception t2)
						{
						}
					}
				}));
				// Loads the strings and renders the first frame before the form is shown.
				waitDialogUI.setDescriptions(task.InitialText1ID, task.InitialText2ID, task.InitialButtonTextID);
				waitDialogUI.descriptions[0] = task.InitialText1ID;
				waitDialogUI.descriptions[1] = task.InitialText2ID;
				waitDialogUI.descriptions[2] = task.InitialButtonTextID;
				
				try
				{
					// Returns once the dialog closes, whether the task posted Close, the menu was
					// used or the timer closed it; any exception is swallowed.
					waitDialogUI.ShowDialog();
				}
				catch (System.Exception t)
				{
                }
				
				// Holding _lock keeps the task's finally from changing the state during this
				// decision.
				lock (waitDialogUI._lock)
				{
					switch (waitDialogUI.taskState)
					{

							// Still RUNNING means the dialog closed before the task ended, so it
							// is treated as a cancel.
							case State.RUNNING:
							case State.CANCELLED:
								 waitDialogUI.taskState = State.CANCELLED;
								 try
								 {
									 // The registered object is cancelled once, with errors
									 // ignored, then replaced by the placeholder.
									 waitDialogUI.cancellable.cancel();
								 }
								 catch (System.Exception t)
								 {
							 	 }
								 waitDialogUI.cancellable = ICancellable_Fields.NULL;
								 throw new CancellationException();

							// The task's exception is rethrown on the caller's thread; otherwise
							// its result is returned.
							case State.COMPLETED:
								if (exception != null)
								{
									throw exception;
								}
								return result;

							default:
								throw new System.Exception("internal error");
					}
				}
			}
		}
		
		private enum State
		{
			RUNNING, CANCELLED, COMPLETED
		}

		
		private object _lock = new object();
		private object _drawLock = new object();
		private volatile bool contentChanged;
		/// <summary>
		/// Defaults to RUNNING, the first enum value.
		/// </summary>
		private State taskState;

		/// <summary>
		/// Resource IDs of the title, label and button text, as last set.
		/// </summary>
		private string[] descriptions = new string[3];

		
		private delegate void VoidVoidDelegate();

		public virtual string[] getDescriptions()
		{
			return descriptions;
		}

		/// <summary>
		/// Resolves the IDs through the resource manager and forces a full redraw. cancelText is
		/// applied to the menu later, on the UI thread, by OnPaintBackground. Resetting lastStep
		/// delays the sprite animation by another two seconds.
		/// </summary>
		public void setDescriptions(string text1ID, string text2ID, string interruptButtonID)
		{
			this.lastStep = System.DateTime.Now;

			descriptions[0] = text1ID;
			descriptions[1] = text2ID;
			descriptions[2] = interruptButtonID;


			this.text1 = resourceManager.loadString(text1ID);
			this.text2 = resourceManager.loadString(text2ID);
			this.cancelText = resourceManager.loadString(interruptButtonID);

			contentChanged = true;
			redrawBackBuffer();
		}

		public void throwIfCancelled()
		{
			lock (_lock)
			{
				if (taskState == State.CANCELLED)
				{
					throw new CancellationException();
				}
			}
		}

		public bool Cancelled
		{
			get
			{
				lock (_lock)
				{
					return taskState == State.CANCELLED;
				}
			}
			
		}

		/// <summary>
		/// If cancellation already happened, the new object is cancelled at once, so a task that
		/// registers late is still stopped.
		/// </summary>
		public com.prirevia.mobile.task.ICancellable CancellableObject
		{
			set
			{
				lock (_lock)
				{
					cancellable = value;
					if (taskState == State.CANCELLED)
					{
						try
						{
							cancellable.cancel();
						}
						catch (System.Exception t)
						{
						}
						cancellable = ICancellable_Fields.NULL;
					}
				}
			}
		}
		
		/// <summary>
		/// Stops counting at totalSteps, so the gauge never overruns; with 5 steps, a sixth call
		/// changes nothing.
		/// </summary>
		public void nextStep()
		{
			this.lastStep = System.DateTime.Now;
			if (this.totalSteps > 0 && this.step < this.totalSteps)
			{
				this.step = this.step + 1;
				contentChanged = true;
				redrawBackBuffer();
			}
		}

		/// <summary>
		/// Called from the task thread and the animation thread, and serialized by _drawLock. With
		/// no step or text change since the last full draw and more than two seconds idle, it
		/// overlays the next sprite frame on a copy of the front bitmap. Otherwise it repaints
		/// everything. Either way it swaps the buffers under _lock and asks the UI thread to
		/// repaint.
		/// </summary>
		private void redrawBackBuffer()
		{
			lock (_drawLock)
			{
				if (oldLastStep == lastStep && !contentChanged)
				{
					TimeSpan ts = System.DateTime.Now.Subtract(lastStep);
					if (ts.TotalMilliseconds > WAIT_WHEN_NO_MESSAGES_TIME)
					{
						Bitmap img = bitmaps[currentImageIndex % NUMBER_OF_IMAGES];
						if (img != null)
						{
							Graphics g = Graphics.FromImage(backBuffer);
							lock (_lock)
							{
								// Copying the front bitmap first carries the full content over, so
								// only the sprite area changes.
								g.DrawImage(frontBuffer, 0, 0);
							}
							g.DrawImage(img, this.model.SpriteLeft, this.model.SpriteTop);
							g.Dispose();
							lock (_lock)
							{
								Bitmap t = backBuffer;
								backBuffer = frontBuffer;
								frontBuffer = t;
							}

							if (taskState == State.RUNNING)
							{
								VoidVoidDelegate dele = delegate
								{
									// Invalidates only a square of the frame's height at the
									// sprite position.
									Invalidate(new Rectangle(this.model.SpriteLeft, this.model.SpriteTop, img.Height, img.Height));
								};

								try
								{
									// Invoke runs the invalidation on the UI thread; exceptions
									// from it are ignored.
									Invoke(dele);
								}
								catch (System.Exception t)
								{
								}
							}
						}
					}
				}
				else
				{
					// Records the state this full draw reflects, so later calls switch to
					// animation until lastStep or contentChanged changes again.
					oldLastStep = lastStep;
					contentChanged = false;
				

					Graphics g = Graphics.FromImage(backBuffer);
					g.Clear(SystemColors.Window);
					g.DrawImage(logo, model.LogoLeft, model.LogoTop);

					SolidBrush brush = new SolidBrush(Color.Black);
					wrappedTextPainter.paintText(g, titleFont, brush, text1, model.TitleLeft, model.TitleTop, model.TextWidth, titleFontHeight);
					if (totalSteps > 0)
					{
						SolidBrush gaugeBrush = new SolidBrush(Color.Blue);
						Pen rectPen = new Pen(Color.Black, 1);
						// The fill width grows by stepSize for each completed step.
						g.FillRectangle(gaugeBrush, (model.GaugeLeft), (model.GaugeTop), stepSize * step, GAUGE_HEIGHT);
						g.DrawRectangle(rectPen, (model.GaugeLeft), (model.GaugeTop), model.GaugeWidth, GAUGE_HEIGHT);
					}
					wrappedTextPainter.paintText(g, labelFont, brush, text2, model.LabelLeft, model.LabelTop, model.TextWidth, labelFontHeight);
					g.DrawRectangle(new Pen(Color.Black), 0, 0, model.BoxWidth, model.BoxHeight);

					g.Dispose();

					lock (_lock)
					{
						Bitmap t = backBuffer;
						backBuffer = frontBuffer;
						frontBuffer = t;
					}


					if (taskState == State.RUNNING)
					{
						VoidVoidDelegate dele = delegate
						{
							Invalidate();
						};

						try
						{
							Invoke(dele);
						}
						catch (System.Exception t)
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// The lock keeps a buffer swap from happening while this copy is in progress.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			lock (_lock)
			{
				e.Graphics.DrawImage(frontBuffer, 0, 0);
			}
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints no background, because the front bitmap covers the whole client area. Instead it
		/// applies any pending cancel-button text on the UI thread.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			if (cancelText != null)
			{
				menuCancel.Text = cancelText;
				cancelText = null;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			VM.log(CLASS, VM.SEVERITY_DEBUG, "OnLoad");

			// The task is queued only now, once the dialog is loading.
			System.Threading.ThreadPool.QueueUserWorkItem(task, this);
			
			this.lastStep = System.DateTime.Now;
			// Animation thread: it redraws and advances the frame every 125 ms until the state
			// leaves RUNNING.
			new System.Threading.Thread(delegate()
			{
				while (taskState == State.RUNNING)
				{
					redrawBackBuffer();
					System.Threading.Thread.Sleep(125);
					currentImageIndex++;
				}
			}).Start();


			// Takes back window activation once a second while the dialog is open, so it stays in
			// front of other windows; a form opened over it, such as a sign-in prompt, keeps it.
			// A dialog still open after its task completed has lost the Close that the task posted
			// (under Mono it can be), so the tick closes it again.
			restoreFocusTimer.Tick += new EventHandler(delegate(Object s, EventArgs ea) 
				{
					bool completed;
					lock (_lock)
					{
						completed = taskState == State.COMPLETED;
					}
					if (completed)
						Close();
					else if (IsTopMost)
						Activate();
				}); 
  
			restoreFocusTimer.Enabled = true; 
			restoreFocusTimer.Interval = 1000; 
		}


		System.Windows.Forms.Timer restoreFocusTimer = new System.Windows.Forms.Timer(); 

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// Stops the activation timer so it no longer fires once the dialog is closing.
			this.restoreFocusTimer.Enabled = false;

			this.lastStep = System.DateTime.Now;
		}

		private MenuItem menuCancel;

		/// <summary>
		/// Closing leaves the state RUNNING, which Runner.run treats as a cancel.
		/// </summary>
		private void menuCancel_Click(object sender, EventArgs e)
		{
			Close();
		}


		private static System.Type CLASS = typeof(WaitDialog);

		/// <summary>
		/// Shared by all dialogs and used by InitAsync to measure line heights.
		/// </summary>
		private static Font titleFont = new Font("Frutiger Linotype", 10, FontStyle.Bold);
		private static Font labelFont = new Font("Frutiger Linotype", 8, FontStyle.Regular);


		private static System.Drawing.Bitmap[] bitmaps = new System.Drawing.Bitmap[NUMBER_OF_IMAGES];
		private static Bitmap logo;
		
		private static int titleFontHeight;
		private static int labelFontHeight;

		/// <summary>
		/// A manual-reset event stays signalled once set, so every later construction passes
		/// straight through.
		/// </summary>
		private static ManualResetEvent initDone = new ManualResetEvent(false);
	}
}
