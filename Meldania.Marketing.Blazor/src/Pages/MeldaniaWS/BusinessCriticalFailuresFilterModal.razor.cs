using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Meldania.Infrastructure.Blazor.PulseTheme;
using System.ComponentModel.DataAnnotations;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

/// <summary>
/// Represents a modal for filtering business critical failures.
/// </summary>
public partial class BusinessCriticalFailuresFilterModal : ComponentBase
{
    /// <summary>
    /// Enum representing the different contexts for filtering critical failures.
    /// </summary>
    public enum FilterContext
    {
        /// <summary>
        /// Dashboard shows only the date, days and page-size inputs, because the markup adds extra
        /// fields only for the other two values.
        /// </summary>
        Dashboard,
        BusinessCriticalFailuresList,
        PersonFailuresList
    }

    /// <summary>
    /// Represents the options for filtering critical failures.
    /// </summary>
    public record FilterOptions
    {
        /// <summary>
        /// Gets or sets the effective date.
        /// </summary>
        /// <value>
        /// The effective date.
        /// </value>
        public DateOnly EffectiveDate { get; set; } = DateOnly.FromDateTime(DateTime.Now);

        /// <summary>
        /// Represents the default number of items per page.
        /// </summary>
        public const int DefaultItemsPerPage = 20;

        /// <summary>
        /// Gets or sets the number of days to filter on.
        /// </summary>
        /// <remarks>
        /// The value must be between 1 and 100.
        /// </remarks>
        [Range(1, 100, ErrorMessage = "The number must be between 1 and 100.")]
        public int NumberOfDays { get; set; } = DefaultNumberOfDays;

        /// <summary>
        /// Gets or sets the number of items per page.
        /// </summary>
        [Range(1, 10000, ErrorMessage = "The number must be between 1 and 10000.")]
        public int ItemsPerPage { get; set; } = DefaultItemsPerPage;

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        [StringLength(255, ErrorMessage = "Input must be 255 characters or less.")]
        public string? EmailAddress { get; set; }

        /// <summary>
        /// Gets or sets the pet name.
        /// </summary>
        [StringLength(255, ErrorMessage = "Input must be 255 characters or less.")]
        public string? PetName { get; set; }

        /// <summary>
        /// Gets or sets the controller name.
        /// </summary>
        [StringLength(255, ErrorMessage = "Input must be 100 characters or less.")]
        public string? Controller { get; set; }

        /// <summary>
        /// Gets or sets the specific action (method) at which the error occurred. A controllers actions (methods) may be common web calls (GET, POST, PATCH, DELETE)
        /// </summary>
        [StringLength(255, ErrorMessage = "Input must be 100 characters or less.")]
        public string? Action { get; set; }

        /// <summary>
        /// Gets or sets the boolean on whether a person failure is/is not a member
        /// </summary>
        public bool? IsMember { get; set; }

        /// <summary>
        /// Gets or sets the boolean on whether a person failure is/is not a member pet.
        /// </summary>
        public bool? IsMemberPet { get; set; }

        /// <summary>
        /// Gets or sets the boolean on whether a person failure is/is not a member at the time of error
        /// </summary>
        public bool? WasMemberAtTimeOfError { get; set; }

        /// <summary>
        /// Gets or sets the membership status of a person failure.
        /// </summary>
        [StringLength(255, ErrorMessage = "Input must be 100 characters or less.")]
        public string? MembershipStatus { get; set; }

        /// <summary>
        /// Represents the default number of days.
        /// </summary>
        public const int DefaultNumberOfDays = 20;

        /// <summary>
        /// Resets the filter values to their default values.
        /// </summary>
        public void Reset()
        {
            // Reset mutates the existing instance rather than creating a new one. This keeps the
            // EditContext and the parent's reference pointing at the same object. The date uses
            // local time, matching the property initializer.
            EffectiveDate = DateOnly.FromDateTime(DateTime.Now);
            NumberOfDays = DefaultNumberOfDays;
            ItemsPerPage = DefaultItemsPerPage;
            // Nulls here match the initial values of a new instance, so a reset equals a fresh
            // FilterOptions.
            EmailAddress = null;
            PetName = null;
            Controller = null;
            Action = null;
            // These three have no inputs in this dialog, so Reset is the only place here that
            // clears them.
            IsMember = null;
            IsMemberPet = null;
            WasMemberAtTimeOfError = null;
            MembershipStatus = null;
        }
    }

    /// <summary>
    /// Represents the options for filtering business critical failures.
    /// </summary>
    [Parameter, Required]
    public FilterOptions Data { get; set; }

    /// <summary>
    /// Gets or sets the callback that is invoked when the filter is submitted.
    /// </summary>
    [Parameter]
    public EventCallback<FilterOptions> OnSubmit { get; set; }

    /// <summary>
    /// Gets or sets the context in which filtering occurs. This determines which filter inputs are shown.
    /// </summary>
    [Parameter]
    public FilterContext Context { get; set; }

    /// <summary>
    /// Handles the form submit event.
    /// </summary>
    /// <param name="obj">The EditContext object.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    private async Task HandleValidSubmit(EditContext obj)
    {
        // The parent is notified before the modal closes, so the modal stays open until the
        // callback finishes. If the callback throws, Hide is never reached. The same instance
        // bound to the inputs is passed on, not a snapshot.
        await OnSubmit.InvokeAsync(Data);
        // Only reached after validation passed, since this runs from OnValidSubmit.
        await thisModal.Hide();
    }

    /// <summary>
    /// Shows the modal for filtering business critical failures.
    /// </summary>
    /// <returns>
    /// A task representing the asynchronous operation.
    /// </returns>
    public Task Show()
    {
        // The task comes from the modal, so awaiting it waits on whatever Modal.Show completes on.
        return thisModal.Show();
    }
    /// <summary>
    /// Called when the component parameters are set.
    /// Sets up the edit context and assigns a custom field CSS class provider.
    /// </summary>
    protected override void OnParametersSet()
    {
        // A new EditContext is built on every parameter set because it is tied to the Data
        // instance it was given. If Data is replaced without this, the inputs would validate the
        // old object. As a side effect, any validation messages shown are discarded whenever the
        // parent re-renders this component.
        editContext = new EditContext(Data);
        // The provider must be attached to each new context. Otherwise the fields fall back to the
        // default validation CSS classes.
        editContext.SetFieldCssClassProvider(new FormFieldCssClassProvider());
    }

    /// <summary>
    /// Represents the edit context for the filter options modal.
    /// </summary>
    private EditContext editContext;

    /// <summary>
    /// Represents a modal component.
    /// </summary>
    private Modal thisModal;

}
