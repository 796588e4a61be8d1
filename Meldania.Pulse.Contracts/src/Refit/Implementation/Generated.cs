/*
 * Implements each of the four Refit contracts with a private nested class that turns an interface
 * call into an HTTP request. Every method packs its arguments into an object array and asks the
 * shared IRequestBuilder for a request function, keyed by method name plus a static array of
 * parameter types. It then invokes that function with the stored HttpClient and casts the returned
 * object to the interface's exact Task type before awaiting it. Each class receives its builder
 * and client once, in the constructor, and keeps them for its lifetime. PreserveAttribute and the
 * DynamicDependency on the module initializer mark these classes so that trimming keeps them.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using Meldania.Infrastructure.Structures;
using Meldania.Pulse.Contracts;
using Meldania.Pulse.Contracts.Admin;
using Meldania.Pulse.Contracts.Approvals;
using Meldania.Pulse.Contracts.Dashboard;
using Meldania.Pulse.Contracts.LocalLogs;
using Meldania.Pulse.ContractsRefitInternalGenerated;

#pragma warning disable
namespace Refit.Implementation
{
    /// <summary>
    /// Holds one implementation class per contract. Each nested name joins the interface's
    /// namespace and name without dots: Meldania.Pulse.Contracts.Admin.IAdminApi becomes
    /// MeldaniaPulseContractsAdminIAdminApi. Renaming an interface or moving it to another
    /// namespace therefore changes the matching class name.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DebuggerNonUserCode]
    [global::Meldania.Pulse.ContractsRefitInternalGenerated.Preserve]
    [Obfuscation(Exclude = true)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class Generated
    {
        /// <summary>
        /// Runs when the module is loaded and has an empty body. Its purpose is the
        /// DynamicDependency attribute, which tells the trimmer to keep every member of Generated,
        /// including the private nested classes that no shown code names directly.
        /// </summary>
        [ModuleInitializer]
        [DynamicDependency(DynamicallyAccessedMemberTypes.All, typeof(Generated))]
        public static void Initialize()
        {
        }

        /// <summary>
        /// Serves IAdminApi. Its three interface methods return a plain Dictionary, a concrete
        /// ApiResponse and an IApiResponse. Because of that, a failing status throws for the first
        /// call, while the other two return it as part of the response.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::Meldania.Pulse.ContractsRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class MeldaniaPulseContractsAdminIAdminApi : global::Meldania.Pulse.Contracts.Admin.IAdminApi
        {
            /// <summary>
            /// Shared by every method of this instance. It turns a method name and parameter-type
            /// list into a function that builds and sends the request.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            /// <summary>
            /// Both arguments are stored as given, with no null checks, so a missing client or
            /// builder only shows up when a method is first called.
            /// </summary>
            public MeldaniaPulseContractsAdminIAdminApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            /// <summary>
            /// Exposes the same HttpClient that every call on this instance uses, including its
            /// base address and default headers.
            /// </summary>
            public HttpClient Client { get; }

            /// <summary>
            /// The result type is a bare Dictionary rather than an API response wrapper. As a
            /// result, a non-success status surfaces as a thrown Refit ApiException, not as a value
            /// the caller can inspect.
            /// </summary>
            public async Task<global::System.Collections.Generic.Dictionary<string, object>> GetConfigurationValues(CancellationToken cancellationToken)
            {
                // The argument positions must follow the interface parameter order, because the
                // builder maps values to parameters by index. Here the token is the only entry,
                // and the builder uses it for cancellation rather than placing it in the URL.
                var arguments = new object[] { cancellationToken };
                // The name together with the type array identifies the interface method, whose Get
                // route and attributes define the request. The null argument means no generic type
                // arguments are supplied, which suits this non-generic method.
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetConfigurationValues", ______typeParameters, null);
                // The function returns object, so the cast has to name the exact Task type of the
                // interface method. Changing the contract's return type without changing this cast
                // would throw InvalidCastException.
                var ______task = (Task<global::System.Collections.Generic.Dictionary<string, object>>)______func(Client, arguments);
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's synchronization context.
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// This call returns the concrete ApiResponse class, so callers receive the status,
            /// headers and any error alongside the deserialized AzureMetadata.
            /// </summary>
            public async Task<global::Refit.ApiResponse<global::Meldania.Infrastructure.Structures.AzureMetadata>> GetAzureMetadata(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAzureMetadata", ______typeParameters0, null);
                var ______task = (Task<global::Refit.ApiResponse<global::Meldania.Infrastructure.Structures.AzureMetadata>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The migration list is wrapped in IApiResponse, so a failing status is reported
            /// through the response's error instead of being thrown.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus>>> GetEntityFrameworkMigrationStatus(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetEntityFrameworkMigrationStatus", ______typeParameters1, null);
                var ______task = (Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// This is the explicit implementation of IAdminApi.GetConfigurationValues. A call made
            /// through an IAdminApi reference binds here rather than to the public method of the
            /// same name, and it uses its own type array, ______typeParameters2.
            /// </summary>
            async Task<global::System.Collections.Generic.Dictionary<string, object>> global::Meldania.Pulse.Contracts.Admin.IAdminApi.GetConfigurationValues(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetConfigurationValues", ______typeParameters2, null);
                var ______task = (Task<global::System.Collections.Generic.Dictionary<string, object>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit IAdminApi.GetAzureMetadata. It builds the same request as the public method
            /// above, but it looks up its request function with ______typeParameters3.
            /// </summary>
            async Task<global::Refit.ApiResponse<global::Meldania.Infrastructure.Structures.AzureMetadata>> global::Meldania.Pulse.Contracts.Admin.IAdminApi.GetAzureMetadata(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetAzureMetadata", ______typeParameters3, null);
                var ______task = (Task<global::Refit.ApiResponse<global::Meldania.Infrastructure.Structures.AzureMetadata>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit IAdminApi.GetEntityFrameworkMigrationStatus. It has the same flow and cast
            /// as the public method and uses ______typeParameters4.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus>>> global::Meldania.Pulse.Contracts.Admin.IAdminApi.GetEntityFrameworkMigrationStatus(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetEntityFrameworkMigrationStatus", ______typeParameters4, null);
                var ______task = (Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Admin.EntityFrameworkMigrationStatus>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Each array lists one method's parameter types in declaration order and is allocated
            /// once per class. Every Admin method takes only a CancellationToken, so all six arrays
            /// hold that single type.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(CancellationToken) };
        }

        /// <summary>
        /// Serves IRequestApi. All six contract methods return IApiResponse, so callers read
        /// failures from the response rather than catching exceptions.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::Meldania.Pulse.ContractsRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class MeldaniaPulseContractsApprovalsIRequestApi : global::Meldania.Pulse.Contracts.Approvals.IRequestApi
        {
            /// <summary>
            /// The builder is injected through the constructor, used by every call below and never
            /// reassigned.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            public MeldaniaPulseContractsApprovalsIRequestApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// Lists pending requests. This method takes no parameters besides the token, so only
            /// the route and the token shape the GET request.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Approvals.Request>>> GetPendingRequests(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPendingRequests", ______typeParameters, null);
                var ______task = (Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Approvals.Request>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The command is an unattributed complex parameter on a PUT method, so Refit
            /// serializes it as the request body. The non-generic IApiResponse returns status
            /// information without deserializing any content.
            /// </summary>
            public async Task<global::Refit.IApiResponse> ApproveRequest(global::Meldania.Pulse.Contracts.Approvals.ApproveRequestCommand request, CancellationToken cancellationToken)
            {
                // The command comes first and the token second, matching ______typeParameters0,
                // which lists ApproveRequestCommand and then CancellationToken.
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ApproveRequest", ______typeParameters0, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Follows the same pattern as ApproveRequest: the DenyRequestCommand is sent as the
            /// PUT body to /deny.
            /// </summary>
            public async Task<global::Refit.IApiResponse> DenyRequest(global::Meldania.Pulse.Contracts.Approvals.DenyRequestCommand request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DenyRequest", ______typeParameters1, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Follows the same pattern again: the CancelRequestCommand is sent as the PUT body to
            /// /cancel.
            /// </summary>
            public async Task<global::Refit.IApiResponse> CancelRequest(global::Meldania.Pulse.Contracts.Approvals.CancelRequestCommand request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CancelRequest", ______typeParameters2, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The filter goes as a POST body to /page, and the reply is deserialized into
            /// OffsetDataPage of Request.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.Pulse.Contracts.Approvals.Request>>> GetRequests(global::Meldania.Pulse.Contracts.Approvals.GetApprovalRequestsRequest request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetRequests", ______typeParameters3, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.Pulse.Contracts.Approvals.Request>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The int id fills the {id} route placeholder, so id 7 requests /7. Because the type
            /// array says int, the builder can tell this overload apart from a string-keyed one.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Approvals.Request>> GetRequest(int id, CancellationToken cancellationToken)
            {
                // The int is boxed into the object array. The builder converts it to text when it
                // formats the URL.
                var arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetRequest", ______typeParameters4, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Approvals.Request>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit implementations for IRequestApi start here. Calls through the interface
            /// land on these methods, which repeat the public logic but use type arrays 5 to 10.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Approvals.Request>>> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.GetPendingRequests(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPendingRequests", ______typeParameters5, null);
                var ______task = (Task<global::Refit.IApiResponse<global::System.Collections.Generic.IReadOnlyList<global::Meldania.Pulse.Contracts.Approvals.Request>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Refit.IApiResponse> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.ApproveRequest(global::Meldania.Pulse.Contracts.Approvals.ApproveRequestCommand request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ApproveRequest", ______typeParameters6, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Refit.IApiResponse> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.DenyRequest(global::Meldania.Pulse.Contracts.Approvals.DenyRequestCommand request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DenyRequest", ______typeParameters7, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Refit.IApiResponse> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.CancelRequest(global::Meldania.Pulse.Contracts.Approvals.CancelRequestCommand request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("CancelRequest", ______typeParameters8, null);
                var ______task = (Task<global::Refit.IApiResponse>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Refit.IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.Pulse.Contracts.Approvals.Request>>> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.GetRequests(global::Meldania.Pulse.Contracts.Approvals.GetApprovalRequestsRequest request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetRequests", ______typeParameters9, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Infrastructure.Structures.OffsetDataPage<global::Meldania.Pulse.Contracts.Approvals.Request>>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Explicit GetRequest: the boxed id again fills the {id} placeholder. It pairs with
            /// ______typeParameters10, whose int entry must match the id parameter's type.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Approvals.Request>> global::Meldania.Pulse.Contracts.Approvals.IRequestApi.GetRequest(int id, CancellationToken cancellationToken)
            {
                var arguments = new object[] { id, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetRequest", ______typeParameters10, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Approvals.Request>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Arrays 0 to 4 serve the public methods and 5 to 10 serve the explicit ones. Each
            /// array repeats its method's exact parameter types, so changing a contract signature
            /// means editing both arrays of that method.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.ApproveRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.DenyRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.CancelRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.GetApprovalRequestsRequest), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(int), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters5 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters6 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.ApproveRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters7 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.DenyRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters8 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.CancelRequestCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters9 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Approvals.GetApprovalRequestsRequest), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters10 = new global::System.Type[] { typeof(int), typeof(CancellationToken) };
        }

        /// <summary>
        /// Serves IActionApi. Both routes are empty strings, so requests go to the client's base
        /// address itself, distinguished only by GET or POST.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::Meldania.Pulse.ContractsRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class MeldaniaPulseContractsDashboardIActionApi : global::Meldania.Pulse.Contracts.Dashboard.IActionApi
        {
            /// <summary>
            /// The builder is set once in the constructor and shared by both calls.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            public MeldaniaPulseContractsDashboardIActionApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// Although it is named GetPendingRequests, this method returns a single Action wrapped
            /// in IApiResponse.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>> GetPendingRequests(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPendingRequests", ______typeParameters, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// DefineNewActionCommand is serialized as the POST body. The created Action comes back
            /// inside IApiResponse, so a failure arrives as an error on the response.
            /// </summary>
            public async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>> DefineNewAction(global::Meldania.Pulse.Contracts.Dashboard.DefineNewActionCommand command, CancellationToken cancellationToken)
            {
                var arguments = new object[] { command, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DefineNewAction", ______typeParameters0, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The explicit IActionApi versions of the two calls start here and use
            /// ______typeParameters1 and ______typeParameters2.
            /// </summary>
            async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>> global::Meldania.Pulse.Contracts.Dashboard.IActionApi.GetPendingRequests(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetPendingRequests", ______typeParameters1, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>> global::Meldania.Pulse.Contracts.Dashboard.IActionApi.DefineNewAction(global::Meldania.Pulse.Contracts.Dashboard.DefineNewActionCommand command, CancellationToken cancellationToken)
            {
                var arguments = new object[] { command, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DefineNewAction", ______typeParameters2, null);
                var ______task = (Task<global::Refit.IApiResponse<global::Meldania.Pulse.Contracts.Dashboard.Action>>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// Array 0 and array 2 both list DefineNewActionCommand and then CancellationToken,
            /// matching DefineNewAction's signature.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Dashboard.DefineNewActionCommand), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.Dashboard.DefineNewActionCommand), typeof(CancellationToken) };
        }

        /// <summary>
        /// Serves ILocalLogApi. None of its calls uses an API response wrapper, so each one throws
        /// on a non-success status instead of returning it.
        /// </summary>
        [ExcludeFromCodeCoverage]
        [DebuggerNonUserCode]
        [global::Meldania.Pulse.ContractsRefitInternalGenerated.Preserve]
        [Obfuscation(Exclude = true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        private class MeldaniaPulseContractsLocalLogsILocalLogApi : global::Meldania.Pulse.Contracts.LocalLogs.ILocalLogApi
        {
            /// <summary>
            /// The builder is injected through the constructor and reused by all three log calls.
            /// </summary>
            private readonly IRequestBuilder requestBuilder;

            public MeldaniaPulseContractsLocalLogsILocalLogApi(HttpClient client, IRequestBuilder requestBuilder)
            {
                Client = client;
                this.requestBuilder = requestBuilder;
            }

            public HttpClient Client { get; }

            /// <summary>
            /// Issues a GET to /names and deserializes the body directly into ResponseOfLogFiles.
            /// </summary>
            public async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFiles> GetLogFileNames(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLogFileNames", ______typeParameters, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFiles>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The ReadLocalLogsRequest is sent as the POST body to /data.
            /// </summary>
            public async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogData> ReadLogData(global::Meldania.Pulse.Contracts.LocalLogs.ReadLocalLogsRequest request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ReadLogData", ______typeParameters0, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogData>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// logFileName fills {logFileName}, so "app.log" requests /file/app.log. A null name
            /// fails when the builder formats the URL.
            /// </summary>
            public async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFile> DownloadLogFile(string logFileName, CancellationToken cancellationToken)
            {
                // The string has to come first here, to match ______typeParameters1 and the order
                // of the route parameter.
                var arguments = new object[] { logFileName, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DownloadLogFile", ______typeParameters1, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFile>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The explicit ILocalLogApi implementations start here and use type arrays 2 to 4.
            /// </summary>
            async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFiles> global::Meldania.Pulse.Contracts.LocalLogs.ILocalLogApi.GetLogFileNames(CancellationToken cancellationToken)
            {
                var arguments = new object[] { cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("GetLogFileNames", ______typeParameters2, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFiles>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogData> global::Meldania.Pulse.Contracts.LocalLogs.ILocalLogApi.ReadLogData(global::Meldania.Pulse.Contracts.LocalLogs.ReadLocalLogsRequest request, CancellationToken cancellationToken)
            {
                var arguments = new object[] { request, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("ReadLogData", ______typeParameters3, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogData>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            async Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFile> global::Meldania.Pulse.Contracts.LocalLogs.ILocalLogApi.DownloadLogFile(string logFileName, CancellationToken cancellationToken)
            {
                var arguments = new object[] { logFileName, cancellationToken };
                var ______func = requestBuilder.BuildRestResultFuncForMethod("DownloadLogFile", ______typeParameters4, null);
                var ______task = (Task<global::Meldania.Pulse.Contracts.LocalLogs.ResponseOfLogFile>)______func(Client, arguments);
                return await ______task.ConfigureAwait(false);
            }

            /// <summary>
            /// The string entry in arrays 1 and 4 belongs to DownloadLogFile. The
            /// ReadLocalLogsRequest entry in arrays 0 and 3 belongs to ReadLogData.
            /// </summary>
            private static readonly global::System.Type[] ______typeParameters = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters0 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.LocalLogs.ReadLocalLogsRequest), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters1 = new global::System.Type[] { typeof(string), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters2 = new global::System.Type[] { typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters3 = new global::System.Type[] { typeof(global::Meldania.Pulse.Contracts.LocalLogs.ReadLocalLogsRequest), typeof(CancellationToken) };
            private static readonly global::System.Type[] ______typeParameters4 = new global::System.Type[] { typeof(string), typeof(CancellationToken) };
        }
    }

}
namespace Meldania.Pulse.ContractsRefitInternalGenerated
{
    /// <summary>
    /// Attribute to preserve code from trimming.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    internal sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// This is a public field, so it can be set as a named argument, such as
        /// [Preserve(AllMembers = true)]. The uses shown set neither field, so both keep their
        /// default of false.
        /// </summary>
        public bool AllMembers;

        public bool Conditional;
    }
}
