namespace com.prirevia.mobile.vm.node
{
	using System;
	using VM = com.prirevia.mobile.vm.VM;
	using VMColor = com.prirevia.mobile.vm.VMColor;
	using VMPoint = com.prirevia.mobile.vm.VMPoint;
	using VMRect = com.prirevia.mobile.vm.VMRect;
	using IVMPainter = com.prirevia.mobile.vm.IVMPainter;
	using com.prirevia.mobile.vm.render;
	using WordWrapper = com.prirevia.mobile.common.WordWrapper;
	
	/// <summary>
	/// A node in the VM tree that models a single text string.
	/// 
	/// <para>You can mix instances of this class with instances of ImageNode inside
	/// a LinkNode, to represent linked text, linked images, or a mix of the two.
	/// 
	/// </para>
	/// </summary>
	
	public class TextNode:Node, com.prirevia.mobile.common.ITextSizer
	{
		private const int MIN_WIDTH_IN_CHARACTERS = 12;

		private const int MIN_WIDTH_IN_CHARACTERS_DATA = 1;

		private const int MIN_WRAPPABLE_WIDTH_IN_CHARACTERS = 15;

		private const int MAX_WIDTH_IN_CHARACTERS = 100;

		private const int MIN_HEIGHT_IN_CHARACTERS = 1;

		private const int MAX_HEIGHT_IN_CHARACTERS = 50;

		private static readonly System.Type CLASS = typeof(TextNode);

		//
		// Debug only
		//
		private const bool DEBUG_FORCE_TEXT_UNZOOMABLE = false;

		/// <summary>
		/// The string held by the node
		/// </summary>

		private string text;

		/// <summary>
		/// Used to hide text when for instance the background color is the same as the text color
		/// </summary>

		private bool hide;

		/// <summary>
		/// The positions to use the wrapped strings at specific scales.
		/// </summary>

		private ScaleMap linePos;

		public virtual string Text
		{
			get
			{
				return text;
			}
			
		}
		public override bool Selectable
		{
			get
			{
				return true;
			}
			
		}
		private ScaleMap LinePos
		{
			get
			{
				return linePos;
			}
			
		}
		public TextNode(string text):base(com.prirevia.mobile.vm.Node.TEXT, 16432)
		{
			this.text = text;
			linePos = new ScaleMap();
		}
		
		public TextNode(TextNode other):base(other)
		{
			text = other.text;
			linePos = other.LinePos; // The cache is still valid
			hide = other.hide;
		}
		
		/// <summary> Get a copy of the node.
		/// 
		/// </summary>
		/// <returns> a copy of this node
		/// </returns>
		
		public override Node cloneNode()
		{
			return new TextNode(this);
		}
		
		/// <summary>
		/// Generates a log line suitable for logging directly, or for running through a logger.
		/// </summary>
		/// <param name="format"></param>
		/// <param name="clipRect"></param>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override string getLogLine(int format, VMRect clipRect, bool trimmed, com.prirevia.mobile.vm.render.RenderState state)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			if (format == VM.LOGTREEFORMAT_CSV)
			{
				sb.Append("text" + " '" + text + "'" + "\"");
			}
			else
			{
				sb.Append("text" + " '" + text + "' ");
			}
			sb.Append(base.getLogLine(format, clipRect, trimmed, state));
			return sb.ToString();
		}
		//
		// ZoomNode interface.
		//
		
		/// <summary>
		/// Determines if this node is zoomable or not in the prevailing render state.
		/// 
		/// <para>Zoomability is based on the text scales supported by the painter.
		/// 
		/// </para>
		/// </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		/// <returns> <tt>true</tt> if zoomable
		/// </returns>
		
		public override bool isZoomable(com.prirevia.mobile.vm.render.RenderState state)
		{
			double scale = state.ZoomScale;
			bool zoomable = state.Painter.isSupportedTextScale(scale);
			return zoomable;
		}
		
