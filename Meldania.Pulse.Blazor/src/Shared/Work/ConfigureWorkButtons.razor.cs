/*
 * Renders two icon buttons and two confirmation modals that change or reset the configuration of
 * one worker when Worker is set, or of a whole work type when it is null. Each parameter update
 * rebuilds the form model, edit context and validation store from the worker's current
 * configuration or the work type's defaults, and the Reconfigure modal binds its form to those
 * objects. A button opens its modal through a reference captured during rendering, and the modal's
 * own button then calls the worker or work type API. Both modals show the one shared
 * problemDetails field, and a success hides the modal, shows a toast and raises Reconfigured.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;

namespace Meldania.Pulse.Blazor.Shared.Work;

public class ConfigureWorkButtons : ComponentBase
{
    [Inject] private IWorkerApi WorkerApi { get; set; } = null!;
    [Inject] private IWorkTypeApi WorkTypeApi { get; set; } = null!;
    [Inject] private IToastService ToastService { get; set; } = null!;
    /// <summary>
    /// When null the component acts on the work type in WorkTypeInfo; when set, every API call and
    /// the form's starting values come from this worker instead.
    /// </summary>
    [Parameter] public WorkerDetails? Worker { get; set; }
    [Parameter] public WorkTypeInfo WorkTypeInfo { get; set; } = null!;
    /// <summary>
    /// Raised after a successful reconfigure or reset; ReconfigureClicked is raised just before the
    /// reconfigure modal opens.
    /// </summary>
    [Parameter] public EventCallback Reconfigured { get; set; }
    [Parameter] public EventCallback ReconfigureClicked { get; set; }

    /// <summary>
    /// Both modal references are assigned by reference capture in BuildRenderTree, so the show and
    /// submit handlers depend on a render having happened first.
    /// </summary>
    private Modal reconfigureWorkerModal = null!;
    private Modal resetConfigurationModal = null!;

    /// <summary>
    /// These three are replaced together in OnParametersSet; the store is bound to editContext, so
    /// clearing it removes messages the form shows for that context.
    /// </summary>
    private EditContext editContext = null!;
    private ValidationMessageStore validationMessageStore = null!;
    private LocalWorkConfigValues configurationFormData = null!;
    private ConfigurationForm configurationForm = null!;
    /// <summary>
    /// Shared by both modals and set by the last reconfigure or reset that reached its problem
    /// check, so an error from one is still shown in the other until the next such call.
    /// </summary>
    private ProblemDetails? problemDetails;

    /// <summary>
    /// Makes the modal ids unique on a page that holds the buttons of a work type and of its workers.
    /// </summary>
    private Guid ModalKey => Worker?.Id.WorkerId ?? WorkTypeInfo.WorkId;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With no worker both buttons are enabled. For a worker with IsStartable true and
        // IsConfigurationOriginal true, reconfigure is enabled and reset is disabled; a worker
        // with IsStartable false disables both.
        var canReconfigure = Worker == null || Worker.IsStartable;
        var canReset = Worker is not { IsConfigurationOriginal: true } && (Worker == null || Worker.IsStartable);
        var reconfigureTitle = Worker == null ? "Change default configuration values for this work type" : "Change worker configuration values";
        var resetTitle = Worker == null ? "Reset configuration to default values for this work type" : "Reset worker configuration to default values";

        // Sequence numbers are hard-coded and fixed per source position so Blazor can diff the
        // tree between renders; new output needs new unique numbers rather than reused ones.
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create(this, ShowReconfigureModal));
        builder.AddComponentParameter(2, "Type", ButtonType.Secondary);
        builder.AddComponentParameter(3, "Disabled", !canReconfigure);
        builder.AddComponentParameter(4, "Title", reconfigureTitle);
        builder.AddComponentParameter(5, "Class", "me-1");
        builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Icon>(7);
            content.AddComponentParameter(8, "Concept", IconConcept.Settings);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n\r\n\r\n");

        builder.OpenComponent<Button>(10);
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, ShowResetConfigurationModal));
        builder.AddComponentParameter(12, "Type", ButtonType.Secondary);
        builder.AddComponentParameter(13, "Disabled", !canReset);
        builder.AddComponentParameter(14, "Title", resetTitle);
        builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Icon>(16);
            content.AddComponentParameter(17, "Concept", IconConcept.ResetConfiguration);
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n\r\n");

        builder.OpenComponent<Modal>(19);
        builder.AddComponentParameter(20, "Id", "reconfigureWorker-modal-" + ModalKey);
        builder.AddComponentParameter(21, "Title", (RenderFragment)(title => title.AddContent(22, "Reconfigure Worker")));
        builder.AddComponentParameter(23, "Body", (RenderFragment)(body =>
        {
            body.OpenComponent<ConfigurationForm>(24);
            body.AddComponentParameter(25, "EditContext", editContext);
            body.AddComponentParameter(26, "FormData", configurationFormData);
            body.AddComponentParameter(27, "ValidationMessageStore", validationMessageStore);
            // Captures the form instance so SubmitForm can hand it the API response for
            // server-side validation.
            body.AddComponentReferenceCapture(28, value => configurationForm = (ConfigurationForm)value);
            body.CloseComponent();
            body.AddMarkupContent(29, "\r\n    ");
            body.OpenComponent<ProblemDetailsSummary>(30);
            body.AddComponentParameter(31, "ProblemDetails", problemDetails);
            body.CloseComponent();
            body.AddMarkupContent(32, "\r\n    ");
            body.OpenElement(33, "div");
            body.AddAttribute(34, "class", "mb-3 text-center");
            body.OpenElement(35, "button");
            body.AddAttribute(36, "class", "btn btn-primary");
            body.AddAttribute(37, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SubmitForm));
            body.AddContent(38, "Reconfigure");
            body.CloseElement();
            body.CloseElement();
        }));
        builder.AddComponentReferenceCapture(39, value => reconfigureWorkerModal = (Modal)value);
        builder.CloseComponent();
        builder.AddMarkupContent(40, "\r\n");

        builder.OpenComponent<Modal>(41);
        builder.AddComponentParameter(42, "Id", "resetConfiguration-modal-" + ModalKey);
        builder.AddComponentParameter(43, "Title", (RenderFragment)(title => title.AddContent(44, "Reset Configuration")));
        builder.AddComponentParameter(45, "Body", (RenderFragment)(body =>
        {
            // Each branch uses its own sequence number so the diff treats the two messages as
            // distinct frames.
            if (Worker != null)
                body.AddMarkupContent(46, "<p>Are you sure you want to reset configuration to default values for this worker?</p>");
            else
                body.AddMarkupContent(47, "<p>Are you sure you want to reset configuration to default values for this work type?</p>");
            body.OpenComponent<ProblemDetailsSummary>(48);
            body.AddComponentParameter(49, "ProblemDetails", problemDetails);
            body.CloseComponent();
            body.AddMarkupContent(50, "\r\n    ");
            body.OpenElement(51, "div");
            body.AddAttribute(52, "class", "mb-3 text-center");
            body.OpenElement(53, "button");
            body.AddAttribute(54, "class", "btn btn-primary");
            body.AddAttribute(55, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ResetConfiguration));
            body.AddContent(56, "Reset");
            body.CloseElement();
            body.CloseElement();
        }));
        builder.AddComponentReferenceCapture(57, value => resetConfigurationModal = (Modal)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Runs whenever parameters are set, so any unsaved edits in the form are replaced by the
    /// incoming configuration, and earlier validation messages go away with the old store.
    /// </summary>
    protected override void OnParametersSet()
    {
        configurationFormData = new LocalWorkConfigValues(Worker != null ? Worker.Configuration : WorkTypeInfo.DefaultConfiguration);
        editContext = new EditContext(configurationFormData);
        validationMessageStore = new ValidationMessageStore(editContext);
    }

    private async Task SubmitForm()
    {
        // Server messages from a previous submit are cleared and the form is told to redraw before
        // client-side validation runs, so only current errors are shown.
        validationMessageStore.Clear();
        editContext.NotifyValidationStateChanged();

        // A client-side validation failure stops here without any API call; the messages come from
        // the edit context's validators.
        if (!editContext.Validate()) return;
        var configurationData = configurationFormData.ToWorkConfigOptions();
        
        IApiResponse reconfigureResponse;
        // A worker's values are sent through WorkerApi with its WorkerId; otherwise the work
        // type's values are sent through WorkTypeApi with WorkId.
        if (Worker != null)
            reconfigureResponse = await WorkerApi.UpdateDefaultConfiguration(Worker.Id.WorkerId, configurationData);
        else
            reconfigureResponse = await WorkTypeApi.UpdateDefaultConfiguration(WorkTypeInfo.WorkId, configurationData);
        
        // The form inspects the response first; when it returns false, a warning toast is shown
        // and the modal stays open with problemDetails left as it was.
        if (!configurationForm.ValidateApiResponse(reconfigureResponse))
        {
            await ToastService.ShowWarning("Validation", $"{WorkTypeInfo.Name} configuration validation failed");
            return;
        }

        // When this yields problem details they are shown in the modal, an error toast follows and
        // the modal stays open; a null result lets the success path continue.
        problemDetails = reconfigureResponse.Error.TryGetProblemDetails();
        if (problemDetails != null)
        {
            await ToastService.ShowError("Error", $"{WorkTypeInfo.Name} worker reconfiguration failed");
            return;
        }

        // Hiding comes before the toast and callback, so the parent reacts with the modal already
        // closed.
        await reconfigureWorkerModal.Hide();
        await ToastService.ShowSuccess("Success", $"{WorkTypeInfo.Name} worker reconfigured");

        // The callback receives the API response as its argument, after a reset too.
        if (Reconfigured.HasDelegate) await Reconfigured.InvokeAsync(reconfigureResponse);
    }

    /// <summary>
    /// Follows SubmitForm's flow without client or form validation: it chooses the worker or work
    /// type endpoint, stops with an error toast on problem details, and otherwise hides the modal,
    /// shows a toast and raises Reconfigured.
    /// </summary>
    private async Task ResetConfiguration()
    {
        IApiResponse resetResponse;
        if (Worker != null)
            resetResponse = await WorkerApi.ResetConfiguration(Worker.Id.WorkerId);
        else
            resetResponse = await WorkTypeApi.ResetConfiguration(WorkTypeInfo.WorkId);

        // Reassigning here also clears a stale error from an earlier call when the reset succeeds.
        problemDetails = resetResponse.Error.TryGetProblemDetails();
        if (problemDetails != null)
        {
            await ToastService.ShowError("Error", $"{WorkTypeInfo.Name} configuration reset failed");
            return;
        }

        await resetConfigurationModal.Hide();
        await ToastService.ShowSuccess("Success", $"{WorkTypeInfo.Name} configuration reset");

        if (Reconfigured.HasDelegate) await Reconfigured.InvokeAsync(resetResponse);
    }

    /// <summary>
    /// Clears leftover validation messages, then awaits ReconfigureClicked before Show, so whatever
    /// the parent does completes before the modal opens.
    /// </summary>
    private async Task ShowReconfigureModal()
    {
        validationMessageStore.Clear();
        editContext.NotifyValidationStateChanged();

        if (ReconfigureClicked.HasDelegate)
            await ReconfigureClicked.InvokeAsync();

        await reconfigureWorkerModal.Show();
    }

    /// <summary>
    /// Unlike the reconfigure path, no state is cleared here, so the reset modal can still show
    /// problemDetails from an earlier failed call.
    /// </summary>
    private async Task ShowResetConfigurationModal()
    {
        await resetConfigurationModal.Show();
    }
}
