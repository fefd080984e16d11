namespace CYDANO.Shared.Interfaces
{
    /// <summary>
    /// Progress of an asynchronous job; null when no percentage is known.
    /// </summary>
    public interface IAsyncProgress
    {
        int? Percents { get; set; }
    }

    /// <summary>
    /// Outcome of an asynchronous job.
    /// </summary>
    public interface IAsyncWorkResult
    {
        bool Success { get; set; }
        bool Cancelled { get; set; }
    }

    public interface ISubTaskProgress : IAsyncProgress
    {
        int TaskId { get; set; }
    }

    public interface ISubTaskWorkResult : IAsyncWorkResult
    {
        int TaskId { get; set; }
    }

    public interface ISubProjectionProgress : ISubTaskProgress
    {
        int ProjectionId { get; set; }
    }

    public interface ISubProjectionWorkResult : ISubTaskWorkResult
    {
        int ProjectionId { get; set; }
    }
}
