/*
 * Defines the module's error codes as get-only static properties, each returning a fixed "MARKETO"
 * string. A static constructor registers every code with
 * Meldania.Infrastructure.Convention.Messages, together with its message type and text template.
 * MARKETO00 and MARKETO07 are registered as Error, and the rest as Validation. Templates with {0}
 * {1} expect two format arguments. The others take none.
 */
namespace Meldania.Marketing.Contracts;

public class Error
{
    /// <summary>
    /// These are properties rather than const fields, so reading any code runs the static
    /// constructor first. A const would be inlined at the call site and would not trigger it. As a
    /// result, every message is registered before any code can be used.
    /// </summary>
    public static class Codes
    {
        public static string ErrorUnspecified
        { get { return "MARKETO00"; } }
        
        public static string MinimumOfferSynchronizationBatchSizeSubceeded
        { get { return "MARKETO01"; } }

        public static string MaximumOfferSynchronizationBatchSizeExceeded
        { get { return "MARKETO02"; } }

        public static string MinimumOfferSyncIntervalSubceeded
        { get { return "MARKETO03"; } }

        public static string IssueDateHighWaterMarkCannotBeInTheFuture
        { get { return "MARKETO04"; } }

        public static string TimezoneOffsetMismatch
        { get { return "MARKETO05"; } }

        public static string OfferNotFound
        { get { return "MARKETO06"; } }

        public static string CouldNotParseBusinessCriticalFailure
        { get { return "MARKETO07"; } }

        /// <summary>
        /// Each code needs exactly one Add here with a matching type and template. A new property
        /// without its Add line would have no registered message. Templates must keep their
        /// placeholder count in step with the arguments passed wherever the code is reported.
        /// </summary>
        static Codes()
        {
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.ErrorUnspecified, Infrastructure.Convention.MessageType.Error, "An unspecified error occurred.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.MinimumOfferSynchronizationBatchSizeSubceeded, Infrastructure.Convention.MessageType.Validation, "The minimum offer synchronization batch size of {0} {1} was subceeded.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.MaximumOfferSynchronizationBatchSizeExceeded, Infrastructure.Convention.MessageType.Validation, "The maximum offer synchronization batch size of {0} {1} was exceeded.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.MinimumOfferSyncIntervalSubceeded, Infrastructure.Convention.MessageType.Validation, "The minimum offer synchronization interval of {0} {1} was subceeded.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.IssueDateHighWaterMarkCannotBeInTheFuture, Infrastructure.Convention.MessageType.Validation, "The issue date high water mark must not be in the future.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.TimezoneOffsetMismatch, Infrastructure.Convention.MessageType.Validation, "When supplying multiple dates that include timezone information, the time zones must match.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.OfferNotFound, Infrastructure.Convention.MessageType.Validation, "The offer was not found.");
            Meldania.Infrastructure.Convention.Messages.Add(Error.Codes.CouldNotParseBusinessCriticalFailure, Infrastructure.Convention.MessageType.Error, "Could not parse business critical failure: {0} {1}");
        }
    }
}
