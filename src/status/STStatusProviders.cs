namespace com.prirevia.mobile.status {
	using System;
	using System.Text;
	using com.prirevia.mobile.xml;
	/// <summary>
	/// Status provider that combines many components together
	/// </summary>
	public class STStatusProviders

	{
		private static object lock_Renamed = new object();
		/// <summary>
		/// Weak references, so a provider that is no longer used elsewhere drops out of the list by
		/// itself. Grows by 5 when full.
		/// </summary>
		private WeakReference[] l = new WeakReference[10];


		/// <summary>
		/// Singleton instance.
		/// </summary>
		private static STStatusProviders instance = new STStatusProviders();
		public static STStatusProviders Instance {
			get {
				return instance;
			}
		}
	    
		/// <summary>
		///  Instances of this class compose the table.
		/// </summary>
		private class Entry : WeakReference
		{
			public string name;
			public IStatusProvider provider { get { return (IStatusProvider)Target; } }

			/// <summary>
			/// Construct a complete entry composed of a status provider instance, and its
			/// associated component name.
			/// </summary>
			public Entry(string name, IStatusProvider provider) : base(provider)
			{
				this.name = name;
			}
		}		
	

		/// <summary>
		/// Get a status listing combing together information from all available status providers.
		/// Each component will appear in the status data separately.
		/// 
		/// The document contains status for embedded components in this format:
		///  &lt;component name='...'&gt;
		///  [component status inline]
		///  &lt;/component&gt;
		/// </summary>
		public virtual string Status {
			get {
				// The lock guards l, which add and remove may replace or change.
				lock (lock_Renamed) {
					StringBuilder b = new StringBuilder();

					b.Append("<status>\n");				
					for (int i = 0; i < l.Length; i++){
						if (l[i] != null) {
							Entry e = (Entry)l[i];
							IStatusProvider p = e.provider;
							// Collected entries are cleared here so their slots can be reused.
							if (p == null) {
								l[i] = null;
							}	else {
								b.Append("<component name='");
								b.Append(e.name);
								b.Append("'>\n");
								// A provider that throws shows up as an escaped error element
								// instead of breaking the whole listing.
								try {							
									b.Append(p.Status);
								}catch (Exception ex) {
									b.Append("<error>");
									b.Append(XMLHelper.encodeXml(ex.ToString()));
									b.Append("</error>");
								}finally {
									b.Append("\n</component>\n");
								}							
							}
						}					
					}				
					b.Append("\n</status>\n");
					return b.ToString();
				}
			}
		}
	    
		/// <summary>
		/// Add a status provider to the status listings
		/// </summary>
		public virtual void addProvider(string componentName, IStatusProvider provider) {
			// Null names or providers are ignored. A repeated add gives another entry.
			if ((componentName == null) || (provider == null)) {
				return;
			}
			
			// The entry holds the provider weakly, so it drops out once the provider is no
			// longer used elsewhere.
			STStatusProviders.Entry e = new Entry(componentName, provider);

			lock (lock_Renamed) {
				for (int i = 0; i < l.Length; i ++) {
					if (l[i] == null) {
						l[i] = e;
						return;
					}

					//reuse expired references
					if (l[i].Target == null) {
						l[i] = e;
						return;
					}
				}
						
				// ensure there's enough space to add a new provider
				WeakReference[] temp = new WeakReference[l.Length + 5];
				System.Array.Copy(l, 0, temp, 0, l.Length);
				temp[l.Length] = e;
				l = temp;
			}
		}

		/// <summary>
		/// Remove any status provider from this listing.
		/// </summary>
		public virtual void removeProvider(IStatusProvider provider) {
			// Removes every entry for this provider and clears collected slots.
			if (provider == null) {
				return;
			}
			lock (lock_Renamed) {
				for (int i = 0; i < l.Length; i++) {
					if (l[i] != null) {
						Entry e = (Entry) l[i];
						IStatusProvider p = e.provider;

						//remove from list if garbage collected OR if it is the given provider
						if (p == null || p == provider) {
							l[i] = null;
						}
					}
				}
			}
		}	    
	}
}
