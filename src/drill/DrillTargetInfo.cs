/*
 * Holds one drill-through target (a path string, a label, a widget id, an ordered list of
 * parameter name/type pairs and an ordered list of search-path object names) and serializes part
 * of it to an XML fragment. Callers fill it through the setters and the two add methods, then call
 * toXML. The label and widget id are kept on the object but are not written by toXML.
 */
using System.Collections;
using System.Text;
using System;
using com.prirevia.mobile.xml;

namespace com.prirevia.mobile.drill
{
	public class DrillTargetInfo
	{
		private String m_targetCMPath;
		private String m_targetLabel;
		private ArrayList m_parameters;
		private ArrayList m_searchPathObjects;
		private int widgetID;

		public virtual int WidgetID
		{
			get { return widgetID; }
			set { this.widgetID = value; }
		}

		public virtual String CMPath
		{
			get { return m_targetCMPath; }
			set { this.m_targetCMPath = value; }
		}

		public virtual String Label
		{
			get { return m_targetLabel; }
			set { this.m_targetLabel = value; }
		}

		/// <summary>
		/// Returns the live list rather than a copy, so anything a caller adds or removes here also
		/// shows up in toXML.
		/// </summary>
		public virtual ArrayList Params
		{
			get { return m_parameters; }
		}

		public virtual ArrayList SearchPathObjects
		{
			get { return m_searchPathObjects; }
		}

		public DrillTargetInfo()
		{
			m_targetCMPath = "";
			m_targetLabel = "";
			// Synchronized wrappers lock each single Add or indexer call; the capacity of 10 only
			// presizes the backing array and does not limit the count.
			m_parameters = ArrayList.Synchronized(new ArrayList(10));
			m_searchPathObjects = ArrayList.Synchronized(new ArrayList(10));
			// Stays -1 until the WidgetID setter assigns a real id.
			widgetID = - 1;
		}

		/**
		* @param name  name of a drill parameter belonging to the target report
		* @param type  argument type if defined
		*/
		public virtual void addParameter(String name, String type)
		{
			DrillTargetParam param = new DrillTargetParam(name, type);
			m_parameters.Add(param);
		}

		public virtual void addSearchPathObject(String objName)
		{
			m_searchPathObjects.Add(objName);
		}

		/// <summary>
		/// Output order is fixed: cmPath first, then one Parameter element per added parameter in
		/// insertion order, then one pathObj per search-path object, and every text value passes
		/// through encodeXml.
		/// </summary>
		public virtual String toXML()
		{
			StringBuilder result = new StringBuilder();
			result.Append(XMLHelper.openTag("DrillTarget"));
			result.Append(XMLHelper.openTag("cmPath"));
			result.Append(XMLHelper.encodeXml(m_targetCMPath));
			result.Append(XMLHelper.closeTag("cmPath"));
			for (int i = 0, ni = m_parameters.Count; i < ni; ++i)
			{
				// Entries are cast back to DrillTargetParam, so a different object put into Params
				// by a caller throws InvalidCastException here.
				DrillTargetParam param = (DrillTargetParam) m_parameters[i];
				result.Append(XMLHelper.openTag("Parameter"));
				result.Append(XMLHelper.openTag("name"));
				result.Append(XMLHelper.encodeXml(param.Name));
				result.Append(XMLHelper.closeTag("name"));
				result.Append(XMLHelper.openTag("type"));
				result.Append(XMLHelper.encodeXml(param.Type));
				result.Append(XMLHelper.closeTag("type"));
				result.Append(XMLHelper.closeTag("Parameter"));
			}

			for (int i = 0, ni = m_searchPathObjects.Count; i < ni; ++i)
			{
				String obj = (String) m_searchPathObjects[i];
				result.Append(XMLHelper.openTag("pathObj"));
				result.Append(XMLHelper.encodeXml(obj));
				result.Append(XMLHelper.closeTag("pathObj"));
			}
			result.Append(XMLHelper.closeTag("DrillTarget"));
			return result.ToString();
		}
	}
}
