using System;
using com.prirevia.mobile.common;
using com.prirevia.mobile.vm;
using Type = System.Type;

namespace com.prirevia.mobile.client.tasks
{
	public class GPSWarmUpTask : IThreadRunnable
	{
		private static Type CLASS;
		
		private VMOptions options;
		private IClientApplication client;
		private com.prirevia.mobile.location.LocationServices locationService;
		private IResourceManager resManager;
		
		/// <summary>
		/// Records the last answer for the GPS sending request dialog.
		/// 
		/// 0: not asked before.
		/// 1: Yes
		/// 2: No - show later
		/// 3: No - Don't ask again
		/// </summary>
		private int lastAnswer = - 1;
		
		/// <summary>
		/// Records the last options which let GPSWarmUpTask know the options has changed.
		/// 
		/// -1: Options page hasn't been loaded.
		/// 0: no GPS 
		/// 1: ask each time
		/// 2: GPS always on
		/// </summary>
		private int lastOption = - 1;
		
		/// <summary>
		/// Records the last UseLocation option value
		/// </summary>
		private int lastUseLocation = - 1;
		
		public GPSWarmUpTask(VMOptions options, IClientApplication client, com.prirevia.mobile.location.LocationServices locationService, IResourceManager resManager)
		{
			this.options = options;
			this.client = client;
			this.locationService = locationService;
			this.resManager = resManager;
		}
		
		public virtual bool gpsOptionChanged()
		{
			// Compares against the values recorded by the last sendLocationRequestNeeded. Both
			// start at -1, so this reports a change before the first recording.
			return lastOption != options.GPSAlwaysOn || !(options.UseLocation == lastUseLocation);
		}
		
		private bool gpsWarmUpEnabled()
		{
            if (!locationService.showUseLocationUIOnOptionsPage())
            {
                if (VM.wouldLog(CLASS, VM.DEBUG))
                {
                    VM.log(CLASS, VM.DEBUG, "location-awareness is not supported by device or disabled on server.");
                }
				return false;
			}
			
			if (options.UseLocation == 0)
			{
				if (VM.wouldLog(CLASS, VM.DEBUG))
				{
                    VM.log(CLASS, VM.DEBUG, "location-awareness is disabled on device.");
				}
				return false;
			}
			
			return true;
		}
		
		public virtual bool sendLocationRequestNeeded()
		{
			// Returns before recording the options, so gpsOptionChanged keeps reporting a change
			// while hot GPS is off.
			if (!options.HotGPSEnabled)
			{
				return false;
			}
			
			// Recorded before the enabled check, so a disabled state also counts as already seen.
			lastOption = options.GPSAlwaysOn;
			lastUseLocation = options.UseLocation;
			
			if (!gpsWarmUpEnabled())
			{
				return false;
			}
			
			// Check if the user should be asked for sending GPS warm-up request
			// if the GPS warm-up is enabled and set to always on.
			if (options.GPSAlwaysOn == VMOptions.GPS_ALWAYS_ON_ASK)
			{
				// With GPSAlwaysOn = 1 the user is asked on every call. With 2 the request is sent
				// without asking, and any other value never sends.
				lastAnswer = client.askYesNoQuestion(resManager.loadString("OPTIONS_GPS_ALWAY_ON"), resManager.loadString("LOCATION_GPS_ALWAYS_ON"));
				return lastAnswer == IClientApplication_Fields.YES;
			}
			else if (options.GPSAlwaysOn == VMOptions.GPS_ALWAYS_ON_ALWAYS)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		
		/// <summary>
		/// Send a location warm-up request to GPS device in order to speed up
		/// the first location-related request made by the user.
		///
		/// NOTE: This method has to use .NET C# to access .NET CF APIs, which means it can't use CLDC 1.1 APIs
		/// </summary>
		public virtual void Run()
		{
			try
			{
				VM.log(CLASS, VM.ERROR, "Start to send location warm-up request...");
                        
                // Reading Location is the warm-up itself; the value is discarded. Any exception is
                // logged at level 3 and swallowed, so the thread ends quietly.
                var location = locationService.Location;
                
				VM.log(CLASS, VM.ERROR, "The location warm-up request sent successfully!");
			}
			catch (System.Exception e)
			{
				if (VM.wouldLog(CLASS, VM.ERROR))
				{
					VM.log(CLASS, VM.ERROR, e);
				}
			}
        }
		
		static GPSWarmUpTask()
		{
			// CLASS identifies this type when VM decides whether to log.
			CLASS = typeof(GPSWarmUpTask);
		}
	}
}
