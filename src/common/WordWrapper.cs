using System;
using com.prirevia.mobile.vm;
using com.prirevia.mobile.vm.render;
using SupportClass = cogmobconv.SupportClass;

namespace com.prirevia.mobile.common{

/// <summary> A WordWrapper class takes a string and breaks it onto multiple lines or
/// "wraps" it to a certain width without chopping any words. It will only break at
/// existing spaces in the string. A string with no spaces will not be able to wrap.
/// <p>
/// This is used to format one or more lines of a report to a specific width.
/// </p>
/// </summary>
public partial class WordWrapper {
    /// <summary> Creates a wordWrapper.</summary>
    public WordWrapper(ITextSizer textMetrics) {
        InitBlock();
        this.textMetrics = textMetrics;
    }



    /**
    * Overloaded version of wrapText that does not support allowGrow
    * Equivant to wrapText(text, maxWidth, maxHeight, false);
    * 
    * @param text The string to be wrapped into an array of strings
    * @param maxWidth The width in pixels that each string in the array must not exceed
    * @param maxHeight The height in pixels that the output must always be less than or equal to
    * @return A String[] full of wrapped strings
    */
    public virtual String[] wrapText(Object context, String text, int maxWidth, int maxHeight) {
        return wrapText(context, text, maxWidth, maxHeight, false);
    }


    /**
    * Given an unwrapped string or just a few words, wrap a String[] of wrapped strings
    * Use this instead of the wrapLine function for text that you don't know wraps cleanly or not
    * 
    * @param text The string to be wrapped into an array of strings
    * @param maxWidth The width in pixels that each string in the array must not exceed
    * @param maxHeight The height in pixels that the output must always be less than or equal to
    * @param allowGrow allows the widest word to determine whether the wrapped lines exceed maxWidth
    * @return A String[] full of wrapped strings
    */
    public virtual String[] wrapText(Object context, String text, int maxWidth, int maxHeight, bool allowGrow) {
        int[] wrapPos = generateWrapPos(context, text, maxWidth, maxHeight, allowGrow);
        return generateWrappedStrings(context, wrapPos, text);
    }



