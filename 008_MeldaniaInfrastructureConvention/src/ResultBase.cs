using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Structures.Extensions;

namespace Meldania.Infrastructure.Convention;

/// <summary>
/// Base for every result: holds one message collection and derives error state from it, so a result
/// has an error exactly when that collection holds an error message.
/// </summary>
public abstract class ResultBase : IResult
{
    private MessageCollection messages;

    protected ResultBase(MessageCollection messageCollection)
    {
        messages = messageCollection;
    }

    /// <summary>
    /// An empty collection means no messages, so HasError is false.
    /// </summary>
    protected ResultBase() : this(new MessageCollection(Array.Empty<Message>())) { }
    protected ResultBase(OperationState state) : this(state.AsMessageCollection()) { }

    public bool HasError => messages.HasErrorMessage;

    public bool HasNoError => !HasError;

    /// <summary>
    /// A result without a value type always reports no value; ValueResult overrides these three.
    /// </summary>
    public virtual bool HasValue => false;

    public virtual bool HasNoValue => true;

    public virtual bool HasValueAndNoError => false;

    public IReadOnlyList<Message> Messages => messages.Messages;

    public IEnumerable<Message> ErrorMessages => messages.ErrorMessages;

    public IEnumerable<string> ErrorCodes => messages.ErrorCodes;

    public MessageCollection AsMessageCollection() => messages;

    /// <summary>
    /// Returns an empty string when there are no error messages.
    /// </summary>
    public virtual string GenerateErrorMessage()
    {
        var errorMessages = messages.ErrorMessages.ToArray();
        if (errorMessages.Length == 0)
        {
            return string.Empty;
        }

        // One error gives a single-line summary with a two-space gap after the colon; two or more
        // give a count header, e.g. "An operation resulted in 2 errors:", and then one formatted
        // message per line.
        return (errorMessages.Length == 1 ? "An error has occurred:  " : $"An operation resulted in {errorMessages.Length} errors:{Environment.NewLine}")
               + string.Join(Environment.NewLine, errorMessages.Select(message => message.FormattedMessage));
    }
}
