/*
 * Accumulates messages and answers whether any are errors, where error means a type for which
 * IsErrorType returns true. Messages enter as ready records, as codes resolved through the static
 * Messages registry, or as plain info text. The Message-based adds skip entries already present by
 * value. GenerateErrorMessage joins the error subset into one text.
 */
namespace Meldania.Infrastructure.Convention
{
    public class MessageCollection
    {
        private readonly List<Message> internalMessages;

        public MessageCollection(IEnumerable<Message> messages)
        {
            // Copies the input into a private list, so later changes to the caller's sequence do
            // not reach this collection.
            this.internalMessages = [.. messages];
        }

        public MessageCollection() : this(Array.Empty<Message>())
        {

        }

        public bool HasErrorMessage => this.internalMessages.Any(t => t.Type.IsErrorType());

        public bool HasMessages => this.internalMessages.Count > 0;

        public IReadOnlyList<Message> Messages => this.internalMessages.AsReadOnly();

        public IEnumerable<Message> ErrorMessages => this.internalMessages.Where(t => t.Type.IsErrorType());

        public IEnumerable<string> ErrorCodes => this.internalMessages.Where(t => t.Type.IsErrorType()).Select(t => t.UniqueCode);

        public string GenerateErrorMessage()
        {
            var errorMessages = ErrorMessages.ToArray();
            if (errorMessages.Length == 0)
            {
                return string.Empty;
            }

            // One error gives "An error has occurred:  [E1]:  Bad"; three give "An operation
            // resulted in 3 errors:" followed by each formatted message on its own line.
            return (errorMessages.Length == 1 ? "An error has occurred:  " : $"An operation resulted in {errorMessages.Length} errors:{Environment.NewLine}")
                   + string.Join(Environment.NewLine, errorMessages.Select(message => message.FormattedMessage));
        }

        public void AddMessage(Message message)
        {
            // Contains uses record equality, so a second message with the same code, type and text
            // is dropped even when it is a different instance.
            if (!this.internalMessages.Contains(message))
            {
                this.internalMessages.Add(message);
            }
        }

        public void AddMessage(string uniqueCode)
        {
            this.AddMessage(Convention.Messages.GetMessage(uniqueCode));
        }

        public void AddMessage(string uniqueCode, params object[] args)
        {
            this.AddMessage(Convention.Messages.GetMessage(uniqueCode, args));
        }

        public void AddMessages(IEnumerable<Message> messages)
        {
            // Distinct drops repeats inside the input and Except drops those already held, both by
            // record value, so duplicates never enter through this path.
            this.internalMessages.AddRange(messages.Distinct().Except(this.internalMessages));
        }

        public void AddMessages(MessageCollection messages)
        {
            // Adding a collection to itself is skipped, since every message would already be
            // present.
            if (this != messages)
            {
                this.AddMessages(messages.internalMessages);
            }
        }

        public void AddInfo(string text)
        {
            // Appended with a blank code and no duplicate check, so the same info text added twice
            // appears twice and prints without a code prefix.
            this.internalMessages.Add(new Message("", MessageType.Information, text));
        }

        public void Clear()
        {
           this.internalMessages.Clear();
        }
    }
}