    /**
    * Given an unwrapped string or just a few words, find the wrap positions
    * Use this instead of the wrapLine function for text that you don't know wraps cleanly or not
    * 
    * @param text The string to be broken down
    * @param maxWidth The width in pixels that each string in the array must not exceed
    * @param maxHeight The height in pixels that the output must always be less than or equal to
    * @param allowGrow allows the widest word to determine whether the wrapped lines exceed maxWidth
    * @return A String[] full of wrapped strings
    */
    public virtual int[] generateWrapPos(Object context, String text, int maxWidth, int maxHeight, bool allowGrow) {
        // The returned array holds the ellipsis position first, then start/end pairs for each
        // line; -1 in slot 0 means no "..." is needed.
        int usedLength = 0;
        int totalLength = (text == null)?0: text.Length;

        IntVector wrapPos = new IntVector(2);
        if (allowGrow) {
            // With allowGrow the widest word may push the width past maxWidth so that no word is
            // split.
            maxWidth = calcFinalWidth(context, text, maxWidth, maxHeight);
        }

        usedLength = generateWrapPos(context, text, maxWidth, maxHeight, totalLength, usedLength, wrapPos);
        int[] nWrapPos;

        if (wrapPos.length() > 0) {
            
            // check to see if we need a "..."
            // we need "..." for:
            // - the last output string
            //   - we're out of room, but there is some left on the line
            //     - <new impl> we don't have a "..." (that is somewhat arbitrary though)
            // - the next output string
            //   - just add it.

            // in stead of re-running a lot of confusing code we're just going to patch

            // if we have a dummy wrap position that's meant to indicate that we don't
            // have enough room in the first output string for the "...", we can atleast
            // use it for the second, if it exists.
            
            // find the wrap positions of the second to last and last
            int i = wrapPos.length() - 1;
            // Pairs are start,end, so index i is the end of the last line and i-1 its start.
            int last = wrapPos.get_Renamed(i - 1);
            int end = wrapPos.get_Renamed(i);
            
            // we would need a "...", so we may need to possibly remove characters to 
            // fit the "..." on the next string.
            // <new impl> we are always going to include one character to make sure
            // we don't have an empty string.
            
            String last_string = text.Substring(last, (end) - (last));

            // is a wrap needed on the (final result) if we're not aggressive
            int line_end = -1;

            String dots = "...";
            int dots_width = textMetrics.getWidth(context, dots);
            // Text remains past the last wrapped line, so the last line gets a "..." marker when
            // it fits.
            if(usedLength < totalLength) { 
                // if we don't allow grown then maxWidth has to be bigger than dots_width
                // otherwise we should not fudge a bit to make maxWidth fit
                // we are in the canGrow situation
                // if we are allowed to render the report in MORE than the provided maxWidth
                // then the width of 'last_string' plays a big role. if it's smaller than 
                // maxWidth it does not matter
                // we are in here when we are 'not' in the canGrow situation BUT still maxWidth
                // is bigger that the dots_width
                if (allowGrow ||
                    (maxWidth >= dots_width && !allowGrow)) {
                    int string_width = textMetrics.getWidth(context, last_string);
                    // Line plus dots fits, so the dots go straight after the line end.
                    if(string_width + dots_width <= maxWidth) {
                        line_end = end;
                    }else if(last_string.Length > dots.Length) {
                        // really the width of the string, plus the dots for the size of the string
                        // is greater than the space that we have.
                        if(textMetrics.getWidth(context, text.Substring(last, 1)) + dots_width > maxWidth) {
                            // well, we have to leave one character in here
                            line_end = last + 1;
                            wrapPos.set_Renamed(i, line_end);
                        }else {
                            // we're smaller than maxWidth at this point
                            line_end = end - 1;
                            while (textMetrics.getWidth(context, text.Substring(last, line_end - last)) + dots_width > maxWidth) {
                                line_end--;
                            }
                            // Shortens the last line so the dots take the place of the trimmed
                            // characters.
                            wrapPos.set_Renamed(i, line_end);
                        }
                    }else {
                        if(wrapPos.length() > 3) {
                            line_end = last;
                            // The last line is too short to hold the dots, so its pair is blanked
                            // with -1 and the dots go after the line before it.
                            wrapPos.set_Renamed(i, -1);
                            wrapPos.set_Renamed(i - 1, -1);
                        }
                    }
                }
            }

            // Slot 0 carries line_end; the wrap pairs follow from slot 1.
            nWrapPos = new int[wrapPos.length() + 1];
            nWrapPos[0] = line_end;

            for(int j = 0; j < wrapPos.length(); j++) {
                nWrapPos[j + 1] = wrapPos.get_Renamed(j);
            }
        } else {
            nWrapPos = new int[0];
        }
        return nWrapPos;
    }

    /**
    * Cuts the text into the lines whose positions generateWrapPos found: the pairs from slot 1
    * are each line's start and end, a pair of -1 is left out, and a slot 0 other than -1 puts
    * "..." after the last line.
    */
    public static String[] generateWrappedStrings(Object context, int[] wrapPos, String text) {
        System.Collections.ArrayList lines = new System.Collections.ArrayList();
        for (int i = 1; i + 1 < wrapPos.Length; i += 2) {
            if (wrapPos[i] >= 0) {
                lines.Add(text.Substring(wrapPos[i], wrapPos[i + 1] - wrapPos[i]));
            }
        }
        if (wrapPos.Length > 0 && wrapPos[0] >= 0 && lines.Count > 0) {
            lines[lines.Count - 1] = (String) lines[lines.Count - 1] + "...";
        }
        return (String[]) lines.ToArray(typeof(String));
    }

