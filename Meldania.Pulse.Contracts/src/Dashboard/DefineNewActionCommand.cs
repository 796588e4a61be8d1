namespace Meldania.Pulse.Contracts.Dashboard;

/// <summary>
/// Command to define a new action that can be taken on alerts
/// </summary>
/// <param name="ActionName">User-friendly name for the action</param>
/// <param name="Description">Description of what this action does</param>
/// <param name="Value">The value associated with this action (e.g., monetary value, impact score)</param>
/// <param name="FilterExpression">Filter expression to match entities that should have this action</param>
/// <param name="MetadataExpression">Metadata expression to add to the WorkItemNotification when this action is applied</param>
public record DefineNewActionCommand(
    string ActionName,
    string Description,
    decimal? Value,
    string FilterExpression,
    string MetadataExpression);