		/// <summary>Determines the size of the node in the prevailing render state.
		/// 
		/// </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void size(com.prirevia.mobile.vm.render.RenderState state)
		{
            // The lock on this node keeps sizing, painting and string measuring from running at
            // once on different threads, since all three change the painter font and the hide
            // flag.
            lock (this) { // One thread sizing, one thread paint, one thread measure String
                // A zoomed state whose text scale the painter cannot render falls back to the base
                // node sizing, which works from a zoom image rather than from measured text.
                if (state.Zoomed && !isZoomable(state))
                {
                    base.size(state);
                    return ;
                }
                //
                // Compute the preferred width for the text
                //
                if (state.Zoomed && zoomImage == null)
                    clearStyle(STYLE_ZOOM_IMAGE, false);
                state.pushCurrentNode(this);
                setupFont(state);
                int textColor = state.TextColor;
                int backColor = state.BackColor;

                // Text drawn in its own background colour is marked hidden once; hide is never
                // cleared, so later colour changes do not bring the text back.
                if (!hide && textColor == backColor)
                {
                    // Should hide the text if the text and background color are the same and the text is visible (is white on white text; is a case that happens)
                    hide = true;
                }
                bool autoWrap;
                // Cells of a table that is not using table layout wrap to a narrow minimum width,
                // so a column can start narrow and grow to fit its content.
                if (Parent != null && Parent.Type == com.prirevia.mobile.vm.Node.TYPE_TABLE_CELL && !Parent.checkStyle(Node.STYLE_TABLE_LAYOUT))
                    autoWrap = true;
                else
                    autoWrap = false;
                int layoutWidth = state.getWidth(this);
                int padding = getPadding(state);
                int desiredWidth;
                int desiredHeight;
                if (Parent != null)
                {
                    if (layoutWidth > 0)
                    {
                        desiredWidth = layoutWidth;
                        // Padding is taken off only when the width can still hold at least one
                        // pixel; for example, with a width of 5 and padding of 2 it is left at 5.
                        if (desiredWidth > 2 * padding + 1)
                        {
                            desiredWidth -= 2 * padding;
                        }
                    }
                    else
                    {
                        desiredWidth = autoWrap?generateMinWrapWidth(state):Parent.getMaxSize(state).x;
                    }
                    desiredHeight = Parent.getMaxSize(state).y;
                }
                else
                {
                    desiredWidth = autoWrap?generateMinWrapWidth(state):getMaxSize(state).x;
                    desiredHeight = getMaxSize(state).y;
                }

                //
                // Get the height of a character to help with sizing.
                //
                VMPoint characterSize = state.Painter.measureString("X");
 
                if (desiredWidth == 0)
                {
                    // Without any width limit, at most 99 characters are measured, so a very long
                    // string does not set a huge preferred width.
                    desiredWidth = getWidth(state.Painter, text.Length > 99 ? text.Substring(0, 99):text);
                }
                if (desiredHeight == 0)
                {
                    desiredHeight = MAX_HEIGHT_IN_CHARACTERS * characterSize.y;
                }
                //
                // Define limits for word wrap processing.
                //

                VMPoint minSize = new VMPoint(characterSize);
                // A wrapping table cell may be as narrow as one character; any other text keeps at
                // least MIN_WIDTH_IN_CHARACTERS character widths.
                minSize.x *= autoWrap ? 1 : MIN_WIDTH_IN_CHARACTERS;
                minSize.y = minSize.y;
                // A fixed layout width is kept as given; the minimum width is applied only when
                // the layout gives no width.
                if (layoutWidth == 0)
                {
                    desiredWidth = System.Math.Max(minSize.x, desiredWidth);
                }
                desiredHeight = System.Math.Max(minSize.y, desiredHeight);
                //
                // Compute the preferred width and height for the text.
                // For text that is too short to benefit from
                // word-wrapping, simply measure the string.
                //
                if (layoutWidth > 0 || text.Length > MIN_WRAPPABLE_WIDTH_IN_CHARACTERS)
                {
                    WordWrapper wrapper = new WordWrapper(this);
                    // The last argument lets the wrapper choose its own width only when the layout
                    // does not fix one.
                    System.String[] lines = wrapper.wrapText(state.Painter, text, desiredWidth, desiredHeight, layoutWidth <= 0);
                    desiredWidth = 0;
                    desiredHeight = 0;
                    for (int i = 0; i < (lines.Length); i++)
                    {
                        VMPoint lineSize = state.Painter.measureString(lines[i]);
                        desiredWidth = System.Math.Max(desiredWidth, lineSize.x);
                        desiredHeight += lineSize.y;
                    }
                }
                else
                {
                    VMPoint stringSize = state.Painter.measureString(text);
                    desiredWidth = stringSize.x;
                    desiredHeight = stringSize.y;
                }
                //
                // Add an arbitrary value for padding.
                //
                setPreferredSize(desiredWidth + (2 * padding), desiredHeight + (2 * padding), state);
                state.popCurrentNode(0);
            }
		}
		
