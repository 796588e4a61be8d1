/*
 * Runs a string of JavaScript through the browser's global eval over JS interop.
 */
using Microsoft.JSInterop;

namespace Meldania.Infrastructure.Blazor;

public static class JsRuntimeExtensions
{
    public static ValueTask EvalVoidAsync(this IJSRuntime jsRuntime, string javascriptCode)
        => jsRuntime.InvokeVoidAsync("eval", javascriptCode);
}
