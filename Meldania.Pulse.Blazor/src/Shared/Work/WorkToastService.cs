/*
 * Turns a work action result into one toast through the injected IToastService. The message names
 * the action and the work and appends any validity context. The validity then picks the toast
 * kind: success, error, or warning as the fallback.
 */
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class WorkToastService
    {
        private readonly IToastService toastService;
        public WorkToastService(IToastService toastService)
        {
            this.toastService = toastService;
        }

        public async Task ShowWorkActionResultToast(WorkActionResult workActionResult, string workName)
        {
            // With a ValidityContext of X, the message becomes "{Action} Work for {workName}: X".
            // Without one, it ends after the work name.
            var message = $"{workActionResult.Action} Work for {workName}";
            if (workActionResult.ValidityContext != null)
                message += ": " + workActionResult.ValidityContext;

            switch (workActionResult.Validity)
            {
                case WorkActionValidity.Valid:
                    await toastService.ShowSuccess("Success", message);
                    break;
                case WorkActionValidity.Invalid:
                    await toastService.ShowError("Failed", message);
                    break;
                // Any unrecognised validity is shown as a warning.
                default:
                    await toastService.ShowWarning("Warning", message);
                    break;
            }
        }
    }
}
