/*
 * Holds distinct date ranges and finds those containing a moment or day.
 */
namespace Meldania.Infrastructure.Structures.Common;

public class DateRanges(IEnumerable<DateRange> ranges)
{
    /// <summary>
    /// ToHashSet uses record equality, so ranges with equal bounds and name collapse to one.
    /// </summary>
    public IReadOnlyCollection<DateRange> Ranges { get; } = 
        ranges.ToHashSet().ToList().AsReadOnly();

    public IEnumerable<DateRange> ApplicableRanges(DateTime date)
        => Ranges.Where(r => r.RangeStart <= date && date <= r.RangeEnd);
    
    /// <summary>
    /// A day is tested at midnight, so ranges starting later that day miss.
    /// </summary>
    public IEnumerable<DateRange> ApplicableRanges(DateOnly date)
        => ApplicableRanges(new DateTime(date, new TimeOnly(0,0,0)));
}