		/// <summary>
		/// Generates a minimum width that will make sure the text will wrap:
		/// the width of the first half of the text, using at most 99 characters.
		/// Short text is simply measured as a whole.
		/// </summary>
		/// <param name="state"> </param>
		/// <returns> </returns>
		private int generateMinWrapWidth(RenderState state)
		{
			// For example, a 40-character string measures its first 20 characters, and a
			// 300-character string measures the first 49 of its first 99.
			int textLength = text.Length;
			if (textLength <= MIN_WRAPPABLE_WIDTH_IN_CHARACTERS)
			{
				return getWidth(state.Painter, text);
			}
			string sample;
			int sampleLength = textLength;
			if (textLength > 99)
			{
				sample = this.text.Substring(0, 99);
				sampleLength = 99;
			}
			else
			{
				sample = this.text;
			}
			return getWidth(state.Painter, sample.Substring(0, sampleLength / 2));
		}
		
		/// <summary>Invoked after the positioning pass, when the size of the node is determined. </summary>
		/// <param name="cx">the width of the node
		/// </param>
		/// <param name="cy">the height of the node
		/// </param>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  onSizeEnd(int cx, int cy, com.prirevia.mobile.vm.render.RenderState state)
		{
		}
		
		/// <summary> Returns the amount of padding to use on a per-scale basis
		/// The maximum padding it will return is 2.
		/// </summary>
		/// <param name="state"> </param>
		/// <returns> </returns>
		public virtual int getPadding(RenderState state)
		{
			// Padding grows with the zoom scale and is capped at 2; for example, scale 0.5 gives
			// 1, scale 1.0 gives 2 and scale 3.0 gives 2.
			return System.Math.Min((int) (state.ZoomScale * 10 * 2) / 10, 2);
		}
		
