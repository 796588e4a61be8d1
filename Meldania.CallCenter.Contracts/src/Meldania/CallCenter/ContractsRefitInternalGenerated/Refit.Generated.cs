/*
 * Supplies HTTP client classes for the IEmailProcessingApi and IMailMessageSourceApi interfaces,
 * plus a marker attribute and a module initializer that keeps those classes in the built assembly.
 * Every client method follows the same path. It boxes its parameters into an object array in
 * declaration order, then asks the shared IRequestBuilder for the delegate bound to the interface
 * method with the same name and parameter types. It invokes that delegate with the instance's
 * HttpClient and the array, casts the returned object to the method's Task type and awaits it.
 * Each client's only state is the HttpClient and IRequestBuilder captured by its constructor. Each
 * operation appears twice, once as a public method and once as an explicit interface
 * implementation, with identical bodies.
 */
#pragma warning disable
namespace Meldania.CallCenter.ContractsRefitInternalGenerated
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Diagnostics;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json;

    /// <summary>
    /// Marker attribute applied to the Generated class and its nested clients; it holds two public
    /// flags and no logic of its own. Its AttributeUsage list permits it on almost any declaration,
    /// and as an internal sealed class it is visible only inside this assembly.
    /// EditorBrowsable(Never) hides it from code completion, and ExcludeFromCodeCoverage keeps it
    /// out of coverage reports.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Public flag that keeps its default of false at every use here, because each [Preserve]
        /// in this document passes no named arguments.
        /// </summary>
        public bool AllMembers;
        /// <summary>
        /// Second flag, likewise never assigned by the usages shown, so it stays false.
        /// </summary>
        public bool Conditional;
    }
}
#pragma warning restore
#pragma warning disable
namespace Refit.Implementation
{
    using global::System;
    using global::System.ComponentModel;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.Runtime.CompilerServices;
    using global::System.Threading;
    using global::System.Threading.Tasks;
    using global::System.Diagnostics;
    using global::System.Collections.Generic;
    using global::System.Reflection;
    using global::System.Net;
    using global::System.Net.Http;
    using global::Refit;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json;
    using global::Meldania.CallCenter.ContractsRefitInternalGenerated;

