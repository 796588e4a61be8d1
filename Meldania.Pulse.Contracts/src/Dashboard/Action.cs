using System;

namespace Meldania.Pulse.Contracts.Dashboard;

/// <summary>
/// Represents an action that can be taken based on an alert
/// </summary>
/// <param name="Id">Unique identifier for the action</param>
/// <param name="ActionName">User-friendly name of the action</param>
/// <param name="Description">Detailed description of what this action does</param>
/// <param name="CreatedOn">Timestamp when the action was created</param>
/// <param name="ModifiedOn">Timestamp when the action was last modified</param>
/// <param name="IsActive">Whether this action is available for use</param>
/// <param name="Value">The amount/value associated with this action (may represent dollars, impact score, etc.)</param>
/// <param name="CreatedByUser">User who created this action</param>
/// <param name="ModifiedByUser">User who last modified this action</param>
/// <param name="FilterExpression">Filter expression to match entities that should have this action</param>
/// <param name="MetadataExpression">Metadata expression to add to the WorkItemNotification when this action is applied</param>
public record Action(
    int Id,
    string ActionName,
    string Description,
    DateTimeOffset CreatedOn,
    DateTimeOffset? ModifiedOn,
    bool IsActive,
    decimal? Value,
    UserInfo CreatedByUser,
    UserInfo ModifiedByUser,
    string FilterExpression,
    string MetadataExpression);
