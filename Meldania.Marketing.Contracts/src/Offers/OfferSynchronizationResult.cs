/*
 * Abstract base holding the counts of existing and new offers, set once by the derived
 * constructors.
 */
namespace Meldania.Marketing.Contracts.Offers;

public abstract class OfferSynchronizationResult
{
    protected OfferSynchronizationResult(int existing, int @new)
    {
        Existing = existing;
        New = @new;
    }

    public int Existing { get; }

    public int New { get; }
}
