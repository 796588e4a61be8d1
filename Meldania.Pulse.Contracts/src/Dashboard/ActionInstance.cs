using System;

namespace Meldania.Pulse.Contracts.Dashboard;

/// <summary>
/// Represents an instance of an action taken on an alert
/// </summary>
/// <param name="Id">Unique identifier for the action instance</param>
/// <param name="ActionDate">Timestamp when the action was taken</param>
/// <param name="Details">Optional notes or details about this specific instance of the action</param>
/// <param name="Action">The action that was taken</param>
/// <param name="User">The user who performed the action</param>
/// <param name="Value">The value associated with this action instance</param>
/// <param name="ActionName">The name of the action taken</param>
public record ActionInstance(
    int Id,
    DateTimeOffset ActionDate,
    string Details,
    Action Action,
    UserInfo User,
    decimal? Value,
    string ActionName);
