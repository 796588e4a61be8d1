/*
 * Renders nothing: its BuildRenderTree adds no content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.CallCenter.Blazor;

public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
    }
}
