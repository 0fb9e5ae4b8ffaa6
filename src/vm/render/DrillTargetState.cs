using System;
using System.Collections;

using com.prirevia.mobile.drill;
using com.prirevia.mobile.vm.node;

namespace com.prirevia.mobile.vm.render
{

    /// <summary>A drill state class </summary>
    ///
    public class DrillTargetState : State
    {
	
	/// <summary>A drill target object </summary>
	///
	private DrillTargetInfo drillTarget;
	
	
	/// <summary>Defines the drill target CM path</summary>
	///
	public virtual string DrillTargetCMPath
	{		
	    set
	    {
		// Setters are ignored outside a drillTargetBegin and drillTargetEnd pair.
		if (drillTarget != null)
		    drillTarget.CMPath = value;
	    }
	}
	/// <summary>Defines the drill target widget id </summary>
	///
	public virtual int WidgetID
	{
	    set
	    {
		if (drillTarget != null)
		    drillTarget.WidgetID = value;
	    }
	}

	/// <summary>Defines the drill target label</summary>
	///
	public virtual string DrillTargetLabel
	{
	    set
	    {
		if (drillTarget != null)
		    drillTarget.Label = value;
	    }
	}
	
	/// <summary>Get the drill targets and all sub drill targets </summary>
	///
	public virtual System.Collections.ArrayList DrillTargets
	{
	    get
	    {
		return drillTargetList;
	    }
	}
	
	/// <summary>holds drill targets and the sub drill targets</summary>
	///
	private System.Collections.ArrayList drillTargetList = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
	
	/// <summary>Create instance specifying reader/options </summary>
	///
	/// <param name="reader">The reader for this state</param>
	///
	public DrillTargetState(IVMReader reader)
	    : base(DataSource.XML_DRILL, reader)
	{
	}
	

	
	/// <summary>A drill target begin notification</summary>
	///
	public virtual void  drillTargetBegin()
	{
	    // create new object node
	    drillTarget = new DrillTargetInfo();
	}
	
	/// <summary>A drill target end notification</summary>
	///
	public virtual void  drillTargetEnd()
	{
	    // Ending resets the current target, so a second end adds nothing.
	    if (drillTarget != null)
		drillTargetList.Add(drillTarget);
	    drillTarget = null;
	}
	
	/// <summary>A drill target parameter notification
        ///
        /// The drill target has a list of parameters pairs 
        /// to pass to the presentation server
        /// </summary>
	///
	/// <param name="name">The name to pass to the presentation server</param>
	/// <param name="type">The type of the name to pass</param>
	///
	public virtual void  addDrillTargetParameter(string name, string type)
	{
	    if (drillTarget != null)
		drillTarget.addParameter(name, type);
	}
	
	/// <summary>A drill target search path object </summary>
	///
	/// <param name="ObjName">The search path object of the drill target</param>
	///
	public virtual void  addDrillTargetSearchPath(System.String ObjName)
	{
	    if (drillTarget != null)
		drillTarget.addSearchPathObject(ObjName);
	}

    }
}
