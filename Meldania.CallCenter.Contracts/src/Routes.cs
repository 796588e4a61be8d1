/*
 * Holds the URL paths for the call center API as string constants, grouped by area and version so
 * Refit method attributes can reference them. Attribute arguments must be compile-time constants,
 * so these fields are const rather than static readonly. Refit requires every route to start with
 * a slash, and each entry here does. Each path begins with /api/v1/callCenter, so a client's base
 * address supplies only the scheme, the host and any prefix. Paths differ only in their last one
 * or two segments.
 */
using JetBrains.Annotations;

namespace Meldania.CallCenter.Contracts;

[PublicAPI]
public static class Routes
{
    [PublicAPI]
    public static class EmailProcessing
    {
        public static class V1
        {
            public const string EmailCountByCategoryAggregation = "/api/v1/callCenter/emailProcessing/emailCountByCategoryAggregation";
            public const string GetLabels = "/api/v1/callCenter/emailProcessing/getLabels";
            public const string GetMailMessageSummaries = "/api/v1/callCenter/emailProcessing/getMailMessageSummaries";
            public const string GetMailMessage = "/api/v1/callCenter/emailProcessing/getMailMessage";
            public const string ToggleMailMessageLabel = "/api/v1/callCenter/emailProcessing/toggleMailMessageLabel";
            public const string GetNextMailMessageIdForLabeling = "/api/v1/callCenter/emailProcessing/getNextMailMessageIdForLabeling";
            public const string CreateTrainingDataSet = "/api/v1/callCenter/emailProcessing/createTrainingDataSet";
            public const string AssignLabelingTasks = "/api/v1/callCenter/emailProcessing/assignLabelingTasks";
            public const string UnassignLabelingTasks = "/api/v1/callCenter/emailProcessing/unassignLabelingTasks";
            public const string DownloadAttachment = "/api/v1/callCenter/emailProcessing/downloadAttachment";
            public const string GetMailMessageClaimSubmissions = "/api/v1/callCenter/emailProcessing/getMailMessageClaimSubmissions";
            public const string GetMailMessageClaimSubmissionDetail = "/api/v1/callCenter/emailProcessing/getMailMessageClaimSubmissionDetail";
            public const string ApplyClaimSubmissionReview = "/api/v1/callCenter/emailProcessing/applyClaimSubmissionReview";
            public const string RevertClaimSubmissionReview = "/api/v1/callCenter/emailProcessing/revertClaimSubmissionReview";
            public const string ApplyClaimSubmissionDataElements = "/api/v1/callCenter/emailProcessing/applyClaimSubmissionDataElements";
            /// <summary>
            /// These mail message source and classification model paths sit in EmailProcessing.V1,
            /// although their second segment is mailMessageSources or classificationModels instead
            /// of emailProcessing.
            /// </summary>
            public const string GetMailMessageSources = "/api/v1/callCenter/mailMessageSources/getMailMessageSources";
            public const string UpsertMailMessageSource = "/api/v1/callCenter/mailMessageSources/upsertMailMessageSource";
            /// <summary>
            /// The {id} segment is a template, here and in DeleteClassificationModel. Refit
            /// replaces it with the value of a method parameter named id.
            /// </summary>
            public const string DeleteMailMessageSource = "/api/v1/callCenter/mailMessageSources/deleteMailMessageSource/{id}";
            public const string GetClassificationModels = "/api/v1/callCenter/classificationModels/getClassificationModels";
            public const string UpsertClassificationModel = "/api/v1/callCenter/classificationModels/upsertClassificationModel";
            public const string DeleteClassificationModel = "/api/v1/callCenter/classificationModels/deleteClassificationModel/{id}";
        }
    }
}