		/// <summary>Invoked after the positioning pass, when the position of the node is determined. </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  onLayoutEnd(com.prirevia.mobile.vm.render.RenderState state)
		{
			if (checkStyle(STYLE_ZOOM_IMAGE))
				base.onLayoutEnd(state);
			state.pushCurrentNode(this);
			setupFont(state);
			int padding = getPadding(state);
			//
			// If we are the only child of a parent fit ourselves into it.
			//
			if (this.Parent != null && Parent.ChildCount == 1)
			{
				LayoutRect.cx = Parent.LayoutRect.cx;
				LayoutRect.x = 0;
			}
			//
			// Compute width and height constraints
			//
			int maxWidth = (LayoutRect.cx - (2 * padding));
			int maxHeight;
			if (Parent != null)
			{
				maxHeight = Parent.getMaxSize(state).y;
			}
			else
			{
				maxHeight = getMaxSize(state).y;
			}
			VMPoint characterSize = state.Painter.measureString("X");
			if (maxHeight == 0)
			{
				maxHeight = MAX_HEIGHT_IN_CHARACTERS * characterSize.y;
			}
			//
			// Define limits for word wrap processing.
			//
			int singleLineHeight = characterSize.y;
			maxHeight = System.Math.Max(singleLineHeight, maxHeight);
			//
			// Compute the preferred width and height for the text.
			// For text that is too short to benefit from
			// word-wrapping, simply measure the string.
			//
			if (state.getWidth(this) > 0 || text.Length > MIN_WRAPPABLE_WIDTH_IN_CHARACTERS)
			{
				WordWrapper wrapper = new WordWrapper(this);
				// These wrap positions are cached per zoom scale, so paint can rebuild the lines
				// without wrapping the text again.
				int[] lineEnds = wrapper.generateWrapPos(state.Painter, this.text, maxWidth, maxHeight, false);
				// The cache entry is replaced even when lineEnds is null; paint then wraps again
				// from the render rectangle.
				linePos.update(state.ZoomScale, lineEnds);
				if (lineEnds != null)
				{
					System.String[] lines = WordWrapper.generateWrappedStrings(state.Painter, lineEnds, this.text);
					//
					// Change the width of the text node to fit inside the line of text
					// and change the height of the text node to fit all wrapped lines
					// instead of just one line.
					//
					maxHeight = 0;
					for (int i = 0; i < (lines.Length); i++)
					{
						VMPoint sizeOfWrappedString = state.Painter.measureString(lines[i]);
						// maxWidth only grows here; a word wider than the layout widens the node
						// instead of being clipped.
						maxWidth = System.Math.Max(maxWidth, sizeOfWrappedString.x);
						maxHeight += sizeOfWrappedString.y;
					}
				}
			}
			else
			{
				//
				// For text that is too short to benefit from
				// word-wrapping, simply measure the string.
				//
				VMPoint sizeOfString = state.Painter.measureString(this.text);
				maxWidth = sizeOfString.x;
				maxHeight = sizeOfString.y;
			}
			//
			// Set the layout rect final width and height.
			//
			setPreferredSize(maxWidth + (2 * padding), maxHeight + 2 * padding, state);
			//
			// Handle minHeight and minWidth in table cells and tablerows!
			//
			Node tableRow = this.Parent;
			if (tableRow != null && tableRow.Type == Node.TYPE_TABLE_CELL)
			{
				//
				// Set the preferred width to span the tableRow table cell
				// and give the tableRow the correct preferred height.
				//
				tableRow.setPreferredSize(tableRow.LayoutRect.cx, System.Math.Max(maxHeight + 2 * padding, tableRow.LayoutRect.cy), state);
			}
			transferToRenderRect(state.Zoomed);
			if (!checkStyle(STYLE_ZOOM_IMAGE))
				paintZoomImage = null;
			else if (zoomImage != null)
			{
				paintZoomImage = zoomImage;
				// The zoom image is moved to paintZoomImage, so the next sizing pass starts
				// without a zoom image.
				zoomImage = null; // No longer needed.
			}
			// Clearing up the maxsize
			setMaxSize(null);
			state.popCurrentNode(0);
		}
		
		/// <summary>Paints the node to the given display. </summary>
		/// <param name="state">a rendering state in which this node can do its work
		/// </param>
		
