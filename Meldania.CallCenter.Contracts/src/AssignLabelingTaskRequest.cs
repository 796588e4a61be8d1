/*
 * Names the users who receive labeling tasks and how many each one gets. Neither value is
 * validated here.
 */
namespace Meldania.CallCenter.Contracts.EmailProcessing;

public class AssignLabelingTaskRequest
{
    public AssignLabelingTaskRequest(IReadOnlyList<string> userIds, int requestsToAssignPerUser)
    {
        UserIds = userIds;
        RequestsToAssignPerUser = requestsToAssignPerUser;
    }
    public IReadOnlyList<string> UserIds { get; }
    public int RequestsToAssignPerUser { get; }
}
