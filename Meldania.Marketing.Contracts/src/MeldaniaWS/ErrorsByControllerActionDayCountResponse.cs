/*
 * Gives a mapping model for error counts as a read-only list of items, with each field annotated
 * by ResourceProperty.
 */
using Meldania.Infrastructure.Structures.ResourceMapGeneration;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

/// <summary>
/// This is used only to return a model for mapping.
/// </summary>
public record ErrorsByControllerActionDayCountResponse(
    [ResourceProperty(Flags.None)]
    IReadOnlyList<ErrorsByControllerActionDayCountResponse.ErrorsByControllerActionDayCountResponseItem> Data)
{
    /// <summary>
    /// Each item pairs one Date, Controller and Action with an ErrorCount, and Controller and
    /// Action are limited to 100 characters.
    /// </summary>
    public record ErrorsByControllerActionDayCountResponseItem(
        [ResourceProperty(Flags.None)]
        DateTime Date,
        [ResourceProperty(Flags.StringLength, 100)]
        string Controller,
        [ResourceProperty(Flags.StringLength, 100)]
        string Action,
        [ResourceProperty(Flags.None)]
        int ErrorCount);

}
