/*
 * Defines a single method that accepts a batch of Message objects.
 */
using System.Collections.Generic;

namespace Meldania.Infrastructure.Convention;

public interface IExecutionMessages
{
    void ApplyMessages(IEnumerable<Message> messages);
}
