/*
 * Renders a category or label as an icon tag with a colour class picked per label id. Each new id
 * gets the next ordinal in first-seen order. That ordinal is taken modulo eight into a fixed set
 * of colour classes, so an id keeps its colour for the life of this service instance.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Concurrent;
using System.Net;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

public class CategoryRenderingService : ICategoryRenderingService
{
    private readonly ConcurrentDictionary<int, Category> cache = new();

    public MarkupString RenderSymbol(Label category, string symbolClass, string? tooltipText)
    {
        // The ordinal is the cache size when the id is first added: the first id gets 0 and the
        // second gets 1. The ninth gets 8, which wraps to 0 and shares text-info.
        var categoryColorIndex = cache.GetOrAdd(category.Id, _ => new(cache.Count)).Ordinal;
        
        var tailwindTextColor = (categoryColorIndex % 8) switch
        {
            0 => "text-info",
            1 => "text-success",
            2 => "text-warning",
            3 => "text-danger",
            4 => "text-primary",
            5 => "text-secondary",
            6 => "text-dark",
            7 => "text-light",
            _ => string.Empty
        };

        // Both values go into raw markup that MarkupString renders unescaped, so they are
        // HTML-encoded. A null tooltip falls back to the label's breadcrumb string.
        var encodedSymbolClass = WebUtility.HtmlEncode(symbolClass);
        var encodedTitle = WebUtility.HtmlEncode(tooltipText ?? category.BreadCrumbString);

        return new($"<i class=\"{encodedSymbolClass} font-13 {tailwindTextColor}\" data-bs-toggle=\"tooltip\" data-bs-title=\"{encodedTitle}\"></i>");
    }

    /// <summary>
    /// Holds only the ordinal assigned when an id is first seen.
    /// </summary>
    private record Category(int Ordinal);
}
