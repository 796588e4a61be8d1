/*
 * Renders a Get Next button that opens the next mail message waiting for labeling. On click it
 * reads the profile settings from local storage and asks the email processing API for the next
 * message id for that profile's email. It then either navigates to that message's classification
 * page or shows a success toast when none is left. When Disabled is set, a static disabled button
 * is rendered instead.
 */
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Meldania.CallCenter.Blazor.Shared;
public class GetNextEmailForLabelingButton : ComponentBase
{
    [Inject]
    private IEmailProcessingApi EmailProcessingApi { get; set; } = null!;

    [Inject]
    private NavigationManager Navigation { get; set; } = null!;

    [Inject]
    private ILocalStorage LocalStorage { get; set; } = null!;

    [Inject]
    private IToastService ToastService { get; set; } = null!;

    [Parameter]
    public bool Disabled { get; set; }

    private async Task NavigateToNextEmailForLabeling()
    {
        var settings = await LocalStorage.GetProfileSettingsAsync();
        var mailMessageId = (await EmailProcessingApi.GetNextMailMessageIdForLabeling(
            settings.Email, CancellationToken.None)).GetContentOrThrow();

        // A null id and a zero id are both taken to mean nothing is left to label.
        if (mailMessageId is null or 0)
        {
            await ShowNoMoreMessagesToast();
            return;
        }

        Navigation.NavigateTo($"/call-center/email-classification/{mailMessageId}");
    }

    private async Task ShowNoMoreMessagesToast()
    {
        await ToastService.ShowSuccess("Well Done!", "No more messages to label");
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Disabled)
        {
            // Plain markup with the disabled attribute and no handler, so clicks cannot start a
            // request.
            builder.AddMarkupContent(0, "<button type=\"button\" disabled class=\"btn btn-secondary\"><i class=\"mdi mdi-label font-16\"></i> Get Next</button>");
            return;
        }

        builder.OpenElement(1, "button");
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", "btn btn-secondary");
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToNextEmailForLabeling));
        builder.AddMarkupContent(5, "<i class=\"mdi mdi-label font-16\"></i> Get Next");
        builder.CloseElement();
    }
}