		public override void  paint(com.prirevia.mobile.vm.render.RenderState state)
		{
            lock (this) { // One thread sizing, one thread paint, one thread measure String
                if (checkStyle(STYLE_ZOOM_IMAGE))
                {
                    base.paint(state);
                    return;
                }

                if (VM.wouldLog(CLASS, VM.LOG_TRACE))
                    VM.log(CLASS, VM.LOG_TRACE, ToString() + " paint begin");
                state.pushCurrentNode(this);
                setupFont(state); // Sets the fonts based on the scale.
                int padding = getPadding(state);
                //
                // Word-wrap text to fit into the layout rectangle.
                //
                WordWrapper wrapper = new WordWrapper(this);
                System.String[] lines;
                int[] wrapPos;
                // The cached wrap positions are reused only for exactly the same scale after it is
                // turned into a short key; any other scale wraps again from the render rectangle.
                wrapPos = linePos.get_Renamed(state.ZoomScale);
                if (wrapPos != null)
                {
                    lines = WordWrapper.generateWrappedStrings(state.Painter, wrapPos, text);
                }
                else
                {
                    int width = getRenderRect(state).cx - (2 * padding);
                    int height = getRenderRect(state).cy - (2 * padding);
                    lines = wrapper.wrapText(state.Painter, text, width, height);
                }
                //
                // Compute the paint colors for the text.
                //
                int paintTextColor;
                int paintBackColor;
                if (state.Selected)
                {
                    // Selection will override any generated stuff, off course it might clash with search results.
                    paintTextColor = VMColor.SELECTION_TEXT_COLOR;
                    paintBackColor = VMColor.SELECTION_FILL_COLOR;
                }
                else
                {
                    paintTextColor = state.TextColor;
                    paintBackColor = state.BackColor;
                }
                // When the text and background colours match, a matching-text colour that differs
                // from the background is used instead.
                if (paintTextColor == paintBackColor)
                {
                    paintTextColor = (paintBackColor != VMColor.DEFAULT_MATCHING_TEXT_COLOR?VMColor.DEFAULT_MATCHING_TEXT_COLOR:VMColor.ALTERNATE_MATCHING_TEXT_COLOR);
                }
                //
                // For page tagging, we need to know if some text in the
                // string has been tagged or not because we will have to
                // highlight it differently. Each time a tag is encountered,
                // we inverse the colors until we reach the end of the string.
                //
                bool tagged = false;
                string lowerCaseText = null;
                int indexOfTag;
                // The tag search runs on lower-cased text, so TagString is expected to be lower
                // case already.
                if (state.AncestorTagged)
                {
                    lowerCaseText = text.ToLower();
                    indexOfTag = lowerCaseText.IndexOf(state.TagString, 0);
                }
                else
                {
                    indexOfTag = - 1;
                }
                //
                // Fill the background with the correct filling color before we begin the drawing.
                //
                if (paintBackColor != state.BackColor)
                {
                    state.Painter.Color = paintBackColor;
                    state.Painter.fillRect(0, 0, getRenderRect(state).cx, getRenderRect(state).cy);
                }
                state.Painter.BackgroundColor = paintBackColor;
                state.Painter.Color = paintTextColor;

                //
                // Now draw each line of text carefully.
                //
                int linePosY = padding;
                // curStrP counts the characters drawn so far across all lines, so the next tag
                // search in the whole string can start after the text already drawn.
                int curStrP = 0;
                for (int lineno = 0; lineno < lines.Length; lineno++)
                {
                    int totalLineWidth = state.Painter.getWidth(lines[lineno]);
                    int lineHeight = state.Painter.getHeight(lines[lineno]);
                    //
                    // Align the output so that it is (a) left-justified, (b) right-justified,
                    // or (c) centered horizontally.
                    //
                    int linePosX;
                    switch (HorizontalAlign)
                    {
                        case VMRect.ALIGN_RIGHT: 
                            linePosX = getRenderRect(state).cx - (totalLineWidth) - padding; 
                            break;
                        
                        case VMRect.ALIGN_CENTER: 
                            linePosX = (getRenderRect(state).cx - (totalLineWidth)) / 2; 
                            break;
                        
                        case VMRect.ALIGN_LEFT:  
                        default: 
                            linePosX = padding; 
                            break;
                        
                    }
                    //
                    // Print the line, differentiating tagged and untagged
                    // stuff correctly.
                    //
                    if ((indexOfTag != - 1) && (indexOfTag < lines[lineno].Length))
                    {
                        string rest = lines[lineno];
                        do 
                        {
                            string beforeTag = rest.Substring(0, (indexOfTag) - (0));
                            int widthOfbeforeTag = state.Painter.measureString(beforeTag).x;
                            curStrP += drawLinePart(state.Painter, linePosX, linePosY, widthOfbeforeTag, lineHeight, tagged, beforeTag);
                            linePosX += widthOfbeforeTag;
                            rest = rest.Substring(indexOfTag);
                            // indexOfTag is kept relative to the remaining part of the current
                            // line; the first pass goes from the start of the tag to its end, and
                            // the next pass leaves the tagged part.
                            indexOfTag -= beforeTag.Length;
                            tagged = !tagged;
                            if (tagged == true)
                            {
                                //
                                // we are moving inside a tagged part of the string we
                                // need to highlight the known matching part of the
                                // text. This colors will be drawn as a result of calling
                                // drawlinePart function.
                                //
                                // Increment the indexOfTag to show that we've handled
                                // this part of the string.
                                //
                                indexOfTag += state.TagString.Length;
                            }
                            else
                            {
                                //
                                // we are moving out of a tagged part of the string. In
                                // this case, reset the colors since we are not in a
                                // tagged part of the string.
                                //
                                state.Painter.BackgroundColor = paintBackColor;
                                state.Painter.Color = paintTextColor;
                                //
                                // Increment the indexOfTag to show that we've handled
                                // this part of the string
                                //
                                indexOfTag += state.TagString.Length;
                                //
                                // Now try and find another tag position in this line.
                                // If not found, indexOfTag will return -1, which will
                                // break the do-while loop
                                //
                                indexOfTag = lowerCaseText.IndexOf(state.TagString, (curStrP));
                                if (indexOfTag != - 1)
                                {
                                    indexOfTag -= curStrP;
                                }
                            }
                        }
                        while (indexOfTag != - 1 && indexOfTag < rest.Length);
                        //
                        // Now print out the remaining part of the string before just quitting
                        //
                        if (rest.Length > 0)
                        {
                            int widthOfRest = state.Painter.measureString(rest).x;
                            curStrP += drawLinePart(state.Painter, linePosX, linePosY, widthOfRest, lineHeight, tagged, rest);
                        }
                        if (indexOfTag != - 1)
                        {
                            indexOfTag -= rest.Length;
                        }
                    }
                    else
                    {
                        //
                        // This line didn't have any tags but we still need to move curStrP 
                        // because we might still have one on the next line.
                        //
                        curStrP += drawLinePart(state.Painter, linePosX, linePosY, totalLineWidth, lineHeight, tagged, lines[lineno]);
                        if (indexOfTag != - 1)
                        {
                            // Carries the pending tag position over to the next line by
                            // subtracting the length of this line.
                            indexOfTag -= lines[lineno].Length;
                        }
                    }
                    linePosY += lineHeight;
                }

                state.popCurrentNode(0);
                if (VM.wouldLog(CLASS, VM.LOG_TRACE))
                    VM.log(CLASS, VM.LOG_TRACE, ToString() + " paint end");
            }
		}
		
