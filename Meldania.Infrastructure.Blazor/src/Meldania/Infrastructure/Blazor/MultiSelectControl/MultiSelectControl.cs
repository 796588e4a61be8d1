/*
 * Renders a multi-select `select` element from option records and option groups, then drives it
 * through JavaScript functions called over IJSRuntime. After the first render it pushes
 * SelectedValues to the script, initializes the control, and registers a .NET object reference so
 * the script can call HandleSelect and HandleUnselect. Those handlers change the SelectedValues
 * list in place and raise SelectedValuesChanged. Each parameter set re-triggers the change script
 * when there are groups and pushes the values again. RecordsCollection gives the records value
 * equality over their items.
 */
using System.Collections.ObjectModel;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

using System.Diagnostics.CodeAnalysis;
using Meldania.Infrastructure.Blazor.Services;
using System.Text.Json;
using System.ComponentModel.DataAnnotations;

namespace Meldania.Infrastructure.Blazor.MultiSelectControl;

/// <summary>
/// Because both members are RecordsCollection instances, two MultiSelectData values with the same
/// options in the same order compare equal even when the collections are different objects.
/// </summary>
public record MultiSelectData(RecordsCollection<Option> Options, RecordsCollection<OptGroup> OptionGroups);

public record OptGroup(string Label, RecordsCollection<Option> Options);

public record Option(string Id, string Text);

/// <summary>
/// A read-only list whose equality and hash come from its items, so records holding one compare by
/// content rather than by reference.
/// </summary>
public class RecordsCollection<T> : ReadOnlyCollection<T>
{
    /// <summary>
    /// Copies the array into a new list, so later changes to the array are not seen; a null array
    /// yields an empty collection.
    /// </summary>
    public RecordsCollection(params T[] values) : base(
        values is null ? new List<T>() :
        new List<T>(values))
    {
    }

    /// <summary>
    /// Wraps the given list without copying, so later changes to that list show through this
    /// collection.
    /// </summary>
    public RecordsCollection(IList<T> list) : base(list)
    {
    }

    public override bool Equals([NotNullWhen(true)] object? obj)
    {
        if (obj == null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // The other object must be a RecordsCollection<T>; a plain ReadOnlyCollection with the
        // same items is not equal.
        if (!(obj is RecordsCollection<T> other))
        {
            return false;
        }

        // Order matters: [a, b] and [b, a] are unequal, and items are compared with their own
        // Equals, so Option records match on Id and Text.
        return Items.SequenceEqual(other.Items);
    }

    public override int GetHashCode()
    {
        // Folds every item's hash in sequence order, which keeps it consistent with Equals: equal
        // sequences give equal hashes.
        var hashCodeContainer = new HashCode();
        foreach (var item in Items)
        {
            hashCodeContainer.Add(item);

        }

        return hashCodeContainer.ToHashCode();
    }
}

public class MultiSelect : ComponentBase, IDisposable
{
    [Inject] private IDebugService debugService { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; } 

    /// <summary>
    /// A fresh GUID per instance unless given; it is both the element id and the key every script
    /// call uses to find the element.
    /// </summary>
    [Parameter] public string Id { get; set; } = Guid.NewGuid().ToString();

    [Parameter] public string CssClass { get; set; } = "";

    [Parameter] [Required] public MultiSelectData Data { get; set; }

    /// <summary>
    /// HandleSelect and HandleUnselect modify this list object directly, so the caller's own list
    /// changes before SelectedValuesChanged fires.
    /// </summary>
    [Parameter] public List<string> SelectedValues { get; set; } = new();

    [Parameter] public EventCallback<List<string>> SelectedValuesChanged { get; set; }

    [Parameter] public string ParentDropDownId { get; set; }

    private ElementReference selectElement;

    private int counter = 0;

    /// <summary>
    /// Created on first render and released in Dispose; it stays null if the first render never
    /// completes.
    /// </summary>
    private DotNetObjectReference<MultiSelect>? dotnetObj;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "select");
        builder.AddAttribute(1, "id", Id);
        builder.AddAttribute(2, "class", "select2 form-control select2-multiple " + CssClass);
        builder.AddAttribute(3, "data-toggle", "select2");
        builder.AddAttribute(4, "multiple", "multiple");
        builder.AddAttribute(5, "data-placeholder", "Choose ...");
        builder.AddElementReferenceCapture(6, value => selectElement = value);

        // Ungrouped options are emitted before any optgroup, so they appear at the top of the
        // list.
        if (Data?.Options != null)
        {
            foreach (var option in Data.Options)
            {
                builder.OpenElement(7, "option");
                builder.AddAttribute(8, "value", option.Id);
                builder.AddContent(9, option.Text);
                builder.CloseElement();
            }
        }

