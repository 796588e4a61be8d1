/*
 * Process-wide registry that maps message codes to template messages and hands out fresh Message
 * records from them. The static constructor seeds six ICON codes used by the convention layer
 * itself, and Add registers application codes, rejecting a code already bound to a different type
 * or text. GetMessage resolves a code, fills placeholders with string.Format when arguments are
 * given, and turns unknown codes or bad format arguments into error messages instead of throwing.
 * The named factory methods return the seeded messages.
 */
using System.Collections.Concurrent;

namespace Meldania.Infrastructure.Convention
{
    public static class Messages
    {
        /// <summary>
        /// ConcurrentDictionary lets Add and GetMessage run from several threads at once; values
        /// are templates whose text may hold {0}-style placeholders.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Message> messages;

        private const string UnknownMessage = "ICON00";
        private const string UnknownMessageById = "ICON01";
        private const string FailedResultMustContainErrorMessage = "ICON03";
        private const string OkResultCannotHaveErrorsMessage = "ICON04";
        private const string ExceptionOccurredCreatingOkResultMessage = "ICON05";
        private const string ExceptionFormattingMessage = "ICON06";

        static Messages()
        {
            messages = new ConcurrentDictionary<string, Message>();
            messages.TryAdd(UnknownMessage, new Message(UnknownMessage, MessageType.Error, "An unknown error occurred."));
            messages.TryAdd(UnknownMessageById, new Message(UnknownMessageById, MessageType.Error, "Message with code '{0}' does not exist."));
            messages.TryAdd(FailedResultMustContainErrorMessage, new Message(FailedResultMustContainErrorMessage, MessageType.Error, "A failed result must contain at least one validation or error message."));
            messages.TryAdd(OkResultCannotHaveErrorsMessage, new Message(OkResultCannotHaveErrorsMessage, MessageType.Error, "An ok result cannot contain any validation or error messages."));
            messages.TryAdd(ExceptionOccurredCreatingOkResultMessage, new Message(ExceptionOccurredCreatingOkResultMessage, MessageType.Error, "An exception occurred while creating an ok result."));
            messages.TryAdd(ExceptionFormattingMessage, new Message(ExceptionFormattingMessage, MessageType.Error, "An exception occurred while formatting the message with code '{0}'."));
        }

        public static void Add(string uniqueCode, MessageType type, string text)
        {
            var message = new Message(uniqueCode, type, text);
            var added = messages.GetOrAdd(uniqueCode, message);
            // Records compare by value, so re-adding the same code with identical type and text is
            // accepted silently; only a conflicting definition throws.
            if (message != added)
            {
                throw new InvalidOperationException($"Duplicate message code '{uniqueCode}' supplied.");
            }
        }

        public static Message GetMessage(string uniqueCode)
        {
            // An unknown code does not throw: the result keeps the requested code but carries
            // ICON01's error type and text, so "X9" becomes "[X9]:  Message with code 'X9' does
            // not exist."
            if (!messages.TryGetValue(uniqueCode, out var message))
            {
                var unknown = messages[UnknownMessageById];
                return new Message(uniqueCode, unknown.Type, string.Format(unknown.Text, uniqueCode));
            }

            return new Message(uniqueCode, message.Type, message.Text);
        }

        public static Message GetMessage(string uniqueCode, params object[] args)
        {
            // A null args array throws here, outside the try, so it is not turned into a
            // formatting message.
            ArgumentNullException.ThrowIfNull(args);
          
            try
            {
                if (!messages.TryGetValue(uniqueCode, out var message))
                {
                    var unknown = messages[UnknownMessageById];
                    return new Message(uniqueCode, unknown.Type, string.Format(unknown.Text, uniqueCode));
                }

                // With no arguments the template text is returned unformatted, so placeholders
                // such as {0} stay literal.
                return args.Length == 0
                ? new Message(uniqueCode, message.Type, message.Text)
                : new Message(uniqueCode, message.Type, string.Format(message.Text, args));
            }
            catch (FormatException)
            {
                // A template like "{0} and {1}" given one argument throws FormatException, which
                // becomes ICON06 naming the requested code rather than propagating.
                return WellKnownMessageFormat(ExceptionFormattingMessage, uniqueCode);
            }
        }

        public static Message Unknown()
        {
            return WellKnownMessage(UnknownMessage);
        }

        /// <summary>
        /// Unlike the unknown path of GetMessage, the returned message carries code ICON01 itself,
        /// with the requested code only inside the text.
        /// </summary>
        public static Message Unknown(string uniqueCode)
        {
            return WellKnownMessageFormat(UnknownMessageById, uniqueCode);
        }

        public static Message FailedResultMustContainError()
        {
            return WellKnownMessage(FailedResultMustContainErrorMessage);
        }

        public static Message OkResultCannotHaveErrors()
        {
            return WellKnownMessage(OkResultCannotHaveErrorsMessage);
        }

        public static Message ExceptionOccurredCreatingOkResult()
        {
            return WellKnownMessage(ExceptionOccurredCreatingOkResultMessage);
        }

        private static Message WellKnownMessage(string uniqueCode)
        {
            // The indexer throws for missing keys; callers here pass only the seeded ICON
            // constants.
            var message = messages[uniqueCode];
            return new Message(uniqueCode, message.Type, message.Text);
        }

        private static Message WellKnownMessageFormat(string uniqueCode, params object[] args)
        {
            ArgumentNullException.ThrowIfNull(args);

            var message = messages[uniqueCode];

            return args.Length == 0
                ? new Message(uniqueCode, message.Type, message.Text)
                : new Message(uniqueCode, message.Type, string.Format(message.Text, args));
        }
    }
}
