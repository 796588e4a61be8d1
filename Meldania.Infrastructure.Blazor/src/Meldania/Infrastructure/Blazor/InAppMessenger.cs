/*
 * Broadcasts each non-null message to OnMessageSent subscribers without awaiting the returned
 * task.
 */
namespace Meldania.Infrastructure.Blazor;

public class InAppMessenger
{
    public event Func<object, Task>? OnMessageSent;
    public void SendMessage<TMessage>(TMessage message)
    {
        if (message is not null)
            _ = OnMessageSent?.Invoke(message);
    }
}
