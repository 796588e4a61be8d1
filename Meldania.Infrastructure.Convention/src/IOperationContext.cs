/*
 * Exposes flags describing an operation's state and lets callers add messages, codes with
 * arguments, info text, or short-circuit it.
 */
using System.Collections.Generic;

namespace Meldania.Infrastructure.Convention;

public interface IOperationContext
{
    bool IsSuccess { get; }
    bool IsFailed { get; }
    bool IsShortCircuit { get; }
    bool CouldContinue { get; }
    bool HasError { get; }
    void AddMessage(Message message);
    void AddMessage(string uniqueCode, params object[] args);
    void AddMessages(IEnumerable<Message> messages);
    void AddInfo(string text);
    void ShortCircuit();
}
