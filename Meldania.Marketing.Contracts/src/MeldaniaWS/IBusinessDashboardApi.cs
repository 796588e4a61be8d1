/*
 * Refit client for four business-dashboard POST calls. Two return error counts, one grouped by day
 * and one by controller action and day. The other two return the matching items as offset-based
 * pages. Each request object is sent as the body. Each result comes wrapped in IApiResponse, so
 * callers check success themselves instead of catching an exception.
 */
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

public interface IBusinessDashboardApi
{
    [Post(Routes.BusinessDashboard.V1.ErrorsByDay)]
    Task<IApiResponse<ErrorsByDayCountResponse>> ErrorsByDay(
        ErrorsByDayRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// This list variant returns an OffsetDataPage of per-day items instead of a count response.
    /// </summary>
    [Post(Routes.BusinessDashboard.V1.ErrorsByDayList)]
    Task<IApiResponse<OffsetDataPage<ErrorsByDayListResponseItem>>> ErrorsByDayList(
        ErrorsByDayListRequest request,
        CancellationToken cancellationToken);

    [Post(Routes.BusinessDashboard.V1.ErrorsByControllerActionDay)]
    Task<IApiResponse<ErrorsByControllerActionDayCountResponse>> ErrorsByControllerActionDay(
        ErrorsByControllerActionDayRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// This list variant returns an OffsetDataPage of items grouped by controller action and day.
    /// </summary>
    [Post(Routes.BusinessDashboard.V1.ErrorsByControllerActionDayList)]
    Task<IApiResponse<OffsetDataPage<ErrorsByControllerActionDayListResponseItem>>> ErrorsByControllerActionDayList(
        ErrorsByControllerActionDayListRequest request,
        CancellationToken cancellationToken);
}
