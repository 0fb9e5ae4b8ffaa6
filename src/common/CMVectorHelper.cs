using System;
using SupportClass = cogmobconv.SupportClass;

namespace com.prirevia.mobile.common{

public sealed class CMVectorHelper{
    /**
    * CRITICAL PERFORMANCE ROUTINE
    * 
    * This is a quick convenience tool for ArrayLists where this
    * routine will make sure the ArrayList has enough capacity to support
    * the setting of the size parameter
    * 
    * It will, using a 2^n scheme make sure there is enough space and then
    * actually set the length
    * 
    * @param v ArrayList to set size on
    * @param size what to set the size to
    */
    public static void smartSetSize(System.Collections.ArrayList v, int size) {
	    if(size >= v.Capacity) {
		    // Capacity doubles from at least 1; e.g. capacity 4 and size 9 gives 8, then 16.
		    int c = System.Math.Max(1, 2*v.Capacity);
		    while(c < size)
			    c *= 2;
		    SupportClass.IListSupport.EnsureCapacity(v, c);
	    }
	    SupportClass.SetCapacity(v, size);
    }

    /**
    * growBeforeAppend - given an ArrayList will double its capacity if it is full.
    * @param v ArrayList to grow
    */
    public static void growBeforeAppend(System.Collections.ArrayList v) {
        // Doubling an empty list with capacity 0 leaves capacity 0.
        if(v.Capacity == v.Count) {
            SupportClass.IListSupport.EnsureCapacity(v, v.Count * 2);
        }
    }

    /// <summary>
    /// Copies element by element; null in gives null out.
    /// </summary>
    public static int[] cloneIntVector(int[] other) {
	    int[] ret;
	    if(other == null) 
		    ret = null;
	    else {
		    ret = new int[other.Length];
		    for(int i = 0; i < other.Length; i++)
			    ret[i] = other[i];
	    }
	    return ret;
    }

}
}
