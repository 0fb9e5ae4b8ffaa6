using System;
using System.Collections;
using System.Text;
using com.prirevia.mobile.common;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.prompts
{
	/// <summary>
	/// A data source sign-on prompt. It is answered with the name of one of its saved sign-ons,
	/// or with a user name and password (a two-element string array).
	/// </summary>
	public class PDataSource : Prompt
	{
		private String connectionName;
		private String connectionSearchPath;
		private bool connectionSelected;
		private ArrayList signons = ArrayList.Synchronized(new ArrayList(10));
		
		public PDataSource()
		{
		}
		
		public override String Tag
		{
			get
			{
				return "PDataSource";
			}
			
		}
		public virtual String ConnectionName
		{
			get
			{
				return connectionName;
			}
			
			set
			{
				connectionName = value;
			}
			
		}
		public virtual String ConnectionSearchPath
		{
			get
			{
				return connectionSearchPath;
			}
			
			set
			{
				connectionSearchPath = value;
			}
			
		}
		public virtual bool ConnectionSelected
		{
			get
			{
				return connectionSelected;
			}
			
			set
			{
				connectionSelected = value;
			}
			
		}
		
		public override int type()
		{
			return Prompt.DATASOURCE;
		}
		
		public static Signon createSignon()
		{
			return new Signon();
		}
		
		public virtual void  addSignon(Signon signon)
		{
			signons.Add(signon);
		}
		
		/// <returns> the names of the saved sign-ons, in arrival order.
		/// </returns>
		public virtual String[] listSignons()
		{
			String[] retVal = new String[signons.Count];
			for (int i = 0; i < retVal.Length; i++)
				retVal[i] = ((Signon) signons[i]).Name;
			return retVal;
		}
		
		private Signon findSignon(String name)
		{
			for (int i = 0; i < signons.Count; i++)
			{
				Signon s = (Signon) signons[i];
				if (s.Name.Equals(name))
					return s;
			}
			return null;
		}
		
		/// <summary>
		/// A sign-on name must be one of the saved sign-ons; a required prompt answered with user
		/// and password needs a user name.
		/// </summary>
		public override bool isAcceptable(Object value_Renamed)
		{
			if (isNull(value_Renamed))
			{
				if (Required)
					throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
				return true;
			}
			if (value_Renamed is String)
			{
				if (findSignon((String) value_Renamed) == null)
					throw new CMException(CMErrors.VALIDATE_INVALID_SELECTION, new String[]{Label});
				return true;
			}
			if (!(value_Renamed is String[]))
				throw new System.ArgumentException("Must be instance of String or String[]");
			if (Required && isEmpty(((String[]) value_Renamed)[0]))
				throw new CMException(CMErrors.VALIDATE_REQUIRED, new String[]{Label});
			return true;
		}
		
		public override Object createAcceptableValueFromString(String s)
		{
			return s;
		}
		
		/// <summary>
		/// Writes the connection, then either the chosen sign-on's search path or the user name and
		/// password.
		/// </summary>
		public override String toPromptAnswers(Object value_Renamed)
		{
			StringBuilder retVal = new StringBuilder();
			bool isEmpty = true;
			
			if (isNull(value_Renamed))
			{
				if (Required)
					return "";
			}
			else
			{
				retVal.Append("<connection><searchPath>" + XMLHelper.encodeXml(ConnectionSearchPath) + "</searchPath></connection>");
				if (value_Renamed is String)
				{
					Signon s = findSignon((String) value_Renamed);
					isEmpty = false;
					retVal.Append("<signon><searchPath>" + XMLHelper.encodeXml(s == null ? (String) value_Renamed : s.SearchPath) + "</searchPath></signon>");
				}
				else
				{
					String[] credentials = (String[]) value_Renamed;
					isEmpty = Prompt.isEmpty(credentials[0]);
					retVal.Append("<credentials><username>" + XMLHelper.encodeXml(credentials[0]) + "</username><password>" + XMLHelper.encodeXml(credentials[1]) + "</password></credentials>");
				}
			}
			
			retVal.Append("</promptValues>");
			retVal.Insert(0, createPromptValues(isEmpty));
			return retVal.ToString();
		}
		
		/// <summary>
		/// A sign-on saved on the server for the data source connection.
		/// </summary>
		public class Signon
		{
			private String name;
			private String searchPath;
			private bool selected;
			
			virtual public String Name
			{
				get
				{
					return name;
				}
				
				set
				{
					name = value;
				}
				
			}
			virtual public String SearchPath
			{
				get
				{
					return searchPath;
				}
				
				set
				{
					searchPath = value;
				}
				
			}
			virtual public bool Selected
			{
				get
				{
					return selected;
				}
				
				set
				{
					selected = value;
				}
				
			}
		}
	}
}
