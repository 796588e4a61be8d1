/*
 * A named span between two DateTime bounds. It lazily builds and caches its list of days and the
 * named calendar ranges derived from its bounds. The generated copy, print, equality and hash
 * members are replaced so that each copy gets fresh caches and the caches play no part in ToString
 * or comparisons.
 */
using System.Text;

namespace Meldania.Infrastructure.Structures.Common;

public record DateRange(DateTime RangeStart, DateTime RangeEnd, string Name)
{
    /// <summary>
    /// Built on first use and cached; a `with` copy builds its own caches from its own bounds.
    /// </summary>
    private readonly Lazy<List<DateOnly>> range = 
        new(() => DateRange.Dates(RangeStart, RangeEnd).ToList());
    
    /// <summary>
    /// Yesterday is anchored on RangeStart and Today on RangeEnd, so for a multi-day range these
    /// are not adjacent days.
    /// </summary>
    private readonly Lazy<DateRange> yesterday = new(() => YesterdayFrom(RangeStart));
    private readonly Lazy<DateRange> today = new(() => TodayFrom(RangeEnd));
    
    private readonly Lazy<DateRange> yearToDate = new(() => YearToDateFrom(RangeStart));
    
    private readonly Lazy<DateRange> thisMonth = new(() => ThisMonthFrom(RangeStart));
    private readonly Lazy<DateRange> lastMonth = new(() => LastMonthFrom(RangeStart));
    
    public DateRange(DateTime rangeStart, DateTime rangeEnd) : 
        this(rangeStart, rangeEnd, $"{rangeStart} to {rangeEnd}")
    { }
    
    /// <summary>
    /// The end is 23:59:59.999999, nine ticks before the end the static helpers use, so the same
    /// day built both ways does not compare equal.
    /// </summary>
    public DateRange(DateOnly rangeStart, DateOnly rangeEnd, string name) : 
        this(
            new DateTime(rangeStart, new TimeOnly(0,0,0)), 
            new DateTime(rangeEnd,   new TimeOnly(23,59,59,999,999)), 
            name)
    { }

    /// <summary>
    /// Needed because the default copy would share the original's Lazy fields, whose lambdas
    /// capture the original instance.
    /// </summary>
    protected DateRange(DateRange original)
    {
        RangeStart = original.RangeStart;
        RangeEnd = original.RangeEnd;
        Name = original.Name;
        range = new(() => DateRange.Dates(RangeStart, RangeEnd).ToList());
        yesterday = new(() => YesterdayFrom(RangeStart));
        today = new(() => TodayFrom(RangeEnd));
        yearToDate = new(() => YearToDateFrom(RangeStart));
        thisMonth = new(() => ThisMonthFrom(RangeStart));
        lastMonth = new(() => LastMonthFrom(RangeStart));
    }

    public IEnumerable<DateOnly> DatesInRange => range.Value;
    public DateRange ThisMonth => thisMonth.Value;
    public DateRange LastMonth => lastMonth.Value;

    public DateRange YearToDate => yearToDate.Value;
    
    public DateRange Yesterday => yesterday.Value;
    public DateRange Today => today.Value;

    public IEnumerable<T> OuterApplyFirst<T>(
        IEnumerable<T> items, 
        Func<T, DateOnly> joinDateSelector, 
        Func<DateOnly, T> factory
        )
    {
        // Yields one element per day, in order: the first item whose selector returns that day, or
        // factory's item when none does. Later matches and items outside the range are dropped.
        return from contiguousDate in DatesInRange
            join item in items on contiguousDate equals joinDateSelector(item) into e
            select e.FirstOrDefault() ?? factory(contiguousDate);
    }
    
    /// <summary>
    /// The full 24 hours of yesterday, from the mid-night to the tick before midnight now.
    /// </summary>
    /// <param name="from">now.</param>
    public static DateRange YesterdayFrom(DateTime from)
    {
        var start = from.Date.AddDays(-1);
        // For any time on day D, start is D-1 at 00:00 and end is one tick before D at 00:00.
        var end = from.Date.AddTicks(-1);
        return new(start, end, "Yesterday");
    }
    
    /// <summary>
    /// The full 24 hours of today, from the mid-night to the tick before mid-night.
    /// </summary>
    /// <param name="from">now.</param>
    public static DateRange TodayFrom(DateTime from)
    {
        var start = from.Date;
        var end = from.Date.AddDays(1).AddTicks(-1);
        return new(start, end, "Today");
    }

    public static DateRange YearToDateFrom(DateTime from)
    {
        var start = new DateTime(from.Year, 1, 1, 0, 0, 0);
        var end = from.Date.AddDays(1).AddTicks(-1);
        return new(start, end, "Year to Date");
    }
    
    public static DateRange ThisMonthFrom(DateTime from)
    {
        var start = new DateTime(from.Year, from.Month, 1, 0, 0, 0);
        // Adding a month to day 1 avoids day-of-month overflow, so February ends on its own last
        // day.
        var end = new DateTime(from.Year, from.Month, 1, 0, 0, 0).AddMonths(1).AddTicks(-1);
        return new(start, end, "This Month");
    }
    
    public static DateRange LastMonthFrom(DateTime from)
    {
        var start = new DateTime(from.Year, from.Month, 1, 0, 0, 0).AddMonths(-1);
        var end = new DateTime(from.Year, from.Month, 1, 0, 0, 0).AddTicks(-1);
        return new(start, end, "Last Month");
    }

    public static IEnumerable<DateOnly> Dates(DateTime from, DateTime to)
    {
        // Days counts whole 24-hour spans, plus one for the first date. D 00:00 to D+2 23:59 gives
        // 3 dates, but 18:00 to 06:00 the next day gives only from's date. If to is a day or more
        // before from, the count is negative and Range throws.
        var range = Enumerable.Range(0, (to - from).Days + 1);
        return range.Select(offset => DateOnly.FromDateTime(from.AddDays(offset)));
    }

    /// <summary>
    /// Prints only the three positional values, not the cache fields.
    /// </summary>
    protected virtual bool PrintMembers(StringBuilder builder)
    {
        builder.Append($"RangeStart = {RangeStart}, RangeEnd = {RangeEnd}, Name = {Name}");
        return true;
    }

    /// <summary>
    /// Compares only runtime type, bounds and name; GetHashCode uses the same members.
    /// </summary>
    public virtual bool Equals(DateRange? other)
    {
        return ReferenceEquals(this, other) ||
            other is not null &&
            EqualityContract == other.EqualityContract &&
            RangeStart == other.RangeStart &&
            RangeEnd == other.RangeEnd &&
            Name == other.Name;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(EqualityContract, RangeStart, RangeEnd, Name);
    }
}
