/*
 * Declares an empty component class named _Imports, whose using directives bring Blazor, JS
 * interop and this library's namespaces into scope within this file only.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Infrastructure.Blazor
{
    public class _Imports : ComponentBase
    {
    }
}
