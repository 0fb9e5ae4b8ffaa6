/*
 * Gathers user records from an XML response. A "users" element clears the list, and each "user"
 * element under it adds one synchronized Hashtable of that element's attributes. Callers read the
 * collected tables through Users once parsing is done.
 */
namespace com.prirevia.mobile.xml
{
	using System;
	using System.Collections;
	using com.prirevia.mobile.common;
	
	public class XMLListUsersHandler:XMLResponseHandler
	{
		public virtual ArrayList Users
		{
			get
			{
				return this.users;
			}
			
		}
		public XMLListUsersHandler()
		{
			addStateTransition(STATE_USERS_str, 1, STATE_USERS);
			addStateTransition(STATE_USER_str, STATE_USERS, STATE_USER);
			users = ArrayList.Synchronized(new ArrayList(10));
		}
		public override void  onStateHandlerStartState(int state, SaxAttributesSupport attrs)
		{
			base.onStateHandlerStartState(state, attrs);

			switch (state)
			{
				
				case STATE_USERS: 
					users.Clear();
					break;
				
				case STATE_USER: 
					Hashtable h = Hashtable.Synchronized(new Hashtable());
					for (int i = 0; i < attrs.GetLength(); i++)
					{
						System.String attName = attrs.GetFullName(i);
						System.String attValue = attrs.GetValue(i);
						// Attributes with a null name or a null or empty value are dropped, so
						// id="" leaves no "id" key in the table.
						if (attName != null && attValue != null && attValue.Length > 0)
						{
							if (h is CMLinkedHashtable)
							{
								((CMLinkedHashtable) h).put(attName, attValue);
							}
							else
							{
								h[attName]=attValue;
							}
						}
					}
					// Each user gets its own table, even one with no attributes kept.
					users.Add(h);
					break;
				
				default: 
					return ;
				
			}
		}
		
		// Message states
		private const int STATE_USERS = 8;
		private const int STATE_USER = 9;
		
		//constants
		
		private const System.String STATE_USERS_str = "users";
		private const System.String STATE_USER_str = "user";
		
		private ArrayList users;
	}
}
