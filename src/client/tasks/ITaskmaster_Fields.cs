using com.prirevia.mobile.core;
using com.prirevia.mobile.logging;

namespace com.prirevia.mobile.client.tasks{
/// <summary>
/// Constants shared by the task master.
/// </summary>
public struct ITaskmaster_Fields{
    /// <summary>
    /// Shared zero-length array for returning no tasks without allocating.
    /// </summary>
    public static readonly TaskMeta[] EMPTY = new TaskMeta[0];
}
}