    private int generateWrapPos(Object context, String text, int maxWidth, int maxHeight, int totalLength, int usedLength, IntVector wrapPos) {
        WrapPoint wp = new WrapPoint();
        int totalLength2 = 0;
        int i = 0;

        while (i < totalLength) {
            // Leading spaces and newlines are skipped; trailing whitespace counts as used so it
            // does not trigger a "...".
            while (i < totalLength && (text[i] == ' ' || text[i] == '\n')) {
                if (i == totalLength - 1) {
                    usedLength = totalLength;
                }

                i++;
            }

            if (i >= totalLength) {
                break;
            }

            if (i == 0) {
                wp.wrappedLine = text;
            } else {
                wp.wrappedLine = text.Substring(i);
            }

            // find a wrap point in the complete string
            WrapPoint wp_ = findWrapPoint(wp, context, maxWidth, wp.wrappedLine, true);

            // if could not find any breaks on whole words then try making breaks anywhere
            if (wp_ == null) {
                // Second pass breaks inside words; it never returns null, so wp_ is always set
                // below.
                wp_ = findWrapPoint(wp, context, maxWidth, wp.wrappedLine, false);
            }

            if (wrapPos.length() > 0 && totalLength2 + wp_.size_y > maxHeight) {
                break;
            }

            totalLength2 += wp_.size_y;
            wrapPos.add(i);
            // End is exclusive: endIndex is the last included character offset from i.
            wrapPos.add((i + wp_.endIndex) + 1);
            usedLength = (i + wp_.endIndex) + 1;
            i += (wp_.endIndex + 1);
        }

        return usedLength;
    }

    private int calcFinalWidth(Object context, String text, int maxWidth, int maxHeight) {
        if (text == null || text.Length == 0) {
            return maxWidth;
        }

        String[] words = CMStringHelper.parseWords(text);

        // find the longest word in the given string, which will
        // determine the max width this paragraph can have.  Freaky....
        int max = 0;
        int max_i = 0;
        for (int i = 0; i < words.Length; i++) {
            if (words[i].Length >= max) {
                max_i = i;
                max = words[i].Length;
            }
        }

        // The widest word is measured in pixels, but chosen by character count; on equal counts
        // the later word wins.
        return System.Math.Max(textMetrics.getWidth(context, words[max_i]), maxWidth);
    }

