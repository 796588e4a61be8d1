namespace Meldania.Infrastructure.Convention
{
    public class MessageCollection
    {
        private readonly List<Message> internalMessages;
        /// <summary>
        /// Built only on the first AddMessage(Message) call, from the sequence passed to the
        /// constructor. Only that overload consults this set.
        /// </summary>
        private readonly Lazy<HashSet<Message>> uniqueMessages;

        public MessageCollection(IEnumerable<Message> messages)
        {
            this.internalMessages = [.. messages];
            this.uniqueMessages = new Lazy<HashSet<Message>>(() => messages.ToHashSet());
        }

        public MessageCollection() : this(Array.Empty<Message>())
        {

        }

        /// <summary>
        /// Both Validation and Error messages count as errors here.
        /// </summary>
        public bool HasErrorMessage => this.internalMessages.Any(t => t.Type.IsErrorType());

        public bool HasMessages => this.internalMessages.Count > 0;

        public IReadOnlyList<Message> Messages => this.internalMessages.AsReadOnly();

        public IEnumerable<Message> ErrorMessages => this.internalMessages.Where(t => t.Type.IsErrorType());

        public IEnumerable<string> ErrorCodes => this.internalMessages.Where(t => t.Type.IsErrorType()).Select(t => t.UniqueCode);

        public void AddMessage(Message message)
        {
            if (this.uniqueMessages.Value.Add(message))
            {
                this.internalMessages.Add(message);
            }
        }

        public void AddMessage(string uniqueCode)
        {
            this.internalMessages.Add(Convention.Messages.GetMessage(uniqueCode));
        }

        public void AddMessage(string uniqueCode, params object[] args)
        {
            this.internalMessages.Add(Convention.Messages.GetMessage(uniqueCode, args));
        }

        public void AddMessages(IEnumerable<Message> messages)
        {
            // Distinct drops repeats within the input, and Except drops messages already held.
            // Both use record value equality.
            this.internalMessages.AddRange(messages.Distinct().Except(this.internalMessages));
        }

        public void AddMessages(MessageCollection messages)
        {
            // Reference comparison. Adding a collection to itself is skipped, so its list is never
            // appended to while it is being enumerated.
            if (this != messages)
            {
                this.AddMessages(messages.internalMessages);
            }
        }

        public void AddInfo(string text)
        {
            this.internalMessages.Add(new Message("", MessageType.Information, text));
        }

        public void Clear()
        {
           this.internalMessages.Clear();
        }
    }
}
