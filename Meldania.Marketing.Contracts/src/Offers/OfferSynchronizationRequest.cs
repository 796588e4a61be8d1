/*
 * Record holding a start time, an optional end time and a batch size limited to the range 1 to
 * 250. Only the start time can change after construction, through SetNewFromDate. Because record
 * equality compares these fields, changing the start time also changes how the instance compares.
 */
namespace Meldania.Marketing.Contracts.Offers;

public record OfferSynchronizationRequest
{
    private readonly int batchSize;
    private DateTimeOffset fromDateTime;
    private readonly DateTimeOffset? toDateTime;

    public OfferSynchronizationRequest(
        DateTimeOffset fromDateTime,
        DateTimeOffset? toDateTime,
        int batchSize)
    {
        FromDateTime = fromDateTime;
        // A size of zero or less, or one above 250, becomes 250. For example, 0 and 300 both
        // become 250, while 100 stays 100.
        this.batchSize = (batchSize <= 0) || (batchSize > 250) ? 250 : batchSize;
        this.toDateTime = toDateTime;
    }

    public int BatchSize => batchSize;

    public DateTimeOffset FromDateTime
    {
        get => fromDateTime;

        private set => fromDateTime = value;
    }

    public DateTimeOffset? ToDateTime => toDateTime;

    public void SetNewFromDate(DateTimeOffset newFromDateTime)
    {
        FromDateTime = newFromDateTime;
    }
}
