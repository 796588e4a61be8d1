/*
 * Declares a Refit HTTP client for email processing, and Refit supplies the implementation. Each
 * method is bound by its attribute to a constant path from Routes.EmailProcessing.V1. Parameters
 * marked [Body] are serialized into the request body. Every call returns an IApiResponse wrapper,
 * and callers read the status code and any deserialized content from that wrapper. Listing calls
 * return offset pages, and single items are fetched by id or by a detail request.
 */
using JetBrains.Annotations;
using Refit;
using System.Collections.Generic;
using Meldania.Infrastructure.Structures;
using System.Threading;
using System.Threading.Tasks;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

[PublicAPI]
public interface IEmailProcessingApi
{
    [Post(Routes.EmailProcessing.V1.EmailCountByCategoryAggregation)]
    Task<IApiResponse<EmailCountByCategoryAggregation>> GetEmailCountByCategory([Body] GetEmailCountByCategoryRequest configuration, CancellationToken cancellationToken);

    [Post(Routes.EmailProcessing.V1.GetMailMessageSummaries)]
    Task<IApiResponse<OffsetDataPage<MailMessageSummary>>> GetMailMessageSummaries([Body] GetMailMessageSummariesRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// The route has no {id} placeholder, so Refit sends id as a query-string parameter rather than
    /// as part of the path.
    /// </summary>
    [Get(Routes.EmailProcessing.V1.GetMailMessage)]
    Task<IApiResponse<MailMessage>> GetMailMessage(int id, CancellationToken cancellationToken);

    [Get(Routes.EmailProcessing.V1.GetLabels)]
    Task<IApiResponse<IReadOnlyList<Label>>> GetLabels(CancellationToken cancellationToken);

    /// <summary>
    /// The non-generic IApiResponse carries status and headers but no deserialized content.
    /// </summary>
    [Post(Routes.EmailProcessing.V1.ToggleMailMessageLabel)]
    Task<IApiResponse> ToggleMailMessageLabel([Body] ToggleMailMessageLabelRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// AliasAs fixes the query parameter name. The result is a nullable int, so a response without
    /// an id deserializes to null.
    /// </summary>
    [Get(Routes.EmailProcessing.V1.GetNextMailMessageIdForLabeling)]
    Task<IApiResponse<int?>> GetNextMailMessageIdForLabeling([AliasAs("labelingAssignedToUserId")] string? labelingAssignedToUserId, CancellationToken cancellationToken);

    [Get(Routes.EmailProcessing.V1.AssignLabelingTasks)]
    Task<IApiResponse<int?>> AssignLabelingTasks([Body] AssignLabelingTaskRequest request, CancellationToken cancellationToken);

    [Get(Routes.EmailProcessing.V1.UnassignLabelingTasks)]
    Task<IApiResponse<int?>> UnassignLabelingTasks(CancellationToken cancellationToken);

    /// <summary>
    /// Results come back one offset page at a time, in the same OffsetDataPage wrapper used for
    /// message summaries.
    /// </summary>
    [Post(Routes.EmailProcessing.V1.GetMailMessageClaimSubmissions)]
    Task<IApiResponse<OffsetDataPage<MailMessageClaimSubmission>>> GetMailMessageClaimSubmissions([Body] GetMailMessageClaimSubmissionsRequest request, CancellationToken cancellationToken);

    [Post(Routes.EmailProcessing.V1.GetMailMessageClaimSubmissionDetail)]
    Task<IApiResponse<MailMessageClaimSubmissionDetail>> GetMailMessageClaimSubmissionDetail([Body] GetMailMessageClaimSubmissionDetailRequest request, CancellationToken none);

    [Post(Routes.EmailProcessing.V1.ApplyClaimSubmissionReview)]
    Task<IApiResponse> ApplyClaimSubmissionReview(ApplyClaimSubmissionReviewRequest request, CancellationToken cancellationToken);

    [Post(Routes.EmailProcessing.V1.RevertClaimSubmissionReview)]
    Task<IApiResponse> RevertClaimSubmissionReview(RevertClaimSubmissionReviewRequest revertClaimSubmissionReviewRequest, CancellationToken cancellationToken);

    [Post(Routes.EmailProcessing.V1.ApplyClaimSubmissionDataElements)]
    Task<IApiResponse> ApplyClaimSubmissionDataElements(ApplyClaimSubmissionDataElementsRequest request, CancellationToken cancellationToken);
}