    // <param name="wp">the wrap point of the previous line. this can be assumed to
    //                  always point to where the new line starts
    // <param name="context">vm context
    // <param name="line">the text we're planning to print at most 'wp.wrappedLine'
    // <param name="maxWidth">maximum width available for printing
    private WrapPoint findWrapPoint(WrapPoint wp, Object context, int maxWidth, String line, bool breakOnlyAtWords) {

        bool lastCharNonSpace = false;

        // The best WP so far, measured in string of text
        WrapPoint best_wp = new WrapPoint();
        int last_found_wrappable_pos = -1;

        // look for a place in the string to break into two lines
        
        for (int i = 0; i < line.Length; i++) {
            // don't even try breaks at white space.
            if (line[i] != ' ' && line[i] != '\n') {
                // if we have to break only at words, allow breaking at
                // the last character of the word (= a char that has a
                // space behind it) or if the string can't break into at
                // least one word simply break up a giant word
                if (lastCharNonSpace || !breakOnlyAtWords || i >= line.Length - 1 || line[i + 1] == ' ' || line[i + 1] == '\n') {
                    // <new impl>
                    //   make the substring of the string of the line up to this point, and
                    //   size it directly.

                    best_wp.wrappedLine = line.Substring(0, (i + 1) - (0));
                    best_wp.size_x = textMetrics.getWidth(context, best_wp.wrappedLine);

                    // if the width exceeds the max then use the previous wrap position
                    if (best_wp.size_x > maxWidth || i == line.Length - 1) {

                        // if there is a newline, break there
                        int newlineIndex = wp.wrappedLine.IndexOf('\n');
                        // A newline always ends the line, even when more text would fit.
                        if (newlineIndex >= 0) {
                            wp.endIndex = newlineIndex - 1;
                        }else if (best_wp.size_x > maxWidth) {
                            // else if we are just too big, see if we can get at least something, if
                            // we're not too big, then there doesn't seem to be a point in finding
                            // a smaller breaking point.
                            if (last_found_wrappable_pos == -1) {
                                // well, there's 'definitely' nothing like trying to find
                                // a smaller size, because not even a single character fits,
                                // so shrink the string from its end until it fits.
                                for (int ii = line.Length - 1; (ii >= 0); ii--) {

                                    if (line[i] != ' ' && line[i] != '\n') {
                                        // we have really no good measure in the width the textMetrics
                                        // reports so we'll just re-measure till we find something that fits.


                                        best_wp.wrappedLine = line.Substring(0, (ii + 1) - (0));
                                        best_wp.size_x = textMetrics.getWidth(context, best_wp.wrappedLine);

                                        if (best_wp.size_x <= maxWidth) {
                                            wp.endIndex = ii;
                                            break;
                                        }
                                    }
                                }
                            } else {
                                // Falls back to the last word end that still fitted.
                                wp.endIndex = last_found_wrappable_pos;
                            }
                        } else {
                            wp.endIndex = i;
                        }

                        // Height is measured on the whole remaining text held in wp, not only the
                        // kept part.
                        wp.size_y = textMetrics.getHeight(context, wp.wrappedLine);
                        return wp;
                    } else {
                        // if we can hold more in the next break use 'this' position and size
                        wp = best_wp.copy();
                        // clear the original, we are going to reuse it.
                        // we do this because we have to remember the 'last_valid_breaking_position'
                        // which will include a space at the end.
                        best_wp.clear();
                        // Remembers this fitting break so an overflow later can return to it.
                        last_found_wrappable_pos = i;
                        lastCharNonSpace = false;
                    }
                }

            }
        }
        
        if (last_found_wrappable_pos >= 0) {
            // The text ended in spaces or newlines after a fitting break: keep that break, but a
            // newline still ends the line first, as it does above.
            int newlineIndex = wp.wrappedLine.IndexOf('\n');
            wp.endIndex = (newlineIndex >= 0) ? newlineIndex - 1 : last_found_wrappable_pos;
            wp.size_y = textMetrics.getHeight(context, wp.wrappedLine);
            return wp;
        }

        // here we have not found a breaking position at all which fits
        // so we'll just return NULL and let the caller deal with it.
        // Either by trying to find a 'smaller' breaking position, or by
        // some other means
        // we have found nothing. we're either going to recurse, or if we are
        // not allow to break anywhere but at words, we're just going to make-do
        // with what we have.
        if(breakOnlyAtWords) {
            if (VM.wouldLog(CLASS, LogLevel.WARN)) {
                VM.log(CLASS, LogLevel.WARN, "not enough width to wrap a single word");
            }
            return null;
        }

        if (VM.wouldLog(CLASS, LogLevel.WARN)) {
            VM.log(CLASS, LogLevel.WARN, "not enough width to wrap even a single character");
        }

        if (line.Equals("\n")) {
            wp.wrappedLine = "";
            wp.size_x = 0;
            // A lone newline yields an empty line and skips past it.
            wp.endIndex = 1; // skip this one
        } else {
            // Not even one character fits, so one character is forced to keep the caller moving
            // forward.
            wp.wrappedLine = line.Substring(0, 1);
            wp.size_x = textMetrics.getWidth(context, wp.wrappedLine);
        }

        wp.size_y = textMetrics.getHeight(context, wp.wrappedLine);
        return wp;
    }

    /// <summary>
    /// Result of one line search: endIndex is the offset of the last character kept.
    /// </summary>
    private sealed class WrapPoint {
        public int endIndex;
        public String wrappedLine;
        public int size_x;
        public int size_y;
            
        public WrapPoint copy() {
            WrapPoint wp = new WrapPoint();
            wp.endIndex = endIndex;
            wp.wrappedLine =  wrappedLine;
            wp.size_x = size_x;
            wp.size_y = size_y;
            return wp;
        }

        public void clear() {
            endIndex = 0;
            wrappedLine = null;
            size_x = 0;
            size_y = 0;
        }
    }

	private System.Type CLASS;
	private void  InitBlock() {CLASS = typeof(WordWrapper);}
	private ITextSizer textMetrics;
}
}
