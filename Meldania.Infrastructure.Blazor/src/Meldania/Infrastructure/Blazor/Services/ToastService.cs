/*
 * Shows toast notifications by calling a page-level JavaScript function "showToast" with a level
 * string ("error", "info", "success" or "warning"), a heading and text. That function must exist
 * in the page, or each call fails with a JS interop exception.
 */
using System.Threading.Tasks;
using Microsoft.JSInterop;

namespace Meldania.Infrastructure.Blazor.Services;

public class ToastService : IToastService
{
    private readonly IJSRuntime _jsRuntime;
    
    public ToastService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }
    
    /// <summary>
    /// Each method awaits the JavaScript call, so a failure there surfaces to the caller.
    /// </summary>
    public async Task ShowError(string heading, string text)
    {
        await _jsRuntime.InvokeVoidAsync("showToast", "error", heading, text);
    }

    public async Task ShowInfo(string heading, string text)
    {
        await _jsRuntime.InvokeVoidAsync("showToast", "info", heading, text);    
    }

    public async Task ShowSuccess(string heading, string text)
    {
        await _jsRuntime.InvokeVoidAsync("showToast", "success", heading, text);    
    }

    public async Task ShowWarning(string heading, string text)
    {
        await _jsRuntime.InvokeVoidAsync("showToast", "warning", heading, text);    
    }
}
