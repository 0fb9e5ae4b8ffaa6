/// <summary>
/// Unit of work with a single parameterless Run; ITimer.schedule takes one to run later.
/// </summary>
public interface IThreadRunnable
{
	void Run();
}