		/// <summary> This function searches the textnode to find the string a user
		/// has searched for
		/// </summary>
		/// <param name="state"> a find state holding the string to search for
		/// </param>
		
		public override void  find(com.prirevia.mobile.vm.render.FindState state)
		{
			if (text != null)
			{
				string str = state.StringToFind;
				// Only the node text is lower-cased, so StringToFind must already be lower case to
				// match.
				if (text.ToLower().IndexOf(str) != - 1)
				{
					state.addFoundNode(this);
				}
			}
		}
		
		/// <summary>Implementation of {@link com.prirevia.mobile.common.ITextSizer} for use
		/// by {@link com.prirevia.mobile.common.WordWrapper} to wrap strings in different
		/// output styles.
		/// 
		/// The <tt>Object</tt> parameter to all these methods is expected to be an instance
		/// of {@link com.prirevia.mobile.vm.IVMPainter}.
		/// 
		/// </summary>
		/// <param name="context"> an instance of IVMPainter
		/// </param>
		/// <param name="line">a sequence of unicode characters to measure
		///
		/// </param>
		/// <seealso cref="com.prirevia.mobile.common.ITextSizer">
		/// </seealso>
		
		public virtual VMPoint measureText(object context, string line)
		{
			IVMPainter painter = (IVMPainter) context;
			return painter.measureString(line);
		}
		
		/// <summary>Implementation of {@link com.prirevia.mobile.common.ITextSizer} for use
		/// by {@link com.prirevia.mobile.common.WordWrapper} to wrap strings in different
		/// output styles.
		/// 
		/// The <tt>Object</tt> parameter to all these methods is expected to be an instance
		/// of {@link com.prirevia.mobile.vm.IVMPainter}.
		/// 
		/// </summary>
		/// <seealso cref="com.prirevia.mobile.common.ITextSizer">
		/// </seealso>
		/// <param name="line">a sequence of unicode characters to measure
		/// </param>
		/// <param name="context"> an instance of IVMPainter
		/// </param>
		/// <returns> the width in pixels of the specified string
		/// </returns>
		
		public virtual int getWidth(object context, string line)
		{
			IVMPainter painter = (IVMPainter) context;
			return painter.getWidth(line);
		}
		
		/// <summary>Implementation of {@link com.prirevia.mobile.common.ITextSizer} for use
		/// by {@link com.prirevia.mobile.common.WordWrapper} to wrap strings in different
		/// output styles.
		/// 
		/// The <tt>Object</tt> parameter to all these methods is expected to be an instance
		/// of {@link com.prirevia.mobile.vm.IVMPainter}.
		/// 
		/// </summary>
		/// <seealso cref="com.prirevia.mobile.common.ITextSizer">
		/// </seealso>
		/// <param name="line">a sequence of unicode characters to measure
		/// </param>
		/// <param name="context"> an instance of IVMPainter
		/// </param>
		/// <returns> the height in pixels of the specified string
		/// </returns>
		
