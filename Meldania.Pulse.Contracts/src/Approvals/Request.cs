/*
 * Read-only view of one approval request that brings together its approval state, the users
 * involved, its recorded execution data and the description of its work type.
 */
using System;
using Meldania.Pulse.Contracts.Approvals;


namespace Meldania.Pulse.Contracts.Approvals;
public class Request
{
    /// <summary>
    /// Assigns each of the sixteen arguments to the matching get-only property with no validation
    /// or defaults, so nulls pass through as given; several neighbouring parameters are strings, so
    /// a call with them out of order still compiles.
    /// </summary>
    public Request(int id, DateTimeOffset requestTime, string justification, ApprovalStatus status, DateTimeOffset? approvalTime, string approverComments, UserInfo requestedBy, UserInfo approvedBy, string executionArgsJson, string executionResultJson, long? executionDurationMilliseconds, string workType, string workTypeDescription, bool workTypeRequiresApproval, bool workTypeRequiresJustification, string workTypeAssemblyQualifiedName)
    {
        Id = id;
        RequestTime = requestTime;
        Justification = justification;
        Status = status;
        ApprovalTime = approvalTime;
        ApproverComments = approverComments;
        RequestedBy = requestedBy;
        ApprovedBy = approvedBy;
        ExecutionArgsJson = executionArgsJson;
        ExecutionResultJson = executionResultJson;
        ExecutionDurationMilliseconds = executionDurationMilliseconds;
        WorkType = workType;
        WorkTypeDescription = workTypeDescription;
        WorkTypeRequiresApproval = workTypeRequiresApproval;
        WorkTypeRequiresJustification = workTypeRequiresJustification;
        WorkTypeAssemblyQualifiedName = workTypeAssemblyQualifiedName;
    }
    public int Id { get; }
    public DateTimeOffset RequestTime { get; }
    public string Justification { get; }
    public ApprovalStatus Status { get; }
    public DateTimeOffset? ApprovalTime { get; }
    public string ApproverComments { get; }
    public UserInfo RequestedBy { get; }
    public UserInfo ApprovedBy { get; }
    /// <summary>
    /// Arguments and result stay as raw JSON text; this type does not parse them.
    /// </summary>
    public string ExecutionArgsJson { get; }
    public string ExecutionResultJson { get; }
    /// <summary>
    /// Nullable, so a missing duration stays distinct from a zero-millisecond run.
    /// </summary>
    public long? ExecutionDurationMilliseconds { get; }
    public string WorkType { get; }
    public string WorkTypeDescription { get; }
    /// <summary>
    /// These flags and the assembly-qualified name describe the work type itself, carried on each
    /// request alongside its name and description.
    /// </summary>
    public bool WorkTypeRequiresApproval { get; }
    public bool WorkTypeRequiresJustification { get; }
    public string WorkTypeAssemblyQualifiedName { get; }
}
