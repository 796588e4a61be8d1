/*
 * Contract that turns a label into a MarkupString symbol, given a symbol class and tooltip text.
 */
using Microsoft.AspNetCore.Components;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

public interface ICategoryRenderingService
{
    MarkupString RenderSymbol(Label category, string symbolClass, string tooltipText);
}
