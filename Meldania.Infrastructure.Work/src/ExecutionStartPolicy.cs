using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Values are explicit because they are ordered by how long queueing blocks, from 0 (return at
/// once) to 4 (wait for termination).
/// </summary>
public enum ExecutionStartPolicy
{
    /// <summary>
    /// When set to its default value of 'FireAndForget', upon queuing work,
    /// control is returned to the calling code immediately - before the
    /// worker starts executing.
    /// </summary>
    FireAndForget = 0,
    
    /// <summary>
    /// When set to 'DoNotStart', upon queuing work,
    /// the machinery returns immediately without
    /// the worker ever attempting to execute.
    /// </summary>
    DoNotStart = 1,
    
    /// <summary>
    /// When set to 'AfterInitialization', upon queueing work,
    /// the machinery will wait until the work's initialization method has
    /// been invoked and completed.
    /// </summary>
    AfterInitialization = 2,
    
    /// <summary>
    /// When set to 'AfterFirstIteration', upon queueing work,
    /// the machinery will wait until the work's initialization and first iteration
    /// have completed.
    /// </summary>
    AfterFirstIteration = 3,
    
    /// <summary>
    /// When set to 'AfterCompletionFailureOrCancel', upon queueing work,
    /// the machinery will wait until the work has terminated for any reason.
    /// </summary>
    AfterCompletionFailureOrCancel = 4
}
