/*
 * Shows a modal dialog with a form that edits a filter record: an effective date, a number of days
 * of history, and a mailbox picked from the supplied sources. The inputs write straight into the
 * Data instance the parent passed in, so the parent's object changes as the user edits, even
 * before anything is applied. Apply submits the form, and once validation passes, the same
 * instance goes to Submit. Reset puts the record's default values back into that same instance.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.CallCenter.Blazor.Pages;

/// <summary>
/// The whole dialog is built in BuildRenderTree and wired to the private handlers below.
/// </summary>
public class DashboardFilterModal : ComponentBase
{
    [Parameter]
    [Required]
    public DashboardFilterValues Data { get; set; }

    [Parameter]
    [Required]
    public IReadOnlyList<MailMessageSource> MailMessageSources { get; set; } = [];

    [Parameter]
    public EventCallback<DashboardFilterValues> Submit { get; set; }

    [Parameter]
    public string Id { get; set; } = Guid.NewGuid().ToString();

    /// <summary>
    /// Runs only after EditForm validation succeeds, and passes the edited instance itself, not a
    /// copy.
    /// </summary>
    private async Task HandleValidSubmit(EditContext obj)
    {
        await Submit.InvokeAsync(Data);
    }

    private async Task ResetFilters()
    {
        // The record changes in place, so the bound inputs show the defaults when the component
        // re-renders after the click.
        Data.Reset();
        await Task.CompletedTask;
    }

    private void MailboxFilterSelected(object mailbox)
    {
        // The dropdown reports its value as an object. The "All" option carries null, so picking
        // it sets SelectedMailbox to null, meaning no mailbox filter.
        Data.SelectedMailbox = (string)mailbox;
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #pragma warning disable 1998
        __builder.OpenComponent<Modal>(0);
        __builder.AddComponentParameter(1, "Id", (object) Id);
        __builder.AddAttribute(2, "Title", (RenderFragment) (__builder2 => {
            __builder2.AddContent(3, "Filter Configuration");
        }
        ));
        __builder.AddAttribute(4, "Body", (RenderFragment) (__builder2 => {
            __builder2.OpenComponent<EditForm>(5);
            __builder2.AddComponentParameter(6, "Model", (object) Data);
            __builder2.AddComponentParameter(7, "OnValidSubmit", (object) EventCallback.Factory.Create<EditContext>(this, new Func<EditContext, Task>(this.HandleValidSubmit)));
            __builder2.AddComponentParameter(8, "class", (object) "ps-3 pe-3");
            __builder2.AddAttribute(9, "ChildContent", (RenderFragment<EditContext>) (context => (__builder3 =>
            {
                __builder3.AddMarkupContent(10, @"<h5>Effective Date</h5>
            ");
                __builder3.OpenElement(11, "p");
                __builder3.OpenElement(12, "input");
                __builder3.AddAttribute(13, "id", "effectiveDate-input");
                __builder3.AddAttribute(14, "type", "text");
                __builder3.AddAttribute(15, "class", "form-control");
                // This is a two-way binding: the text shows the current date, and the onchange
                // handler parses the edited text back into EffectiveDate. The DOM fires onchange
                // when the edit is committed, not on each keystroke.
                __builder3.AddAttribute(16, "value", BindConverter.FormatValue(Data.EffectiveDate, (global::System.Globalization.CultureInfo) null));
                __builder3.AddAttribute<ChangeEventArgs>(17, "onchange", EventCallback.Factory.CreateBinder(this, __value => Data.EffectiveDate = __value, Data.EffectiveDate, (global::System.Globalization.CultureInfo) null));
                // Marks "value" as the attribute the onchange binding updates, so the renderer
                // keeps the browser's input value in step with Data.
                __builder3.SetUpdatesAttributeName("value");
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(18, "\r\n            ");
                __builder3.AddMarkupContent(19, @"<h5>Days of History</h5>
            ");
                __builder3.OpenElement(20, "p");
                __builder3.OpenElement(21, "input");
                __builder3.AddAttribute(22, "type", "text");
                __builder3.AddAttribute(23, "class", "form-control");
                // The text is parsed as an int. No range check exists here, so zero or negative
                // day counts pass through to Submit.
                __builder3.AddAttribute(24, "value", BindConverter.FormatValue(Data.DaysOfHistory, (global::System.Globalization.CultureInfo) null));
                __builder3.AddAttribute<ChangeEventArgs>(25, "onchange", EventCallback.Factory.CreateBinder(this, __value => Data.DaysOfHistory = __value, Data.DaysOfHistory, (global::System.Globalization.CultureInfo) null));
                __builder3.SetUpdatesAttributeName("value");
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(26, "\r\n            ");
                __builder3.AddMarkupContent(27, @"<h5>Mailbox</h5>
            ");
                __builder3.OpenElement(28, "p");
                __builder3.OpenComponent<BootstrapDropdown<string>>(29);
                __builder3.AddComponentParameter(30, "SelectedValue", (object) Data.SelectedMailbox);
                // When no mailbox is selected, the label falls back to "All", matching the first
                // option's null value.
                __builder3.AddComponentParameter(31, "SelectedLabel", (object) (Data.SelectedMailbox ?? "All"));
                __builder3.AddComponentParameter(32, "SelectionChanged", (object) EventCallback.Factory.Create<string>(this, new Action<string>(this.MailboxFilterSelected)));
                __builder3.AddAttribute(33, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<BootstrapDropdownOption<string>>(34);
                    __builder4.AddComponentParameter(35, "Label", (object) "All");
                    __builder4.AddComponentParameter(36, "Value", (object) null);
                    __builder4.CloseComponent();
                    // Each source adds one option whose label and value are both its mailbox
                    // address. Duplicate addresses produce duplicate options.
                    foreach ( var item in MailMessageSources )
                    {
                        __builder4.OpenComponent<BootstrapDropdownOption<string>>(37);
                        __builder4.AddComponentParameter(38, "Label", (object) item.MailboxAddress);
                        __builder4.AddComponentParameter(39, "Value", (object) item.MailboxAddress);
                        __builder4.CloseComponent();
                    }
                }));
                __builder3.CloseComponent();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(40, "\r\n            ");
                __builder3.OpenElement(41, "div");
                __builder3.AddAttribute(42, "class", "mb-3 text-center");
                __builder3.OpenElement(43, "button");
                __builder3.AddAttribute(44, "type", "button");
                __builder3.AddAttribute(45, "class", "btn btn-secondary");
                // Because this button has type "button", it resets the filters without submitting
                // the form.
                __builder3.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(46, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, ResetFilters));
                __builder3.AddMarkupContent(47, "Reset <i class=\"mdi mdi-filter-off-outline\"></i>");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(48, "\r\n                ");
                // The submit button triggers EditForm validation and HandleValidSubmit. Its
                // data-bs-dismiss attribute asks Bootstrap to close the modal on click.
                __builder3.AddMarkupContent(49, "<button type=\"submit\" class=\"btn btn-success\" data-bs-dismiss=\"modal\">Apply <i class=\"ri-play-fill\"></i></button>");
                __builder3.CloseElement();
            }
            )));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        #pragma warning restore 1998
    }
}

/// <summary>
/// All three properties are mutable, and as a record, two instances with equal mailbox, date and
/// day count compare equal.
/// </summary>
public record DashboardFilterValues
{
    private string mailboxAddress;

    public string SelectedMailbox
    {
        get => mailboxAddress;
        set => mailboxAddress = value;
    }

    /// <summary>
    /// The default is taken from the local clock when the instance is created, for example today's
    /// date for a form opened today.
    /// </summary>
    private DateOnly effectiveDate = DateOnly.FromDateTime(DateTime.Now);
    public DateOnly EffectiveDate
    {
        get => effectiveDate;
        set => effectiveDate = value;
    }

    /// <summary>
    /// The default history window is 7 days.
    /// </summary>
    private int days = 7;
    public int DaysOfHistory
    {
        get => days;
        set => days = value;
    }

    /// <summary>
    /// Reset repeats the field initializers: null mailbox, today's date and 7 days. Any change to a
    /// default must be made in both places.
    /// </summary>
    public void Reset()
    {
        SelectedMailbox = null;
        EffectiveDate = DateOnly.FromDateTime(DateTime.Now);
        DaysOfHistory = 7;
    }
}
