#pragma warning disable 1591

namespace __Blazor.Meldania.Marketing.Blazor.Pages.MeldaniaWS.PersonFailureInstances
{
    /// <summary>
    /// Helpers for the PersonFailureInstances namespace; the class holds no state, so every call
    /// depends only on its arguments.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// Renders PagingControls&lt;TData&gt;, taking TData from the OffsetDataPage&lt;TData&gt;
        /// argument; for example, an OffsetDataPage&lt;string&gt; yields
        /// PagingControls&lt;string&gt;. PageSize and StartIndex are plain ints and play no part in
        /// the inference.
        /// </summary>
        public static void CreatePagingControls_0<TData>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Meldania.Infrastructure.Structures.OffsetDataPage<TData> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::System.Int32 __arg2)
        {
// Open must come first and Close last: parameters added between them attach to this component, and
// leaving it unclosed would make the following frames its children. Blazor's diff matches frames
// across renders by sequence number, so the numbers passed in need to stay the same on every
// render.
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PagingControls<TData>>(seq);
// Parameter names are plain strings matched against the component's parameter properties at
// runtime, so renaming a property on PagingControls breaks this only when the page renders, not at
// compile time.
__builder.AddComponentParameter(__seq0, "DataPage", __arg0);
__builder.AddComponentParameter(__seq1, "PageSize", __arg1);
__builder.AddComponentParameter(__seq2, "StartIndex", __arg2);
__builder.CloseComponent();
        }
        /// <summary>
        /// Same body as CreatePagingControls_0, with the same parameter order and names.
        /// </summary>
        public static void CreatePagingControls_1<TData>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Meldania.Infrastructure.Structures.OffsetDataPage<TData> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::System.Int32 __arg2)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PagingControls<TData>>(seq);
__builder.AddComponentParameter(__seq0, "DataPage", __arg0);
__builder.AddComponentParameter(__seq1, "PageSize", __arg1);
__builder.AddComponentParameter(__seq2, "StartIndex", __arg2);
__builder.CloseComponent();
        }
    }
}
namespace __Blazor.Meldania.Marketing.Blazor.Pages.MeldaniaWS.BusinessCriticalFailuresListPage
{
    /// <summary>
    /// Same pair of PagingControls helpers as above, for the BusinessCriticalFailuresListPage
    /// namespace.
    /// </summary>
    internal static class TypeInference
    {
        public static void CreatePagingControls_0<TData>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Meldania.Infrastructure.Structures.OffsetDataPage<TData> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::System.Int32 __arg2)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PagingControls<TData>>(seq);
__builder.AddComponentParameter(__seq0, "DataPage", __arg0);
__builder.AddComponentParameter(__seq1, "PageSize", __arg1);
__builder.AddComponentParameter(__seq2, "StartIndex", __arg2);
__builder.CloseComponent();
        }
        public static void CreatePagingControls_1<TData>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Meldania.Infrastructure.Structures.OffsetDataPage<TData> __arg0, int __seq1, global::System.Int32 __arg1, int __seq2, global::System.Int32 __arg2)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PagingControls<TData>>(seq);
__builder.AddComponentParameter(__seq0, "DataPage", __arg0);
__builder.AddComponentParameter(__seq1, "PageSize", __arg1);
__builder.AddComponentParameter(__seq2, "StartIndex", __arg2);
__builder.CloseComponent();
        }
    }
}
namespace __Blazor.Meldania.Marketing.Blazor.Pages.MeldaniaWS.BusinessCriticalFailuresFilterModal
{
    internal static class TypeInference
    {
        /// <summary>
        /// For is passed as an expression tree, not a value, so TValue is the expression's result
        /// type: () =&gt; filter.SlaSeconds gives PulseValidationMessage&lt;int&gt;, and () =&gt;
        /// filter.Markets gives PulseValidationMessage&lt;List&lt;string&gt;&gt;.
        /// </summary>
        public static void CreatePulseValidationMessage_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        /// <summary>
        /// CreatePulseValidationMessage_1 through _6 repeat this body unchanged.
        /// </summary>
        public static void CreatePulseValidationMessage_1<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        public static void CreatePulseValidationMessage_2<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        public static void CreatePulseValidationMessage_3<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        public static void CreatePulseValidationMessage_4<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        public static void CreatePulseValidationMessage_5<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
        public static void CreatePulseValidationMessage_6<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
    }
}
namespace __Blazor.Meldania.Marketing.Blazor.Pages.MeldaniaWS.BusinessCriticalFailuresDashboardConfigModal
{
    internal static class TypeInference
    {
        /// <summary>
        /// A single validation-message helper, identical to those in the filter-modal namespace.
        /// </summary>
        public static void CreatePulseValidationMessage_0<TValue>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg0)
        {
__builder.OpenComponent<global::Meldania.Infrastructure.Blazor.PulseTheme.PulseValidationMessage<TValue>>(seq);
__builder.AddComponentParameter(__seq0, "For", __arg0);
__builder.CloseComponent();
        }
    }
}
namespace __Blazor.Meldania.Marketing.Blazor.Pages.Offers
{
    internal static class TypeInference
    {
        /// <summary>
        /// Renders Virtualize&lt;TItem&gt;, inferring TItem from both the ItemsProvider delegate
        /// and the ItemContent fragment, which must agree on the item type or the call does not
        /// compile.
        /// </summary>
        public static void CreateVirtualize_0<TItem>(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::Microsoft.AspNetCore.Components.Web.Virtualization.ItemsProviderDelegate<TItem> __arg0, int __seq1, global::System.Single __arg1, int __seq2, global::System.Int32 __arg2, int __seq3, global::Microsoft.AspNetCore.Components.RenderFragment<TItem> __arg3, int __seq4, global::Microsoft.AspNetCore.Components.RenderFragment __arg4, int __seq5, global::System.Action<global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>> __arg5)
        {
__builder.OpenComponent<global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>>(seq);
__builder.AddComponentParameter(__seq0, "ItemsProvider", __arg0);
// ItemSize is a float pixel estimate per item that Virtualize uses to size its spacer space before
// items render; OverscanCount is how many extra items it renders beyond the visible area.
__builder.AddComponentParameter(__seq1, "ItemSize", __arg1);
__builder.AddComponentParameter(__seq2, "OverscanCount", __arg2);
__builder.AddComponentParameter(__seq3, "ItemContent", __arg3);
__builder.AddComponentParameter(__seq4, "EmptyContent", __arg4);
// The reference capture follows all parameters because Blazor accepts attribute frames only
// directly after the component is opened. The callback receives the instance as object; the cast
// cannot fail because the component opened here is Virtualize<TItem>, and __arg5 then gets the
// typed instance.
__builder.AddComponentReferenceCapture(__seq5, (__value) => {
__arg5((global::Microsoft.AspNetCore.Components.Web.Virtualization.Virtualize<TItem>)__value);
});
// Closing ends this component's frame range, so anything the caller adds next becomes a sibling,
// not a child.
__builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
