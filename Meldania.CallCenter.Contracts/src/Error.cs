/*
 * Defines the call center's error codes as string properties and registers each one in Messages
 * with a message type and text. Registration runs in the static constructor of Codes, so it
 * happens once, the first time any member of Codes is used. Failure entries cover records or data
 * that were not found or are null, and Error entries cover failed mailbox operations and the lack
 * of registered models.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.CallCenter.Contracts;

public class Error
{
    public static class Codes
    {
        /// <summary>
        /// Codes run from CALLCENTER01 to CALLCENTER12. A new code needs a distinct string and its
        /// own entry in the static constructor.
        /// </summary>
        public static string MailMessageNotFound { get; } = "CALLCENTER01";
        public static string ClassificationModelNotFound { get; } = "CALLCENTER02";
        public static string MailMessageClaimSubmissionNotFound { get; } = "CALLCENTER03";
        public static string MailMessageSourceNotFound { get; } = "CALLCENTER04";
        public static string NoRegisteredModels { get; } = "CALLCENTER05";
        public static string FailedToCreateMailFolder { get; } = "CALLCENTER06";
        public static string FailedToCreateRule { get; } = "CALLCENTER07";
        public static string MailFolderNotfound { get; } = "CALLCENTER08";
        public static string FailedToSaveMailMessages { get; } = "CALLCENTER09";
        public static string FailedToFindMailbox { get; } = "CALLCENTER10";
        public static string FailedToReceiveMailFolderAfterCreation { get; } = "CALLCENTER11";
        public static string MailMessageSourceEmailAddressNull { get; } = "CALLCENTER12";

        /// <summary>
        /// Static property initializers run before this body, so every code already holds its
        /// string when it is added.
        /// </summary>
        static Codes()
        {
            Messages.Add(MailMessageNotFound, MessageType.Failure, "The mail message was not found.");
            Messages.Add(ClassificationModelNotFound, MessageType.Failure, "The classification model was not found.");
            // Texts with {0} or {1} carry composite format placeholders; texts without them take
            // no arguments.
            Messages.Add(MailMessageClaimSubmissionNotFound, MessageType.Failure, "The mail message claim submission with id: {0} was not found.");
            Messages.Add(MailMessageSourceNotFound, MessageType.Failure, "The mail message source with id: {0} was not found.");
            Messages.Add(NoRegisteredModels, MessageType.Error, "Failed to find any ClassificationModels registered in the database.");
            // In two-placeholder texts, the folder or rule name comes first and the mailbox
            // second.
            Messages.Add(FailedToCreateMailFolder, MessageType.Error, "Failed to create mail folder {0} in mailbox {1}.");
            Messages.Add(FailedToCreateRule, MessageType.Error, "Failed to create rule {0} in mailbox {1}.");
            Messages.Add(MailFolderNotfound, MessageType.Error, "Mail folder {0} not found in mailbox {1}.");
            Messages.Add(FailedToSaveMailMessages, MessageType.Error, "Failed to save mail messages for mailbox {0}.");
            Messages.Add(FailedToFindMailbox, MessageType.Error, "Failed to find mail folders for email address: {0}. The user was invalid, this probably means the email address doesn't exist or permissions are lacking.");
            Messages.Add(FailedToReceiveMailFolderAfterCreation, MessageType.Error, "Failed to receive a mail folder after a successful response from Microsoft Graph. Create was for folder {0} and mailbox {1}.");
            Messages.Add(MailMessageSourceEmailAddressNull, MessageType.Failure, "MailMessageSource.MailboxAddress is null.");
        }
    }
}
