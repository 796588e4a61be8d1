/*
 * Renders a label as a symbol, optionally followed by its name, by asking the injected
 * ICategoryRenderingService for the symbol fragment. With SymbolOnly set, only that symbol is
 * emitted. Otherwise a spacer and the name follow, and a non-null Tooltip adds Bootstrap tooltip
 * attributes to the name's span.
 */
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.CallCenter.Blazor.Shared;

public class CategoryLabel : ComponentBase
{
    [Parameter]
    public Label Category { get; set; } = null!;

    [Parameter]
    public bool SymbolOnly { get; set; }

    [Parameter]
    public string SymbolClass { get; set; } = "mdi mdi-circle";

    [Parameter] 
    public string? Tooltip { get; set; }

    [Inject]
    private ICategoryRenderingService CategoryRenderingService { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each branch uses its own sequence numbers, so Blazor's diff can tell the symbol-only
        // output apart from the full label when SymbolOnly changes between renders.
        if (SymbolOnly)
        {
            builder.AddContent(0, CategoryRenderingService.RenderSymbol(Category, SymbolClass, Tooltip));
            return;
        }

        builder.AddContent(1, CategoryRenderingService.RenderSymbol(Category, SymbolClass, Tooltip));
        builder.AddMarkupContent(2, "<span class=\"me-2\"></span>");

        // Tooltip is passed to RenderSymbol in every branch; here it also wraps the name.
        if (Tooltip != null)
        {
            builder.OpenElement(3, "span");
            builder.AddAttribute(4, "data-bs-toggle", "tooltip");
            builder.AddAttribute(5, "data-bs-placement", "top");
            builder.AddAttribute(6, "title", Tooltip);
            builder.AddContent(7, Category.Name);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(8, "span");
        builder.AddContent(9, Category.Name);
        builder.CloseElement();
    }
}
