/*
 * Central list of relative route paths for the app's pages, written without a leading slash, plus
 * arrays that group those routes by navigation section.
 */
namespace Meldania.Pulse.Blazor;

public static class WellKnownPages
{
    public const string AdminServiceManagement = "admin/service-management";
    public const string AdminEntityFrameworkMigrationStatus = "admin/entity-framework-migration-status";
    public const string AdminExportHistory = "admin/export-history";
    public const string AdminApiLog = "admin/api-log";
    public const string AdminLocalLog = "admin/local-log";
    public const string AdminLiveLog = "admin/live-log";
    public const string AdminWorkStatus = "admin/work-status";
    
    public const string ApprovalsPendingRequests = "approvals/pending-requests";
    public const string ApprovalsRequestHistory = "approvals/request-history";
    public const string ApprovalsExecuteSql = "approvals/execute-sql";
    
    public const string CallCenterDashboard = "call-center/dashboard";
    public const string CallCenterEmailClassification = "call-center/email-classification";
    public const string CallCenterMyEmailLabelingTasks = "call-center/my-email-labeling-tasks";
    
    public const string ClaimsEmailClaimSubmission = "claims/email-claim-submission";
    
    public const string MarketingDashboard = "marketing/dashboard";
    public const string MarketingOffers = "marketing/offers";
    /// <summary>
    /// The business-critical failure routes share one base path. The dashboard and person-failures
    /// paths extend the base held by MarketingBusinessCriticalFailures.
    /// </summary>
    public const string MarketingBusinessCriticalFailuresDashboard = "marketing/business-critical-failures/dashboard";
    public const string MarketingFailureInstances = "marketing/business-critical-failures/person-failures";
    public const string MarketingBusinessCriticalFailures = "marketing/business-critical-failures";

    /// <summary>
    /// Groups are built from the constants above, so changing a constant's value changes every
    /// group that contains it. For example, AdminLogsPages holds "admin/live-log" and
    /// "admin/local-log".
    /// </summary>
    public static readonly string[] AdminLogsPages = [AdminLiveLog, AdminLocalLog];

    /// <summary>
    /// The Marketo group holds admin pages, namely the API log and export history, not marketing
    /// section routes.
    /// </summary>
    public static readonly string[] AdminMarketoPages = [AdminApiLog, AdminExportHistory];

    public static readonly string[] AdminServicePages = [AdminServiceManagement, AdminWorkStatus, AdminEntityFrameworkMigrationStatus];

    public static readonly string[] CallCenterPages = [CallCenterEmailClassification, CallCenterMyEmailLabelingTasks];

    public static readonly string[] ClaimsPages = [ClaimsEmailClaimSubmission];

    public static readonly string[] MarketingPages = [MarketingOffers];

    /// <summary>
    /// DashboardPages cuts across sections, taking the marketing and call-center dashboards, which
    /// are left out of MarketingPages and CallCenterPages.
    /// </summary>
    public static readonly string[] DashboardPages = [MarketingDashboard, CallCenterDashboard];

    public static readonly string[] ApprovalsPages = [ApprovalsPendingRequests];
}
