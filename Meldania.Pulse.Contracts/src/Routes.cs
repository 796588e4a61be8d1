/*
 * Central route strings shared by the client contracts, nested by area and API version. Each area
 * has a V1 class whose const paths all start with "/api/v1/" and then the area name. Refit
 * attributes take these constants because attribute arguments must be compile-time constants.
 */
namespace Meldania.Pulse.Contracts;

public static class Routes
{
    public class Hubs
    {
        /// <summary>
        /// Path of the admin SignalR-style hub, which sits outside the /api prefix.
        /// </summary>
        public const string AdminHub = "/adminhub";

        public static class AdminHubMethods
        {
            /// <summary>
            /// Name of the hub method that receives log messages, which sender and receiver must
            /// spell the same way.
            /// </summary>
            public const string Log = "Log";
        }
    }

    public static class Admin
    {
        public static class V1
        {
            public const string GetConfigurationValues = "/api/v1/admin/configuration-values";
            public const string GetAzureMetadata = "/api/v1/admin/azure-metadata";
            public const string GetEntityFrameworkMigrationStatus = "/api/v1/admin/entity-framework-migration-status";
        }
    }

    public static class Approvals
    {
        public static class V1
        {
            public const string ApproveRequest = "/api/v1/approvals/requests/approve";
            public const string CancelRequest = "/api/v1/approvals/requests/cancel";
            public const string DenyRequest = "/api/v1/approvals/requests/deny";
            public const string PendingRequests = "/api/v1/approvals/requests/pending";
            public const string GetApprovalRequests = "/api/v1/approvals/requests";
            /// <summary>
            /// The {id} segment has to match the name of the route parameter, such as the id
            /// argument of IRequestApi.GetRequest.
            /// </summary>
            public const string GetApprovalRequest = "/api/v1/approvals/requests/{id}";
        }
    }

    public static class Dashboard
    {
        public static class V1
        {
            public const string DefineNewAction = "/api/v1/dashboard/actions/define";
            /// <summary>
            /// The {actionId} placeholder has to match a method parameter of the same name in any
            /// Refit method that uses this route.
            /// </summary>
            public const string GetAction = "/api/v1/dashboard/actions/{actionId}";
            public const string GetActions = "/api/v1/dashboard/actions";
            public const string ChangeExistingAction = "/api/v1/dashboard/actions/change";
            public const string DeleteAction = "/api/v1/dashboard/actions/delete";
            public const string DeactivateAction = "/api/v1/dashboard/actions/deactivate";
        }
    }
}
