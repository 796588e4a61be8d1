// Stand-in for the Blazored.SessionStorage package, which the registry does not serve.
using System.Text.Json;
using Microsoft.JSInterop;

namespace Blazored.SessionStorage;

/// <summary>
/// Calls sessionStorage.getItem/setItem/removeItem through JS interop, with System.Text.Json
/// (web defaults) for the values.
/// </summary>
public class SessionStorageService : ISessionStorageService
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);
    private readonly IJSRuntime _jsRuntime;

    public SessionStorageService(IJSRuntime jsRuntime)
    {
        _jsRuntime = jsRuntime;
    }

    public async ValueTask<T?> GetItemAsync<T>(string key, CancellationToken cancellationToken = default)
    {
        var json = await _jsRuntime.InvokeAsync<string?>("sessionStorage.getItem", cancellationToken, key);
        // Stored text that is not JSON throws here even for a string T, whereas the package
        // returns such text as the string.
        return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, JsonOptions);
    }

    public ValueTask SetItemAsync<T>(string key, T data, CancellationToken cancellationToken = default)
        => _jsRuntime.InvokeVoidAsync("sessionStorage.setItem", cancellationToken, key, JsonSerializer.Serialize(data, JsonOptions));

    public ValueTask RemoveItemAsync(string key, CancellationToken cancellationToken = default)
        => _jsRuntime.InvokeVoidAsync("sessionStorage.removeItem", cancellationToken, key);
}