    /// <inheritdoc />
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [Preserve]
    [Obfuscation(Exclude = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    static class Generated
    {
        /// <summary>
        /// The runtime runs a [ModuleInitializer] method once, when this module is first accessed.
        /// The body is empty because the method exists only to carry DynamicDependency. That
        /// attribute tells the IL trimmer to keep every member of Generated, including the nested
        /// client classes, even though no code here refers to them by name.
        /// </summary>
        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(global::Refit.Implementation.Generated))]
        public static void Initialize()
        {
        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class MeldaniaCallCenterContractsEmailProcessingIEmailProcessingApi : global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            /// <summary>
            /// Source of the per-method delegates, assigned once in the constructor and never
            /// replaced. Every call passes a method name plus a parameter Type array, so the
            /// builder can pick the right interface method even when names are overloaded.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public MeldaniaCallCenterContractsEmailProcessingIEmailProcessingApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                // No null checks are made here. A null builder surfaces as a
                // NullReferenceException on the first method call, and a null client is handed to
                // the delegate unchanged.
                Client = client;
                // The this. qualifier is required because the constructor parameter has the same
                // name as the field.
                this.requestBuilder = requestBuilder;
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.EmailCountByCategoryAggregation>> GetEmailCountByCategory(global::Meldania.CallCenter.Contracts.EmailProcessing.GetEmailCountByCategoryRequest configuration, CancellationToken cancellationToken)
            {
                // The delegate reads arguments by position, so their order must match the
                // interface parameter order; the CancellationToken struct is boxed into the array
                // alongside the request.
                var arguments = new object[] { configuration, cancellationToken };
                // BuildRestResultFuncForMethod returns a delegate whose result is typed as object;
                // invoking it with (Client, arguments) yields the running task. That task must be
                // cast to the exact Task<IApiResponse<...>> type before awaiting, and any other
                // task type throws InvalidCastException. ConfigureAwait(false) resumes off the
                // caller's synchronization context, so blocking on the result from a UI thread
                // does not deadlock on the continuation.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.EmailCountByCategoryAggregation>>)requestBuilder.BuildRestResultFuncForMethod("GetEmailCountByCategory", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetEmailCountByCategoryRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSummary>>> GetMailMessageSummaries(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageSummariesRequest request, CancellationToken cancellationToken)
            {
                // The request object occupies a single array slot; whether its properties become
                // query values or a body is decided by the attributes on the interface method, not
                // here.
                var arguments = new object[] { request, cancellationToken };
                // The result type is an OffsetDataPage of summaries, so one call yields one page;
                // fetching more means calling again with a different request.
                return await ((Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSummary>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageSummaries", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageSummariesRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessage>> GetMailMessage(int id, CancellationToken cancellationToken)
            {
                // Example: GetMailMessage(42, token) builds { 42, token }, with 42 boxed as int.
                // The Type array { typeof(int), typeof(CancellationToken) } must stay in step with
                // the parameter list, or the builder cannot find a matching interface method.
                var arguments = new object[] { id, cancellationToken };
                // The awaited IApiResponse<MailMessage> is returned exactly as the delegate
                // produced it; this method adds no checks on status or content.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessage>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessage", new Type[] { typeof(int), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.Label>>> GetLabels(CancellationToken cancellationToken)
            {
                // With only a token, the array has a single element; the delegate still receives
                // an array, never null.
                var arguments = new object[] { cancellationToken };
                // Labels come back as IReadOnlyList, so through this type callers can read the
                // list but not change it.
                return await ((Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.Label>>>)requestBuilder.BuildRestResultFuncForMethod("GetLabels", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse> ToggleMailMessageLabel(global::Meldania.CallCenter.Contracts.EmailProcessing.ToggleMailMessageLabelRequest request, CancellationToken cancellationToken)
            {
                // Same two-slot layout as the other request-plus-token methods: request first,
                // token second.
                var arguments = new object[] { request, cancellationToken };
                // The non-generic IApiResponse carries status and headers but no typed body, so
                // the cast target has no type argument.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ToggleMailMessageLabel", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ToggleMailMessageLabelRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<int?>> GetNextMailMessageIdForLabeling(string labelingAssignedToUserId, CancellationToken cancellationToken)
            {
                // The string user id may be null and is stored in the array unchanged; how a null
                // value is rendered in the request is left to the builder's formatting.
                var arguments = new object[] { labelingAssignedToUserId, cancellationToken };
                // The int? content type lets a response carry no id, so callers must check Content
                // for null as well as checking the status.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("GetNextMailMessageIdForLabeling", new Type[] { typeof(string), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<int?>> AssignLabelingTasks(global::Meldania.CallCenter.Contracts.EmailProcessing.AssignLabelingTaskRequest request, CancellationToken cancellationToken)
            {
                // Request first, token second, matching the interface parameter order the builder
                // resolves against.
                var arguments = new object[] { request, cancellationToken };
                // Returns the same int? shape as GetNextMailMessageIdForLabeling, so the same null
                // handling applies to the content.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("AssignLabelingTasks", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.AssignLabelingTaskRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<int?>> UnassignLabelingTasks(CancellationToken cancellationToken)
            {
                // Takes no request object, so as with GetLabels, the only array element is the
                // token.
                var arguments = new object[] { cancellationToken };
                // Also yields int? content, which callers must null-check before use.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("UnassignLabelingTasks", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmission>>> GetMailMessageClaimSubmissions(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionsRequest request, CancellationToken cancellationToken)
            {
                // The request goes in slot zero and the token in slot one; reordering these
                // without changing the Type array breaks the match.
                var arguments = new object[] { request, cancellationToken };
                // Another OffsetDataPage result, so only one page of claim submissions comes back
                // per call.
                return await ((Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmission>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageClaimSubmissions", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionsRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmissionDetail>> GetMailMessageClaimSubmissionDetail(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionDetailRequest request, CancellationToken none)
            {
                // The token parameter is named none here but is used like every other token: it is
                // the second array element and is declared as CancellationToken in the Type array.
                var arguments = new object[] { request, none };
                // The method-name string must match the interface member exactly; a typo would
                // only show up at run time, when the builder fails to resolve it.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmissionDetail>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageClaimSubmissionDetail", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionDetailRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse> ApplyClaimSubmissionReview(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionReviewRequest request, CancellationToken cancellationToken)
            {
                // Two-slot array: request, then token.
                var arguments = new object[] { request, cancellationToken };
                // A non-generic IApiResponse again; success or failure is read from the response
                // status rather than from a body.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyClaimSubmissionReview", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionReviewRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse> RevertClaimSubmissionReview(global::Meldania.CallCenter.Contracts.EmailProcessing.RevertClaimSubmissionReviewRequest revertClaimSubmissionReviewRequest, CancellationToken cancellationToken)
            {
                // The parameter name differs from its siblings, but only the position and Type
                // entry matter to the builder, not the name.
                var arguments = new object[] { revertClaimSubmissionReviewRequest, cancellationToken };
                // Same outcome-only response shape as ApplyClaimSubmissionReview.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("RevertClaimSubmissionReview", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.RevertClaimSubmissionReviewRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse> ApplyClaimSubmissionDataElements(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionDataElementsRequest request, CancellationToken cancellationToken)
            {
                // Request, then token, as in the other write operations.
                var arguments = new object[] { request, cancellationToken };
                // The cast to Task<IApiResponse> must match the interface return type; changing
                // one without the other causes an InvalidCastException at run time.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyClaimSubmissionDataElements", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionDataElementsRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.EmailCountByCategoryAggregation>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetEmailCountByCategory(global::Meldania.CallCenter.Contracts.EmailProcessing.GetEmailCountByCategoryRequest configuration, CancellationToken cancellationToken)
            {
                // This is an explicit interface implementation. C# binds calls made through an
                // IEmailProcessingApi reference here rather than to the public method above. A
                // change to a request must therefore be made in both copies, or the two call paths
                // will send different requests.
                var arguments = new object[] { configuration, cancellationToken };
                // Uses the same name and Type array as the public GetEmailCountByCategory, so both
                // paths obtain a delegate for the same interface method.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.EmailCountByCategoryAggregation>>)requestBuilder.BuildRestResultFuncForMethod("GetEmailCountByCategory", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetEmailCountByCategoryRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSummary>>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetMailMessageSummaries(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageSummariesRequest request, CancellationToken cancellationToken)
            {
                // Mirrors the public GetMailMessageSummaries; arguments keep the same order.
                var arguments = new object[] { request, cancellationToken };
                // Same page result and cast as the public copy.
                return await ((Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSummary>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageSummaries", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageSummariesRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessage>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetMailMessage(int id, CancellationToken cancellationToken)
            {
                // Example again: an id of 7 becomes { 7, token }, matching { typeof(int),
                // typeof(CancellationToken) }.
                var arguments = new object[] { id, cancellationToken };
                // Interface callers reach this copy, so its cast must stay identical to the public
                // one.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessage>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessage", new Type[] { typeof(int), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.Label>>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetLabels(CancellationToken cancellationToken)
            {
                // The array holds just the token, as in the public GetLabels.
                var arguments = new object[] { cancellationToken };
                // Same read-only label list result.
                return await ((Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.Label>>>)requestBuilder.BuildRestResultFuncForMethod("GetLabels", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.ToggleMailMessageLabel(global::Meldania.CallCenter.Contracts.EmailProcessing.ToggleMailMessageLabelRequest request, CancellationToken cancellationToken)
            {
                // Request and token, as in the public ToggleMailMessageLabel.
                var arguments = new object[] { request, cancellationToken };
                // Outcome-only response, awaited with ConfigureAwait(false) like every other call
                // here.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ToggleMailMessageLabel", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ToggleMailMessageLabelRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<int?>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetNextMailMessageIdForLabeling(string labelingAssignedToUserId, CancellationToken cancellationToken)
            {
                // The user id string is placed in the array as given, including null.
                var arguments = new object[] { labelingAssignedToUserId, cancellationToken };
                // The int? content may be null, as in the public copy.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("GetNextMailMessageIdForLabeling", new Type[] { typeof(string), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<int?>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.AssignLabelingTasks(global::Meldania.CallCenter.Contracts.EmailProcessing.AssignLabelingTaskRequest request, CancellationToken cancellationToken)
            {
                // Request first, token second.
                var arguments = new object[] { request, cancellationToken };
                // Same int? result shape as the public AssignLabelingTasks.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("AssignLabelingTasks", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.AssignLabelingTaskRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<int?>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.UnassignLabelingTasks(CancellationToken cancellationToken)
            {
                // Token-only array.
                var arguments = new object[] { cancellationToken };
                // Interface callers get this copy's result; it matches the public
                // UnassignLabelingTasks.
                return await ((Task<IApiResponse<int?>>)requestBuilder.BuildRestResultFuncForMethod("UnassignLabelingTasks", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmission>>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetMailMessageClaimSubmissions(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionsRequest request, CancellationToken cancellationToken)
            {
                // Same two-slot layout as the public GetMailMessageClaimSubmissions.
                var arguments = new object[] { request, cancellationToken };
                // One page per call, as in the public copy.
                return await ((Task<IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmission>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageClaimSubmissions", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionsRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmissionDetail>> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.GetMailMessageClaimSubmissionDetail(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionDetailRequest request, CancellationToken none)
            {
                // The parameter named none is still the cancellation token and fills the second
                // slot.
                var arguments = new object[] { request, none };
                // Cast target must match the interface's MailMessageClaimSubmissionDetail response
                // type.
                return await ((Task<IApiResponse<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageClaimSubmissionDetail>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageClaimSubmissionDetail", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.GetMailMessageClaimSubmissionDetailRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.ApplyClaimSubmissionReview(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionReviewRequest request, CancellationToken cancellationToken)
            {
                // Request, then token.
                var arguments = new object[] { request, cancellationToken };
                // Outcome-only response, mirroring the public ApplyClaimSubmissionReview.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyClaimSubmissionReview", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionReviewRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.RevertClaimSubmissionReview(global::Meldania.CallCenter.Contracts.EmailProcessing.RevertClaimSubmissionReviewRequest revertClaimSubmissionReviewRequest, CancellationToken cancellationToken)
            {
                // Position, not the long parameter name, is what the delegate relies on.
                var arguments = new object[] { revertClaimSubmissionReviewRequest, cancellationToken };
                // Same non-generic response as the public copy.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("RevertClaimSubmissionReview", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.RevertClaimSubmissionReviewRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse> global::Meldania.CallCenter.Contracts.EmailProcessing.IEmailProcessingApi.ApplyClaimSubmissionDataElements(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionDataElementsRequest request, CancellationToken cancellationToken)
            {
                // Request, then token, mirroring the public ApplyClaimSubmissionDataElements.
                var arguments = new object[] { request, cancellationToken };
                // The last interface member of this client; like the rest, it resolves its
                // delegate by name and Type array on every call.
                return await ((Task<IApiResponse>)requestBuilder.BuildRestResultFuncForMethod("ApplyClaimSubmissionDataElements", new Type[] { typeof(global::Meldania.CallCenter.Contracts.EmailProcessing.ApplyClaimSubmissionDataElementsRequest), typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
        }

        /// <inheritdoc />
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        class MeldaniaCallCenterContractsEmailProcessingIMailMessageSourceApi : global::Meldania.CallCenter.Contracts.EmailProcessing.IMailMessageSourceApi
        {
            /// <inheritdoc />
            public HttpClient Client { get; }
            /// <summary>
            /// Same role as in the email client: this builder resolves GetMailMessageSources by
            /// name and parameter types on every call.
            /// </summary>
            readonly IRequestBuilder requestBuilder;

            /// <inheritdoc />
            public MeldaniaCallCenterContractsEmailProcessingIMailMessageSourceApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                // Stored without null checks, so a missing client or builder only shows up when a
                // method is called.
                Client = client;
                // The this. qualifier separates the field from the same-named parameter.
                this.requestBuilder = requestBuilder;
            }
            
            /// <inheritdoc />
            public async Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSource>>> GetMailMessageSources(CancellationToken cancellationToken)
            {
                // A token-only array, like GetLabels on the other client.
                var arguments = new object[] { cancellationToken };
                // The sources come back as a read-only list inside the response; the cast must
                // match the interface return type exactly.
                return await ((Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSource>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageSources", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }

            /// <inheritdoc />
            async Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSource>>> global::Meldania.CallCenter.Contracts.EmailProcessing.IMailMessageSourceApi.GetMailMessageSources(CancellationToken cancellationToken)
            {
                // Explicit implementation that interface callers reach; the body is identical to
                // the public method above.
                var arguments = new object[] { cancellationToken };
                // Resolves the same GetMailMessageSources delegate and awaits it with
                // ConfigureAwait(false), returning the response unchanged.
                return await ((Task<IApiResponse<IReadOnlyList<global::Meldania.CallCenter.Contracts.EmailProcessing.MailMessageSource>>>)requestBuilder.BuildRestResultFuncForMethod("GetMailMessageSources", new Type[] { typeof(CancellationToken) })(Client, arguments)).ConfigureAwait(false);
            }
        }
    }
}
#pragma warning restore
