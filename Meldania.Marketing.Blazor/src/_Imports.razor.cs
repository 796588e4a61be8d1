/*
 * An empty component: BuildRenderTree adds no frames, so rendering _Imports produces no output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Meldania.Marketing.Blazor;

#pragma warning disable BL0005 // Component parameter should not be set outside of its component.

public class _Imports : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }
}

#pragma warning restore BL0005 // Component parameter should not be set outside of its component.
