/*
 * Debug setting; None, the zero default, is distinct from an explicit Disabled.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkDebugBehavior
{
    None = 0,
    Disabled = 1,
    Enabled = 2,
    EnabledIncludeDirectChildren = 3,
    EnabledIncludeAllDescendants = 4,
}
