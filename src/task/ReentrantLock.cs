namespace com.prirevia.mobile.task {
    /// <summary> The ReentrantLock object</summary>
    public class ReentrantLock {
        /// <summary> ReentrantLock</summary>
        public ReentrantLock() {
        }
    }
}
