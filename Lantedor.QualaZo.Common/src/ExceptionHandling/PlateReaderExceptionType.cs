namespace Lantedor.QualaZo.Common.ExceptionHandling
{
    /// <summary>
    /// The kinds of plate reader failure an operation can report.
    /// </summary>
    public enum PlateReaderExceptionType
    {
        InsufficientDataToCreateNewWanted,
        GenericLPRDatabaseError,
        AllHitsExpiredOffload
    }
}
