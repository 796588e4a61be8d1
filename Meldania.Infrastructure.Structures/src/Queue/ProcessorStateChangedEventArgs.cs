namespace Meldania.Infrastructure.Structures.Queue;

/// <summary>
/// Contains information describing a <see cref="QueueProcessorState"/> state change.
/// </summary>
[Serializable]
public class QueueProcessorStateChangedEventArgs: EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="before">Value of the state before the change.</param>
    /// <param name="after">Value of the state after the change.</param>
    public QueueProcessorStateChangedEventArgs(QueueProcessorState before, QueueProcessorState after)
    {
        // The processor raises this before its field changes, so reading the processor's Status
        // inside a handler still returns Before.
        Before = before;
        After = after;
    }

    /// <summary>
    /// Value of the before state.
    /// </summary>
    public QueueProcessorState Before { get; }

    /// <summary>
    /// Value of the after state.
    /// </summary>
    public QueueProcessorState After { get; }

}

/// <summary>
/// Event arguments used when a <see cref="IQueueProcessor{T}"/> is bound or unbound from a <see cref="IQueue{T}"/> instance.
/// </summary>
/// <typeparam name="T">Type of data in the queue.</typeparam>
[Serializable]
public class ProcessorBindingEventArgs<T> : EventArgs
{
    /// <summary>
    /// Initializes an instance of the object.
    /// </summary>
    /// <param name="bindingAction">The action perfomed (to bind or unbind) in the binding event.</param>
    /// <param name="processor">The processor bound/unbound in the binding event.</param>
    public ProcessorBindingEventArgs(QueueProcessorBindingAction bindingAction, IQueueProcessor<T> processor)
    {
        // Raised after the processors dictionary has been updated, so Bind leaves the processor in
        // the collection and Unbind has already taken it out.
        BindingAction = bindingAction;
        Processor = processor;
    }

    /// <summary>
    /// Gets the action performed (to bind or unbind) in the binding event.
    /// </summary>
    public QueueProcessorBindingAction BindingAction { get; }

    /// <summary>
    /// Gets the processor bound/unbound in the binding event.
    /// </summary>
    public IQueueProcessor<T> Processor { get; }

}
