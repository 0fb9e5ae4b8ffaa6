/*
 * Gathers the ordered name/value parameters of a drill event, along with its widget id and drill
 * index. It renders them either as a flat signature string cut to the table column width or as an
 * XML fragment. ParameterMun always targets the most recently added parameter, so it has to be set
 * right after the matching addParameter call.
 */
using System;
using System.Text;
using com.prirevia.mobile.xml;
namespace com.prirevia.mobile.drill
{
	
	public class DrillContext
	{
		virtual public System.String ParameterMun
		{
			set
			{
				// If no parameter has been added yet, the assigned value is dropped.
				int nParameters = m_parameters.Count;
				if (nParameters != 0)
				{
					DrillContextParam parameter = (DrillContextParam) m_parameters[nParameters - 1];
					parameter.Mun = value;
				}
			}
			
		}
		virtual public int DrillIndex
		{
			get
			{
				return m_drillIndex;
			}
			
			set
			{
				m_drillIndex = value;
			}
			
		}
		/// <summary>
		/// Returns the live synchronized list itself, so changes made by callers show up in the
		/// signature and the XML.
		/// </summary>
		virtual public System.Collections.ArrayList Parameters
		{
			get
			{
				return m_parameters;
			}
			
		}
		virtual public int WidgetID
		{
			get
			{
				return widgetID;
			}
			
			set
			{
				this.widgetID = value;
			}
			
		}
		//widget id is used to identify which widget the drill event occured
		private int widgetID;
		
		private int m_drillIndex;
		
		private System.Collections.ArrayList m_parameters;
		
		//this length is largely confirmed by the fact that drill domain table, which 
		//stores drill information, has the a field drilldomain as a varchar(1000).
		private int MAX_SIGNATURE_LEN_IN_TABLE = 1000;
		
		public DrillContext()
		{
			// Both fields start at -1 until they are assigned, and toXML writes an unset drill
			// index as -1.
			widgetID = - 1;
			m_drillIndex = - 1;
			m_parameters = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
		}
		
		public virtual void  addParameter(System.String name, System.String value_Renamed)
		{
			addParameter(new DrillContextParam(name, value_Renamed));
		}
		
		public virtual void  addParameter(DrillContextParam parameter)
		{
			m_parameters.Add(parameter);
		}
		
		public virtual System.String generateDrillParamsString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			
			// Each parameter becomes "name=value;" in list order, so a=1 then b=2 gives
			// "a=1;b=2;". Nothing is escaped here.
			for (int i = 0; i < m_parameters.Count; i++)
			{
				DrillContextParam param = (DrillContextParam) m_parameters[i];
				sb.Append(param.Name);
				sb.Append("=");
				sb.Append(param.Value);
				sb.Append(";");
			}
			
			System.String sig = sb.ToString();
			// Longer signatures keep exactly their first 1000 characters, which can split a pair
			// partway through.
			if (sig.Length > MAX_SIGNATURE_LEN_IN_TABLE)
			{
				return sig.Substring(0, (MAX_SIGNATURE_LEN_IN_TABLE) - (0));
			}
			else
			{
				return sig;
			}
		}
		
		public virtual System.String toXML()
		{
			System.Text.StringBuilder xml = new System.Text.StringBuilder();
			
			xml.Append(XMLHelper.openTag("DrillContext"));
			
			xml.Append(XMLHelper.openTag("DrillIndex"));
			
			// The index is written as a plain integer, while names, values and muns go through
			// encodeXml.
			xml.Append(m_drillIndex);
			xml.Append(XMLHelper.closeTag("DrillIndex"));
			
			for (int i = 0; i < m_parameters.Count; i++)
			{
				DrillContextParam parameter = (DrillContextParam) m_parameters[i];
				
				xml.Append(XMLHelper.openTag("Parameter"));
				
				xml.Append(XMLHelper.openTag("name"));
				xml.Append(XMLHelper.encodeXml(parameter.Name));
				xml.Append(XMLHelper.closeTag("name"));
				
				xml.Append(XMLHelper.openTag("value"));
				xml.Append(XMLHelper.encodeXml(parameter.Value));
				xml.Append(XMLHelper.closeTag("value"));
				
				xml.Append(XMLHelper.openTag("mun"));
				// When mun is null, an empty mun element is still written, so every Parameter has
				// all three children.
				if (parameter.Mun != null)
					xml.Append(XMLHelper.encodeXml(parameter.Mun));
				xml.Append(XMLHelper.closeTag("mun"));
				
				xml.Append(XMLHelper.closeTag("Parameter"));
			}
			xml.Append(XMLHelper.closeTag("DrillContext"));
			
			return xml.ToString();
		}
	}
}
