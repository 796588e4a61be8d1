/*
 * Shows a code snippet and asks page script to highlight it after every render, not only the
 * first. JSON input is parsed and re-serialized each time parameters are set, and the Id ties the
 * markup to the highlight call.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Blazor.PulseTheme;

public partial class CodeBlock
{
    [Inject]
    private IJSRuntime JsRuntime { get; set; }

    /// <summary>
    /// Defaults to a new GUID per instance, so several blocks on one page target distinct elements.
    /// </summary>
    [Parameter]
    public string Id { get; set; } = Guid.NewGuid().ToString();
    [Parameter]
    public CodeBlockLanguage Language { get; set; }
    [Parameter]
    public string Code { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        if (Language == CodeBlockLanguage.Json)
        {
            // Invalid JSON makes JsonDocument.Parse throw here, so Code must be well-formed when
            // Language is Json.
            Code = FormatJson(Code);
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!string.IsNullOrWhiteSpace(Code))
        {
            // Highlighting failures are written to the console instead of breaking the render.
            try
            {
                await JsRuntime.EvalVoidAsync($"Prism.highlightElement($('#{Id}'));");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }

    private string GetLanguage()
    {
        var lang = Language switch
        {
            CodeBlockLanguage.CSharp => "language-csharp",
            CodeBlockLanguage.Json => "language-json",
            CodeBlockLanguage.PlainText => "",
            _ => throw new ArgumentOutOfRangeException()
        };

        return lang;
    }

    public static string FormatJson(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return json;
        }

        using var doc = System.Text.Json.JsonDocument.Parse(json);

        return PrettyPrintJsonSerializer.Serialize(doc.RootElement);
    }
}
