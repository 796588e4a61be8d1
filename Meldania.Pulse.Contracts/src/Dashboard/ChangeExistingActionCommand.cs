namespace Meldania.Pulse.Contracts.Dashboard;

/// <summary>
/// Command to change an existing action definition
/// </summary>
/// <param name="ActionId">ID of the existing action to change</param>
/// <param name="ActionName">New name for the action</param>
/// <param name="Description">New description for the action</param>
/// <param name="Value">New value associated with the action</param>
/// <param name="FilterExpression">Updated filter expression to match entities</param>
/// <param name="MetadataExpression">Updated metadata expression to add to the WorkItemNotification</param>
public record ChangeExistingActionCommand(
    int ActionId,
    string ActionName,
    string Description,
    decimal? Value,
    string FilterExpression,
    string MetadataExpression);
