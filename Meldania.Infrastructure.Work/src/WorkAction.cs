/*
 * Actions for work and workers; default(WorkAction) is None, meaning no action.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkAction
{
    None = 0,
    Start = 1,
    Pause = 2,
    Cancel = 3,
    Push = 4,
    Purge = 5,
}
