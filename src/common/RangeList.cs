namespace com.prirevia.mobile.common
{
    using System.Text;
    using System.Collections;

    /// <summary> This is a set of sorted numeric values. Values are added
    ///  and removed. The set is automatically kept in sorted order.
    ///  And the set has an associated string format.
    ///  
    /// </summary>
    public class RangeList
    {
        /// <summary>
        /// Formats as comma-separated items and ranges, for example 1,3-5,9.
        /// </summary>
        virtual public string String
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int i = 0, n = ranges.Count; i < n; i++)
                {

                    if (i != 0)
                    {
                        sb.Append(',');
                    }

                    Range range = getRange(i);
                    if (range.start == range.stop)
                    {
                        sb.Append(System.Convert.ToString(range.start));
                    }
                    else
                    {
                        sb.Append(System.Convert.ToString(range.start));
                        sb.Append('-');
                        sb.Append(System.Convert.ToString(range.stop));
                    }
                }

                return sb.ToString();
            }
            
        }

        internal ArrayList ranges; // the vector of Ranges

        public RangeList()
        {
            ranges = ArrayList.Synchronized(new ArrayList(10));
        }

        public virtual bool contains(int item)
        {
            int index = findRangeWithItem(item);
            return index != - 1;
        }

        /// <summary>
        /// compress then joins the new single-item range with any neighbour that overlaps or is
        /// adjacent, for example 4 added to 3-3 and 5-7 gives 3-7.
        /// </summary>
        public virtual void  add(int item)
        {
            // If this item is already in a range, return
            // quietly without adding it.

            int index = findRangeWithItem(item);
            if (index != - 1)
            {
                return ;
            }

            // Find the location where this new range
            // should be added to keep the list sorted.
            // Create a degenerate Range for this
            // item, and insert the Range in the list.

            index = findInsertionPoint(item);
            Range s = new Range(this, item, item);
            ranges.Insert(index, s);

            compress();
        }

        /// <summary>
        /// Returns without a change only when both ends already lie in the same range.
        /// </summary>
        public virtual void  add(int start, int stop)
        {
            // If the start is greater than the stop, swap
            // the values.

            if (stop < start)
            {
                int t = start;
                start = stop;
                stop = t;
            }

            // If both ends of this range are already in one range
            // of this set, return quietly without adding this set.

            int index1 = findRangeWithItem(start);
            int index2 = findRangeWithItem(stop);
            if (index1 != - 1 && index1 == index2)
            {
                return ;
            }

            // Find the location where this new range
            // should be added to keep the list sorted.

            int index = findInsertionPoint(start);
            Range range = new Range(this, start, stop);
            ranges.Insert(index, range);

            compress();
        }

        public virtual void  remove(int item)
        {
            // Find the range containing this item.
            // If nothing is found, return.

            int index = findRangeWithItem(item);
            if (index == - 1)
            {
                return ;
            }

            // Found a range containing this item.
            // Adjust this range, or split it in two.

            Range oldRange = getRange(index);
            // A single-item range such as 5-5 becomes 6-5 here and is removed by the degenerate
            // check below.
            if (oldRange.start == item)
            {
                oldRange.start += 1;
            }
            else if (oldRange.stop == item)
            {
                oldRange.stop -= 1;
            }
            else
            {
                // Splitting 3-7 at 5 gives 3-4 and 6-7.
                Range range1 = new Range(this, oldRange.start, item - 1);
                Range range2 = new Range(this, item + 1, oldRange.stop);
                ranges[index] = range1;
                ranges.Insert(index + 1, range2);
            }

            // Check to see if the changed range is degenerate,
            // and remove it if needed.

            oldRange = getRange(index);
            if (oldRange.start > oldRange.stop)
            {
                ranges.RemoveAt(index);
            }
        }

        /// <summary>
        /// Replaces the whole set; a null or empty string clears it, and unparsable numbers throw
        /// from Int32.Parse.
        /// </summary>
        public virtual void  parseString(string string_Renamed)
        {
            ArrayList newRanges = ArrayList.Synchronized(new ArrayList(10));

            if (string_Renamed == null || string_Renamed.Length == 0)
            {
                ranges = newRanges;
                return ;
            }

            int offset = 0;
            // The search starts at offset + 1, so a comma at the very start of a section is kept
            // in that section.
            int marker = string_Renamed.IndexOf(',', offset + 1);
            while (marker != - 1)
            {
                string section = string_Renamed.Substring(offset, (marker) - (offset));
                Range range = parseRange(section);
                if (range != null)
                {
                    CMVectorHelper.growBeforeAppend(newRanges);
                    newRanges.Add(range);
                }
                offset = marker + 1;
                marker = string_Renamed.IndexOf(',', offset + 1);
            }

            if (offset < string_Renamed.Length)
            {
                string section = string_Renamed.Substring(offset);
                Range range = parseRange(section);
                if (range != null)
                {
                    newRanges.Add(range);
                }
            }

            newRanges.Sort(new RangeComparer());
            ranges = newRanges;
            // Parsed ranges are sorted by start, so compress merges any that overlap or touch.
            compress();
        }

        private Range parseRange(string section)
        {
            if (section == null)
            {
                return null;
            }

            section = section.Trim();
            int length = (section.Length);
            if (length == 0)
            {
                return null;
            }

            Range range;
            // The first '-' is taken as the separator, so a negative start such as "-3" cannot be
            // parsed.
            int offset = section.IndexOf('-');
            if (offset == - 1)
            {
                int number = System.Int32.Parse(section);
                range = new Range(this, number, number);
            }
            else
            {
                int startNumber = System.Int32.Parse(section.Substring(0, (offset) - (0)));
                int stopNumber = System.Int32.Parse(section.Substring((offset + 1)));

                // A reversed pair such as "7-3" is kept as it is, unlike add(start, stop), which
                // swaps the values.
                range = new Range(this, startNumber, stopNumber);
            }

            return range;
        }

        private Range getRange(int i)
        {
            return (Range) ranges[i];
        }

        /// <summary>
        /// Stops early once a range starts past the item, which relies on the list being sorted.
        /// </summary>
        private int findRangeWithItem(int item)
        {
            for (int i = 0, n = ranges.Count; i < n; i++)
            {
                Range range = getRange(i);
                if (item >= range.start && item <= range.stop)
                {
                    return i;
                }
                else if (range.start > item)
                {
                    break;
                }
            }

            return - 1;
        }

        /// <summary>
        /// Returns the index of the first range whose start is at least the item, or Count when
        /// there is none.
        /// </summary>
        private int findInsertionPoint(int item)
        {
            int n = ranges.Count;
            int i;
            for (i = 0; i < n; i++)
            {
                Range range = getRange(i);
                if (item <= range.start)
                {
                    break;
                }
            }

            return i;
        }

        private void  compress()
        {
            // If the list is degenerate (no items or
            // one range exactly), just return.

            Range range1;

            int n = ranges.Count;
            ArrayList tempVector = ArrayList.Synchronized(new ArrayList(n));
            bool compressDone = false;

            if (n <= 1)
            {
                return;
            }

            // There are at least two ranges. Loop
            // through the ranges and join two ranges
            // together if the first item in one range
            // and the last item of the preceding group
            // overlap or are adjacent.

            range1 = getRange(0);
            tempVector.Add(range1);

            for (int i = 1; i < n; i++)
            {
                Range r = getRange(i);

                // Ranges that overlap or touch are merged; for example 1-3 and 4-6 become 1-6.
                if (r.start <= range1.stop + 1)
                {
                    // overlapping numbers
                    range1.stop = System.Math.Max(range1.stop, r.stop);
                    compressDone = true;
                }
                else
                {
                    // grab the new Range if any
                    tempVector.Add(r);
                    range1 = r;
                }
            }

            // put the new vector of ranges in the list
            // but first check if any compression was done.
            // No sense in creating a new vector for nothing!
            if (compressDone)
            {
                // When nothing was merged the old list is kept as it is, so the merged ranges are
                // only stored on a change.
                ranges = tempVector;
            }
        }

        private class RangeComparer : IComparer
        {
            public int Compare(object a, object b)
            {
                return ((Range) a).start.CompareTo(((Range) b).start);
            }
        }

        private class Range
        {
            private void InitBlock(RangeList enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public RangeList Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }
                
            }

            private RangeList enclosingInstance;
            public int start;
            public int stop;

            public Range(RangeList enclosingInstance, int start, int stop)
            {
                InitBlock(enclosingInstance);
                this.start = start;
                this.stop = stop;
            }
        }
    }
}
