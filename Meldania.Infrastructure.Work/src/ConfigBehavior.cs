using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Merge is zero, so an unset value means Merge.
/// </summary>
public enum ConfigBehavior
{
    /// <summary>
    /// When returned its default value, this indicates that the worker will accept arguments
    /// after work was queued for execution and will execute with a merge of those arguments
    /// with the parameters.
    /// </summary>
    Merge,
    
    /// <summary>
    /// When returned a value of this enumeration, this indicates that the worker will
    /// accept arguments after work was queued for execution but will execute the work
    /// with only the arguments supplied when the request for work was queued.
    /// </summary>
    Overwrite
}
