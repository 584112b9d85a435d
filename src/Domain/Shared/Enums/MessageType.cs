namespace Domain.Shared.Enums
{
    /// <summary>
    /// Kind of an ApiResponse's message; each repository uses its own pair of names.
    /// </summary>
    public enum MessageType
    {
        success,
        error,
        NotificationType,
        ErrorType,
        Success,
        Error,
        Failure
    }
}
