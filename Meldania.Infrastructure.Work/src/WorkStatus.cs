/*
 * Health levels for work; the zero default is Unknown, not Healthy.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkStatus
{
    Unknown = 0,
    Healthy = 1,
    Recovering = 2,
    NeedsAttention = 3,
    Critical = 4,
    Inactive = 5,
}
