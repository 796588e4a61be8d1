/*
 * Holds a recurrence interval in milliseconds and a next recurrence time.
 */
namespace Meldania.Infrastructure.Work
{
    public class RecurrenceInfo
    {
        public int IntervalMilliseconds { get; }
        public DateTimeOffset NextReccurrenceTime { get; }
    }
}
