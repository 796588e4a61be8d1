/*
 * Route templates for the work HTTP API, grouped by resource (Work, WorkType, Worker) and then by
 * version. The Refit contracts use most of these constants in their attributes, so each client
 * path is written in one place.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work.Client;

public static class Routes
{
    public static class Work
    {
        public static class V1
        {
            public const string GetWorkInfo = "/api/v1/work";
            public const string GetWorkInfoHierarchy = "/api/v1/work-hierarchy";

            /// <summary>
            /// The {workId:guid} constraint only matches a GUID segment, so a path such as
            /// /api/v1/work/reports skips this route and reaches the unconstrained {workName} route
            /// below.
            /// </summary>
            public const string GetWorkInfoById = "/api/v1/work/{workId:guid}";
            public const string GetWorkInfoByName = "/api/v1/work/{workName}";
            /// <summary>
            /// The literal categories segment has the same shape as {workName}; ASP.NET Core
            /// routing ranks literal segments ahead of parameters, so /api/v1/work/categories does
            /// not reach the by-name route.
            /// </summary>
            public const string GetWorkCategories = "/api/v1/work/categories";

            public const string QueueDefaultWork = "/api/v1/work/{workId:guid}/default";
            public const string QueueDefaultWorkByName = "/api/v1/work/{workName}/default";

            public const string QueueConfiguredWork = "/api/v1/work/{workId:guid}/configured";
            public const string QueueConfiguredWorkByName = "/api/v1/work/{workName}/configured";

            public const string QueueWorkWithArgs = "/api/v1/work/{workId:guid}/args";
            public const string QueueWorkWithArgsByName = "/api/v1/work/{workName}/args";

            /// <summary>
            /// Unlike the queue routes, {workId} here has no guid constraint. The contracts send
            /// both action routes with PUT, which keeps ExecuteGlobalAction apart from the GET
            /// by-name route of the same shape.
            /// </summary>
            public const string ExecuteWorkAction = "/api/v1/work/{workId}/{workAction}";
            public const string ExecuteGlobalAction = "/api/v1/work/{workAction}";
        }
    }

    public static class WorkType
    {
        public static class V1
        {
            public const string GetWorkTypes = "/api/v1/worktype";
            public const string GetWorkTypeJsonSchema = "/api/v1/worktype/{workId}/arg";

            public const string UpdateDefaultConfiguration = "/api/v1/worktype/{workId}/configuration";
            public const string ResetConfiguration = "/api/v1/worktype/{workId}/configuration/reset";
        }
    }

    public static class Worker
    {
        public static class V1
        {
            public const string GetWorkerDetails = "/api/v1/worker/details";
            public const string GetWorkerDetailsById = "/api/v1/worker/{workerId}/details";
            public const string GetWorkerInfo = "/api/v1/worker/info";
            public const string GetWorkersByWorkId = "/api/v1/worker/work/{workId}";

            public const string ExecuteWorkerAction = "/api/v1/worker/{workerId}/{workAction}";

            public const string UpdateDefaultConfiguration = "/api/v1/worker/{workerId}/configuration";
            public const string ResetConfiguration = "/api/v1/worker/{workerId}/configuration/reset";
        }
    }
}
