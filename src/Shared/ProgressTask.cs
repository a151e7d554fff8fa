namespace Bralerio.Shared
{
    /// <summary>
    /// Progress of a long task, made by the caller and updated by the task as it goes.
    /// </summary>
    public class ProgressTask
    {
        /// <summary>
        /// Per cent done, 0 to 100.
        /// </summary>
        public int CounterValue { get; set; }
    }
}