		public virtual int getHeight(object context, string line)
		{
			IVMPainter painter = (IVMPainter) context;
			return painter.getHeight(line);
		}
		
		/// <summary>Setup the font for the correct scale.
		/// 
		/// </summary>
		
		private void  setupFont(com.prirevia.mobile.vm.render.RenderState state)
		{
			double scale = state.ZoomScale;
			// Text is drawn at the zoom scale only when the painter supports that scale; otherwise
			// it uses scale 1.
			if (state.Zoomed && state.Painter.isSupportedTextScale(scale))
				state.Painter.setFont(state.Font, scale);
			else
				state.Painter.setFont(state.Font, 1);
		}
		
		/// <summary>Draw the linepart with the correct highlight. </summary>
		/// <param name="painter"> A Painter.
		/// </param>
		/// <param name="x">- X Position
		/// </param>
		/// <param name="y">- Y Position
		/// </param>
		/// <param name="cx">- Width
		/// </param>
		/// <param name="cy">- Height
		/// </param>
		/// <param name="isHighlight">- whether this has been tagged.
		/// </param>
		/// <param name="linePart">- String to print
		/// </param>
		/// <returns> the length of the line
		/// </returns>
		
		private int drawLinePart(IVMPainter painter, int x, int y, int cx, int cy, bool isHighlight, string linePart)
		{
			if (isHighlight)
			{
				painter.Color = VMColor.HIGHLIGHT_BACK_COLOR;
				painter.fillRect(x, y, cx, cy);
				painter.BackgroundColor = VMColor.HIGHLIGHT_BACK_COLOR;
				painter.Color = VMColor.HIGHLIGHT_TEXT_COLOR;
			}
			if (!hide)
			{
				painter.drawString(x, y, linePart);
			}
			// Returns the number of characters, not pixels, so paint can advance curStrP through
			// the string.
			return linePart.Length;
		}
		
		private string generateTestString(int numChars)
		{
			char[] testStr = new char[numChars];
			for (int i = 0; i < numChars; i++)
			{
				testStr[i] = 'X';
			}
			return System.String.Intern(new System.String(testStr));
		}
	}
	
	/// <summary>
	/// Maps a scale, stored in a short, to wrap positions. Very high and low values will not be mapped.
	/// </summary>
	
	sealed class ScaleMap
	{
		/// <summary>
		/// Scales are stored as short keys of scale times 10000 cast to short, so only scales up to
		/// about 3.27 keep a distinct key; for example, 1.5 becomes 15000.
		/// </summary>
		private const int FACTOR = 10000;
		
		private short[] keys;
		private int[][] pos;

	    /// <summary>
	    /// put always appends; update is what replaces the entry for an existing key.
	    /// </summary>
	    public void put(double key, int[] p)
		{
			short k = (short) (key * FACTOR);
			if (keys == null)
			{
				keys = new short[]{k};
				pos = new int[][]{p};
			}
			else
			{
				short[] keyT = new short[keys.Length + 1];
				System.Array.Copy(keys, 0, keyT, 0, keys.Length);
				keyT[keys.Length] = k;
				keys = keyT;
				
				int[][] posT = new int[pos.Length + 1][];
				System.Array.Copy(pos, 0, posT, 0, pos.Length);
				posT[pos.Length] = p;
				pos = posT;
			}
		}
		
		public int[] get_Renamed(double key)
		{
			if (keys == null)
			{
				return null;
			}
			short k = (short) (key * FACTOR);
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] == k)
				{
					return pos[i];
				}
			}
			return null;
		}

        public void update(double key, int[] p)
		{
			short k = (short) (key * FACTOR);
			if (keys == null)
			{
				put(key, p);
			}
			else
			{
				for (int i = 0; i < keys.Length; i++)
				{
					if (keys[i] == k)
					{
						pos[i] = p;
						return ;
					}
				}
				put(key, p);
			}
		}
	}
}
