namespace Meldania.Infrastructure.Convention
{
    public static class MessageTypeExtensions
    {
        /// <summary>
        /// Validation, Error, User, Failure and System return true. Every other value returns false,
        /// including values cast from undefined integers.
        /// </summary>
        public static bool IsErrorType(this MessageType type)
        {
            switch (type)
            {
                case MessageType.Validation:
                case MessageType.Error:
                case MessageType.User:
                case MessageType.Failure:
                case MessageType.System: return true;
            }

            return false;
        }

        public static bool IsInfoType(this MessageType type)
        {
            return type switch
            {
                MessageType.Information => true,
                _ => false,
            };
        }
    }
}
