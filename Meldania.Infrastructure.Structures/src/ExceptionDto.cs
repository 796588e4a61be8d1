namespace Meldania.Infrastructure.Structures;

/// <summary>
/// A serializable copy of an exception: its type, message, stack trace and inner exception.
/// </summary>
public record ExceptionDto(string Type, string Message, string? StackTrace, ExceptionDto? InnerException)
{
    public override string ToString()
        => $"{Type}: {Message}{(StackTrace is null ? "" : Environment.NewLine + StackTrace)}"
           + (InnerException is null ? "" : $"{Environment.NewLine} ---> {InnerException}");
}

public static class ExceptionExtensions
{
    public static ExceptionDto ToDto(this Exception exception)
        => new(exception.GetType().FullName ?? exception.GetType().Name, exception.Message, exception.StackTrace, exception.InnerException?.ToDto());
}
