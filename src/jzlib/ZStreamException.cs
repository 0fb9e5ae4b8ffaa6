/*
 * An IOException subtype, serializable, built with no message or with one.
 */
using System;
using System.IO;

namespace com.prirevia.mobile.jzlib {
	[Serializable]
	public class ZStreamException : IOException {
		public ZStreamException() : base() {
		}
 
		public ZStreamException(String s) : base(s) {
		}
	}
}
