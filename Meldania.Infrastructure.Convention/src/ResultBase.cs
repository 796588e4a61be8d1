/*
 * Holds one MessageCollection and answers every error and message query from it, so a result
 * counts as failed only if that collection reports an error message. The value properties default
 * to "no value" and are virtual, so subclasses that carry a value override them. The parameterless
 * constructor starts from an empty message array, and the OperationState constructor converts the
 * state with AsMessageCollection.
 */
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Structures.Extensions;

namespace Meldania.Infrastructure.Convention;

public abstract class ResultBase : IResult
{
    /// <summary>
    /// Assigned only in the constructor, and AsMessageCollection returns this same instance rather
    /// than building a new collection.
    /// </summary>
    private MessageCollection messages;

    protected ResultBase(MessageCollection messageCollection)
    {
        messages = messageCollection;
    }

    protected ResultBase() : this(new MessageCollection(Array.Empty<Message>())) { }
    protected ResultBase(OperationState state) : this(state.AsMessageCollection()) { }

    public bool HasError => messages.HasErrorMessage;

    public bool HasNoError => !HasError;

    public virtual bool HasValue => false;

    public virtual bool HasNoValue => true;

    public virtual bool HasValueAndNoError => false;

    public IReadOnlyList<Message> Messages => messages.Messages;

    public IEnumerable<Message> ErrorMessages => messages.ErrorMessages;

    public IEnumerable<string> ErrorCodes => messages.ErrorCodes;

    public MessageCollection AsMessageCollection() => messages;

    /// <summary>
    /// Virtual so that a subclass can change the text it produces; the default passes the call
    /// straight to the collection.
    /// </summary>
    public virtual string GenerateErrorMessage() => messages.GenerateErrorMessage();
}
