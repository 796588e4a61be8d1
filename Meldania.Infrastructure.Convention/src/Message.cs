/*
 * Immutable message pairing a code, a type and text; as a record, two messages with equal code,
 * type and text compare equal, which the collection's duplicate checks rely on.
 */
namespace Meldania.Infrastructure.Convention
{
    public record Message
    {
        public Message(string uniqueCode, MessageType type, string text)
        {
            UniqueCode = uniqueCode;
            Type = type;
            Text = text;
        }

        public string UniqueCode { get; }

        public string Text { get; }

        public MessageType Type { get; }

        /// <summary>
        /// Code "E1" with text "Bad" gives "[E1]:  Bad" with two spaces; a blank code yields the
        /// text alone, or an empty string when the text is null.
        /// </summary>
        public string FormattedMessage =>
            !string.IsNullOrWhiteSpace(UniqueCode)
            ? $"[{UniqueCode}]:  {Text}"
            : Text ?? "";

        public override string ToString() => FormattedMessage;
    }
}
