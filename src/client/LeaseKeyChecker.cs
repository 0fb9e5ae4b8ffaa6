namespace com.prirevia.mobile.client
{
	using System;
	
	using VM = com.prirevia.mobile.vm.VM;
	using VMOptions = com.prirevia.mobile.vm.VMOptions;
	using IEvent = com.prirevia.mobile.event_Renamed.IEvent;
	using IEventListener = com.prirevia.mobile.event_Renamed.IEventListener;
	using IEventManager = com.prirevia.mobile.event_Renamed.IEventManager;
	
	/// <summary> Checks whether the authentication lease stored in the
	/// options has expired.
	/// 
	/// </summary>
	public class LeaseKeyChecker:IEventListener
	{
		virtual public bool LeaseExpired
		{
			get
			{
				// A zero or negative duration means none has been read yet, so the options are
				// read again before deciding.
				if (leaseDurationSeconds <= 0)
				{
					// we do not have lease duration set
					readLeaseDuration();
				}
				
				if (leaseDurationSeconds <= 0)
				{
					// still don't have a lease duration? the server must not have sent it; assume no limit
					return false;
				}
				
				// Ticks since the Unix epoch converted to milliseconds, matching the stored lease
				// start: 621355968000000000 ticks is the epoch, 10000 ticks is one millisecond.
				long currentTime = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
				
				// Whole seconds by integer division; with a 3600 s lease, 3599.9 s still counts as
				// unexpired.
				long secondsSinceLeaseStart = (currentTime - leaseStartTimeInMillis) / MILLIS_PER_SECOND;
				
				if (secondsSinceLeaseStart >= leaseDurationSeconds)
				{
					if (VM.wouldLog(CLASS, VM.WARN))
					{
						VM.log(CLASS, VM.WARN, "lease has expired; lease is " + secondsSinceLeaseStart + "s  old but the device still has connectivity to server.");
					}
					return true;
				}
				
				return false;
			}
			
		}
		private const long MILLIS_PER_SECOND = 1000;
		private System.Type CLASS;
		private VMOptions options;
		private int leaseDurationSeconds = - 1;
		private long leaseStartTimeInMillis;
		
		// ctor
		public LeaseKeyChecker(IEventManager eventManager, VMOptions options)
		{
			InitBlock();
			this.options = options;
			// listen to app events
			eventManager.addEventListener(this);
			readLeaseDuration();
		}
		
		public virtual void  renewLease()
		{
			// renew the lease
			leaseStartTimeInMillis = (System.DateTime.Now.Ticks - 621355968000000000L) / 10000;
			// The start time is saved to options so a later readLeaseDuration does not replace it
			// with an older value.
			options.LeaseStartTimeMillis = leaseStartTimeInMillis;
			options.save();
			if (VM.wouldLog(CLASS, VM.INFO))
			{
				VM.log(CLASS, VM.INFO, "lease renewed");
			}
		}
		
		public virtual void  onEvent(IEvent event_Renamed)
		{
			switch (event_Renamed.Code)
			{
				
				// Events 8 and 11 reload the duration and start time from options; all other codes
				// are ignored.
				case 8: 
				case 11: 
					// these events we want in case any new lease information come down
					readLeaseDuration();
					break;
				
				default: 
					return ;
				
			}
		}
		
		/// <summary>
		/// This method reads the lease duration from the options
		/// and runtime setting. 
		/// </summary>
		private void  readLeaseDuration()
		{
			if (options != null)
			{
				// Reading resets the start time too, so in-memory values always follow the
				// options.
				leaseDurationSeconds = (int) options.LeaseDurationSeconds;
				leaseStartTimeInMillis = options.LeaseStartTimeMillis;
				if (VM.wouldLog(CLASS, VM.WARN))
				{
					VM.log(CLASS, VM.WARN, "lease duration set to " + leaseDurationSeconds + "s");
				}
			}
		}
		private void  InitBlock()
		{
			CLASS = typeof(LeaseKeyChecker);
		}
	}
	
	public struct IClientApplication_Fields
	{
		public static readonly int NO = 0;
		public static readonly int YES = 1;
	}
}
