namespace Meldania.Infrastructure.Convention;

/// <summary>
/// A result that is expected to carry a value alongside its messages.
/// </summary>
public interface IValueResult<T> : IResult
{
    T Value { get; }
}
/// <summary>
/// A result whose value may be absent, so MaybeValue can be null or default.
/// </summary>
public interface IMaybeResult<T> : IResult
{
    T MaybeValue { get; }
}
/// <summary>
/// A result that carries messages only, never a value.
/// </summary>
public interface IVoidResult : IResult
{
}
