/*
 * Route templates grouped by feature, then by version. They are declared const because the Refit
 * attributes on the client interfaces, such as IOfferApi and IOfferMetricApi, take them as
 * attribute arguments, and attribute arguments must be constants.
 */
namespace Meldania.Marketing.Contracts;

public static class Routes
{
    public static class BusinessCriticalFailure
    {
        public static class V1
        {
            /// <summary>
            /// {id} is filled from the id parameter of IBusinessCriticalFailureApi.GetById.
            /// </summary>
            public const string GetById = "/api/marketing/v1/business-critical-failures/{id}";
        }
    }

    public static class BusinessDashboard
    {
        public static class V1
        {
            /// <summary>
            /// The business-dashboard routes use the /api/marketing/v1 prefix, while the offer and
            /// offer-metric routes use /api/v1.
            /// </summary>
            public const string ErrorsByDay = "/api/marketing/v1/business-dashboard/errors-by-day";
            public const string ErrorsByDayList = "/api/marketing/v1/business-dashboard/errors-by-day-list";

            public const string ErrorsByControllerActionDay = "/api/marketing/v1/business-dashboard/errors-by-controller-action-day";
            public const string ErrorsByControllerActionDayList = "/api/marketing/v1/business-dashboard/errors-by-controller-action-day-list";
        }
    }

    public static class OfferMetrics
    {
        public static class V1
        {
            /// <summary>
            /// HomeDashboard is a POST and FilterOptions is a GET in IOfferMetricApi.
            /// </summary>
            public const string HomeDashboard = "/api/v1/offermetrics/home";
            public const string CreateAggregation = "/api/v1/offermetrics/aggregation";
            public const string FailureTrend = "/api/v1/offermetrics/failuretrend";
            public const string FilterOptions = "/api/v1/offermetrics/filteroptions";
        }
    }

    public static class OfferSynchronization
    {
        public static class V1
        {
            public const string OfferSynchronizationConfiguration =
                "/api/v1/offer-synchronization-config";
        }
    }

        public static class Offers
    {
        public static class V1
        {
            public const string SynchronizeOffers = "/api/v1/offers/synchronize";

            public const string Reprocess = "/api/v1/offers/reprocess";

            /// <summary>
            /// This template uses the /api/v2 prefix. IOfferApi.GetOfferById fills {offerId} from
            /// its Guid argument.
            /// </summary>
            public const string GetOfferById = "/api/v2/offers/{offerId}";

            /// <summary>
            /// IOfferApi sends the date and email searches to these routes as POSTs, so the search
            /// criteria travel in the body, not in the path.
            /// </summary>
            public const string GetOffersByDate = "/api/v1/offers/date";

            public const string GetOffersByEmail = "/api/v1/offers/email";
        }
    }
}