        if (Data?.OptionGroups != null)
        {
            foreach (var group in Data.OptionGroups)
            {
                builder.OpenElement(10, "optgroup");
                builder.AddAttribute(11, "label", group.Label);
                foreach (var option in group.Options)
                {
                    builder.OpenElement(12, "option");
                    builder.AddAttribute(13, "value", option.Id);
                    builder.AddContent(14, option.Text);
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        counter++;
        // The values go onto the element before initialization, and the callback reference is
        // registered last, once the control exists.
        if (firstRender)
        {
            debugService.Log<MultiSelect>($"firstRender: {firstRender}", Id);

            await InvokeSetValuesSelect2(SelectedValues);

            await InvokeInitializeSelect2();

            await InvokeAddSelect2EventListeners();
        }
    }

    /// <summary>
    /// This also runs before the first render, so on the first cycle setValuesSelect2 is called
    /// here and again in OnAfterRenderAsync.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        debugService.Log<MultiSelect>("Start", Id);
        
        await InvokeTriggerChangeSelect2();

        // Passes in Selected Values into Select2
        await InvokeSetValuesSelect2(SelectedValues);

        debugService.Log<MultiSelect>("Complete", Id);
    }

    /// <summary>
    /// Failures are logged with the component id and rethrown, so the awaiting lifecycle method
    /// still sees the exception.
    /// </summary>
    private async Task InvokeSetValuesSelect2(List<string> values)
    {
        try
        {
            debugService.Log<MultiSelect>(String.Join(',', values), Id);
            await JSRuntime.InvokeVoidAsync("setValuesSelect2", Id, values);
        }
        catch (Exception e)
        {
            debugService.Log<MultiSelect>(e.Message, Id);
            throw;
        }
    }

    private async Task InvokeInitializeSelect2()
    {
        debugService.Log<MultiSelect>(String.Join(',', SelectedValues), Id);
        // ParentDropDownId is passed as is and is null when the parameter is not set.
        await JSRuntime.InvokeVoidAsync("initializeSelect2", Id, ParentDropDownId);
    }

    private async Task InvokeAddSelect2EventListeners()
    {
        try
        {
            debugService.Log<MultiSelect>("", Id);
            // Only called from the first render, so each instance creates one reference, which
            // Dispose later frees.
            dotnetObj = DotNetObjectReference.Create(this);
            await JSRuntime.InvokeVoidAsync("addSelect2EventListeners", Id, dotnetObj);
        }
        catch (Exception e)
        {
            debugService.Log<MultiSelect>(e.Message, Id);
            throw;
        }
    }

    private async Task InvokeTriggerChangeSelect2()
    {
        try
        {
            // this supports multi Select which contain Optgroup but not just with Select Option
            if (Data?.OptionGroups != null && Data.OptionGroups.Any())
            {
                // The whole Data object is serialized into the log on each parameter set that has
                // groups.
                debugService.Log<MultiSelect>(JsonSerializer.Serialize(Data), Id);
                await JSRuntime.InvokeVoidAsync("triggerChangeSelect2", Id, ParentDropDownId);
            }
        }
        catch (Exception e)
        {
            debugService.Log<MultiSelect>(e.Message, Id);
            throw;
        }
    }

    /// <summary>
    /// Called from script; an id already in the list is ignored and raises no event, e.g. selecting
    /// "a" when the list is ["a"] changes nothing.
    /// </summary>
    [JSInvokable]
    public async Task HandleSelect(string? selectedOptionId)
    {
        try
        {
            debugService.Log<MultiSelect>(selectedOptionId, Id);

            if (!SelectedValues.Contains(selectedOptionId))
            {
                SelectedValues.Add(selectedOptionId);
                await SelectedValuesChanged.InvokeAsync(SelectedValues);
            }
        }
        catch (Exception e)
        {
            debugService.Log<MultiSelect>(e.Message, Id);
            throw;
        }
    }

    /// <summary>
    /// Raises SelectedValuesChanged even when the id was not in the list, because Remove's false
    /// result is not checked.
    /// </summary>
    [JSInvokable]
    public async Task HandleUnselect(string unselectedOptionId)
    {
        try
        {
            debugService.Log<MultiSelect>(unselectedOptionId, Id);

            SelectedValues.Remove(unselectedOptionId);
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
        }
        catch (Exception e)
        {
            debugService.Log<MultiSelect>(e.Message, Id);
            throw;
        }
    }

    /// <summary>
    /// Frees the reference handed to the script so it no longer holds this component.
    /// </summary>
    public void Dispose()
    {
        dotnetObj?.Dispose();
    }
}
