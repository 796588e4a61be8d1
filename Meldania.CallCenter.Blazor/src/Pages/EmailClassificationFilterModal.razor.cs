/*
 * Backs a filter form for email classification. The filter values and the list of mailbox choices
 * both come from the parent. The selection handlers write straight into that shared values object.
 * A valid submit hands the same object back through the Submit callback.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using System.ComponentModel.DataAnnotations;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.CallCenter.Contracts;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Pages;

public partial class EmailClassificationFilterModal
{
    [Parameter]
    [Required]
    public EmailClassificationFilterValues Data { get; set; } = default!;
        

    [Parameter]
    [Required]
    public IReadOnlyList<MailMessageSource> MailMessageSources { get; set; } = Array.Empty<MailMessageSource>();

    [Parameter] public EventCallback<EmailClassificationFilterValues> Submit { get; set; }

    [Parameter] 
    public string Id { get; set; } = Guid.NewGuid().ToString();

    private async Task HandleValidSubmit(EditContext obj)
    {
        await Submit.InvokeAsync(Data);
    }

    private async Task ResetFilters()
    {
        // Resets the parent's object in place without invoking Submit, so the parent sees the
        // change through its own reference.
        Data.Reset();

        await Task.CompletedTask;
    }

    private void MailboxFilterSelected(object mailbox)
    {
        // The cast throws InvalidCastException if the selected value is not a string.
        Data.SelectedMailbox = (string)mailbox;
    }

    private void LabeledFilterSelected(bool? isLabeled)
    {
        Data.IsLabeled = isLabeled;
    }
}
