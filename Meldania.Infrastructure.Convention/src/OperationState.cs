/*
 * Tracks an operation's outcome by wrapping a MessageCollection. Success and failure are read live
 * from whether it holds an error message, while a separate short-circuit flag stops the flow
 * without failing. Every Add method forwards straight to the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

// ReSharper disable once CheckNamespace

namespace Meldania.Infrastructure.Convention;

public class OperationState : IOperationContext
{
    /// <summary>
    /// Single backing store: every status property recomputes from it on each read.
    /// </summary>
    private MessageCollection ic;

    public OperationState(MessageCollection messageCollection)
    {
        ic = messageCollection;
    }

    /// <summary>
    /// Starts empty, so IsSuccess stays true until an error is added.
    /// </summary>
    public OperationState() : this(new MessageCollection(Array.Empty<Message>()))
    {
    }

    public bool IsSuccess => !ic.HasErrorMessage;
    public bool IsFailed => ic.HasErrorMessage;
    public bool IsShortCircuit { get; private set; }

    /// <summary>
    /// Example: with no errors and ShortCircuit called, IsSuccess is true but CouldContinue is
    /// false.
    /// </summary>
    public bool CouldContinue => IsSuccess && !IsShortCircuit;

    public bool HasError => ic.HasErrorMessage;

    public void AddInfo(string text)
    {
        ic.AddInfo(text);
    }

    public void AddMessage(Message message)
    {
        ic.AddMessage(message);
    }

    public void AddMessage(string uniqueCode, params object[] args)
    {
        ic.AddMessage(uniqueCode, args);
    }

    public void AddMessages(IEnumerable<Message> messages)
    {
        ic.AddMessages(messages);
    }

    public void AddMessages(MessageCollection messages)
    {
        ic.AddMessages(messages);
    }

    public virtual void ShortCircuit()
    {
        IsShortCircuit = true;
    }

    internal MessageCollection AsMessageCollection()
    {
        return ic;
    }

    internal void Clear()
    {
        ic.Clear();
    }

    internal virtual string GenerateExceptionMessageString()
    {
        return "One or more errors occurred:  " +
               string.Join(", ", ic.ErrorMessages.Select(t => t.FormattedMessage));
    }
}
