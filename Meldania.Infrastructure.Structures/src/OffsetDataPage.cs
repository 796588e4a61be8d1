namespace Meldania.Infrastructure.Structures;

/// <summary>
/// One page of items taken from a larger list at an offset.
/// </summary>
public class OffsetDataPage<T>(IReadOnlyList<T> items, int offset, int count, int totalCount)
{
    public IReadOnlyList<T> Items { get; } = items;

    public int Offset { get; } = offset;

    public int Count { get; } = count;

    public int TotalCount { get; } = totalCount;
}

/// <summary>
/// Asks for <paramref name="count"/> items from <paramref name="offset"/> on.
/// </summary>
public class OffsetRequest(int offset, int count)
{
    public int Offset { get; } = offset;

    public int Count { get; } = count;
}
