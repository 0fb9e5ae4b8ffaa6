namespace com.prirevia.mobile.common
{
	using VMRect = com.prirevia.mobile.vm.VMRect;

	/// <summary>
	/// A message box shown over a control for a while: the text is wrapped to the bounds, the
	/// box is centred in them and the timer erases it again.
	/// </summary>
	public class Tooltip
	{
		private ITooltipPainter painter;
		private int margin;
		private ITimer timer;
		private VMRect bounds = new VMRect();
		/// <summary>
		/// The box painted, null while no message shows.
		/// </summary>
		private VMRect rect;
		private string[] lines;
		/// <summary>
		/// Counts the messages, so the timeout of an earlier one leaves a later one standing.
		/// </summary>
		private int shown;

		public Tooltip(ITooltipPainter painter, int margin, ITimer timer)
		{
			this.painter = painter;
			this.margin = margin;
			this.timer = timer;
		}

		public virtual void setBounds(int x, int y, int cx, int cy)
		{
			bounds = new VMRect(x, y, cx, cy);
		}

		/// <summary>
		/// Paints the message at once and erases it after millis milliseconds.
		/// </summary>
		public virtual void showMessage(object context, string message, int millis)
		{
			lock (this)
			{
				if (rect != null)
					painter.eraseTooltip(context, rect);
				lines = new WordWrapper(painter).wrapText(context, message, bounds.cx - 4 * margin, bounds.cy - 2 * margin);
				int cx = 0;
				int cy = 0;
				for (int i = 0; i < lines.Length; i++)
				{
					cx = System.Math.Max(cx, painter.getWidth(context, lines[i]));
					cy += painter.getHeight(context, lines[i]);
				}
				cx += 2 * margin;
				cy += 2 * margin;
				rect = new VMRect(bounds.x + (bounds.cx - cx) / 2, bounds.y + (bounds.cy - cy) / 2, cx, cy);
				painter.paintTooltip(context, rect, lines);
				timer.schedule(new Hide(this, ++shown), millis);
			}
		}

		/// <summary>
		/// Paints the message again, if one shows.
		/// </summary>
		public virtual void paint(object context)
		{
			lock (this)
			{
				if (rect != null)
					painter.paintTooltip(context, rect, lines);
			}
		}

		public virtual void dispose()
		{
			lock (this)
			{
				rect = null;
				shown++;
			}
		}

		/// <summary>
		/// Erases the message now.
		/// </summary>
		public virtual void hide()
		{
			lock (this)
			{
				if (rect != null)
					painter.eraseTooltip(null, rect);
				rect = null;
				shown++;
			}
		}

		private void timeout(int message)
		{
			lock (this)
			{
				if (message == shown)
					hide();
			}
		}

		private class Hide : IThreadRunnable
		{
			private Tooltip tooltip;
			private int message;

			public Hide(Tooltip tooltip, int message)
			{
				this.tooltip = tooltip;
				this.message = message;
			}

			public virtual void Run()
			{
				tooltip.timeout(message);
			}
		}
	}
}
