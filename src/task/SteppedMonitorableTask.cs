/*
 * A monitorable task that also reports how many steps it has.
 */
namespace com.prirevia.mobile.task
{
	public interface SteppedMonitorableTask : IMonitorableTask
	{
			int totalSteps();
	}
}
