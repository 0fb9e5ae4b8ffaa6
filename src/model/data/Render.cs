using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;


namespace com.prirevia.mobile.model.data
{
	
	/// <summary>
	/// Metadata kept for a rendered report.
	/// </summary>
	public sealed class Render
	{
		public System.String storeID;
		public int renderID;
		public System.String label;
		public System.String cmPath;
		public System.String sourcePath;
		public System.String identifier;
		public System.DateTime renderTime;
		public int size;
		public int status;
		public int flags;
		/// <summary>
		/// The source of this render: ad hoc (0), scheduled (1),
		/// drill-through (2) or drill up/down (3), optionally combined
		/// with the prompted report flag (16).
		/// </summary>
		public int sourceCode;
		public byte[] smallThumbnailImage;

		public byte[] dashboardImage;

		/// <summary>A description for a render.</summary>
		public System.String description;

		public int pageCount;

		public const int SOURCE_CODE_ADHOC = 0;

		public const int SOURCE_CODE_SCHEDULED = 1;

		public const int SOURCE_CODE_DRILLTHROUGH = 2;

		public const int SOURCE_CODE_DRILL_UP_DOWN = 3;

		public const int PROMPTED_REPORT_FLAG = 16;
		
		/// <summary> to seperate report source (adhoc, sceduled or drillthrough) from its propmpted statue </summary>
		public const int SOURCE_CODE_MASK = 15;

        /// <summary>
        /// Convert the VMRender Object to a Render
        /// Object
        /// </summary>
        public static Render fromRenderObject(VMRender renderObject)
        {
            Render rd = new Render();
            rd.storeID = renderObject.Meta.storeID;
            rd.renderID = renderObject.Meta.renderID;
            rd.label = renderObject.Meta.label;
            rd.cmPath = renderObject.Meta.cmPath;
            // When the path is missing the label is used instead, so cmPath and sourcePath are
            // never null if the label is set.
            if (rd.cmPath == null)
                rd.cmPath = rd.label;
            rd.sourcePath = renderObject.Meta.sourcePath;
            // Added to provide backward compatibility.
            if (rd.sourcePath == null)
                rd.sourcePath = rd.label;
            rd.identifier = renderObject.Meta.identifier;
            // With no timestamp the render time becomes the time of the conversion.
            if (renderObject.Timestamp == null)
                rd.renderTime = DateTime.Now;
            else
                rd.renderTime = CMStringHelper.parseDateTime(renderObject.Timestamp);
            // the source code keeps all its bit-wise flags; the 16 bit is used as
            // a prompted report flag. A prompted report can be of any type (adhoc, sched, drills).
            rd.sourceCode = renderObject.Meta.sourceCode;
            
            rd.smallThumbnailImage = renderObject.Meta.smallThumbnailImage;
            
            rd.dashboardImage = renderObject.Meta.dashboardImage;

            rd.description = renderObject.Meta.description;
            rd.pageCount = renderObject.Meta.pageCount;

            return rd;
        }

        public System.String drillParamsStr = "";
	}
}
