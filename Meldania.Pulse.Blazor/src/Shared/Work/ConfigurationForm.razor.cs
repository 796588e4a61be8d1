/*
 * Builds the work-configuration edit form in C# instead of markup, and puts server validation
 * errors back onto its fields. Rendering runs from BuildRenderTree into BuildFormFields, which
 * calls one helper per field. Each helper reads the current value from FormData, writes edits back
 * through a setter lambda, and passes an expression naming the property so that validation can
 * find the field. ValidateApiResponse is called separately after an API call: it turns coded error
 * strings into messages in ValidationMessageStore and notifies EditContext, so those two
 * parameters and FormData must describe the same form state.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Blazor.Shared.Work;

/// <summary>
/// The component holds references to the parent's objects rather than copies, so edits made through
/// the inputs land in the parent's FormData instance at once.
/// </summary>
public class ConfigurationForm : ComponentBase
{
    /// <summary>
    /// Only ValidateApiResponse uses this, not rendering. The store must have been created for the
    /// same EditContext given below, or its messages will not show in this form.
    /// </summary>
    [Parameter]
    public Microsoft.AspNetCore.Components.Forms.ValidationMessageStore ValidationMessageStore { get; set; }

    /// <summary>
    /// The EditForm renders with this context, and the validator, inputs and messages all attach to
    /// it. It must be set before the first render, because EditForm needs either a context or a
    /// model.
    /// </summary>
    [Parameter]
    public Microsoft.AspNetCore.Components.Forms.EditContext EditContext { get; set; } = null!;

    /// <summary>
    /// Every render reads each field's value from here, and the input setters write to it. FormData
    /// and its four nested option objects must be non-null before rendering, or the field reads
    /// throw.
    /// </summary>
    [Parameter]
    public LocalWorkConfigValues FormData { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, nameof(EditForm.EditContext), EditContext);
        // EditForm passes its context to the child content. The lambda discards it and returns
        // BuildFormFields as a plain RenderFragment, because the fields bind to FormData directly.
        builder.AddComponentParameter(2, nameof(EditForm.ChildContent), (RenderFragment<EditContext>)(_ => BuildFormFields));
        builder.CloseComponent();
    }

    private void BuildFormFields(RenderTreeBuilder builder)
    {
        // The validator runs data-annotation checks on field edits and on submit. The summary
        // lists every message in the context, including messages that ValidateApiResponse adds
        // later.
        builder.OpenComponent<DataAnnotationsValidator>(0);
        builder.CloseComponent();
        builder.OpenComponent<ValidationSummary>(1);
        builder.CloseComponent();

        // Sequence numbers 2 to 24 here are fixed per call site so the diff can match each heading
        // and field across renders. Each helper opens its own region, so its internal numbers
        // start over and cannot collide with this series. A new field needs a number of its own
        // here.
        AddHeading(builder, 2, "Start Options");
        // Each field call passes three things: the value read now, a setter that writes an edit
        // back into the same property, and an expression of that property. The expression ties the
        // input to its validation messages.
        AddCheckbox(builder, 3, "SingleInstancePerType", "Single Instance Per Type",
            "If True, only one instance of the work can be started.  This is more restrictive than SingleInstancePerArg and if set, SingleInstancePerArg will be ignored.",
            FormData.WorkConfigStartOptions.SingleInstancePerType,
            value => FormData.WorkConfigStartOptions.SingleInstancePerType = value,
            () => FormData.WorkConfigStartOptions.SingleInstancePerType);
        AddCheckbox(builder, 4, "SingleInstancePerArg", "Single Instance Per Arg",
            "If True, only one instance of the work will be started per argument by equality check.  If a work is queued with the same argument as an existing work, that request will be ignored.  If the work has no argument, only one of that work type can be started.",
            FormData.WorkConfigStartOptions.SingleInstancePerArg,
            value => FormData.WorkConfigStartOptions.SingleInstancePerArg = value,
            () => FormData.WorkConfigStartOptions.SingleInstancePerArg);
        AddEnumSelect(builder, 5, "ExecutionStartPolicy", "Execution Start Policy",
            "The policy for returning control to the calling code after the work is queued.",
            FormData.WorkConfigStartOptions.ExecutionStartPolicy,
            value => FormData.WorkConfigStartOptions.ExecutionStartPolicy = value,
            () => FormData.WorkConfigStartOptions.ExecutionStartPolicy);

        AddHeading(builder, 6, "Failure Options");
        AddCheckbox(builder, 7, "LogFailuresAsWarnings", "Log Failures as Warnings",
            "If true, the work system will use warning to log work failures.",
            FormData.WorkConfigFailureOptions.LogFailuresAsWarnings,
            value => FormData.WorkConfigFailureOptions.LogFailuresAsWarnings = value,
            () => FormData.WorkConfigFailureOptions.LogFailuresAsWarnings);
        AddCheckbox(builder, 8, "FailuresAreOk", "Failures Are Ok",
            "If true, the work system will not raise failure events for work failures.",
            FormData.WorkConfigFailureOptions.FailuresAreOk,
            value => FormData.WorkConfigFailureOptions.FailuresAreOk = value,
            () => FormData.WorkConfigFailureOptions.FailuresAreOk);
        // This value is a single string, so it is edited in a text area and not in a list control.
        AddTextArea(builder, 9, "FailureCodesToIgnore", "Failure Codes to Ignore",
            "If the work result is any of these codes, failure events will not be raised.",
            FormData.WorkConfigFailureOptions.FailureCodesToIgnore,
            value => FormData.WorkConfigFailureOptions.FailureCodesToIgnore = value,
            () => FormData.WorkConfigFailureOptions.FailureCodesToIgnore);

        AddHeading(builder, 10, "Recurrence Options");
        AddCheckbox(builder, 11, "IsRecurring", "Is Recurring",
            "If true, the work automatically recurs.",
            FormData.WorkConfigRecurrenceOptions.IsRecurring,
            value => FormData.WorkConfigRecurrenceOptions.IsRecurring = value,
            () => FormData.WorkConfigRecurrenceOptions.IsRecurring);
        AddNumber(builder, 12, "RecurrenceMilliseconds", "Recurrence Milliseconds",
            "The number of milliseconds to wait before executing the work again.",
            FormData.WorkConfigRecurrenceOptions.RecurrenceMilliseconds,
            value => FormData.WorkConfigRecurrenceOptions.RecurrenceMilliseconds = value,
            () => FormData.WorkConfigRecurrenceOptions.RecurrenceMilliseconds);
        AddCheckbox(builder, 13, "RestartOnFailures", "Restart On Failures",
            "If true, the work will restart if an iteration returns a failure.",
            FormData.WorkConfigRecurrenceOptions.RestartOnFailures,
            value => FormData.WorkConfigRecurrenceOptions.RestartOnFailures = value,
            () => FormData.WorkConfigRecurrenceOptions.RestartOnFailures);
        AddCheckbox(builder, 14, "RestartOnUnhandledExceptions", "Restart On Unhandled Exceptions",
            "If true, the work will restart if an unhandled exception occurs.",
            FormData.WorkConfigRecurrenceOptions.RestartOnUnhandledExceptions,
            value => FormData.WorkConfigRecurrenceOptions.RestartOnUnhandledExceptions = value,
            () => FormData.WorkConfigRecurrenceOptions.RestartOnUnhandledExceptions);
        AddNumber(builder, 15, "CircuitBreakerMaximumRestarts", "Circuit Breaker Maximum Restarts",
            "The number of failures or unhandled exceptions in a row before the work is not automatically restarted.",
            FormData.WorkConfigRecurrenceOptions.CircuitBreakerMaximumRestarts,
            value => FormData.WorkConfigRecurrenceOptions.CircuitBreakerMaximumRestarts = value,
            () => FormData.WorkConfigRecurrenceOptions.CircuitBreakerMaximumRestarts);
        AddNumber(builder, 16, "MaximumSuccessIterations", "Maximum Success Iterations",
            "The most recent maximum number of successful iterations to keep.",
            FormData.WorkConfigRecurrenceOptions.MaximumSuccessIterations,
            value => FormData.WorkConfigRecurrenceOptions.MaximumSuccessIterations = value,
            () => FormData.WorkConfigRecurrenceOptions.MaximumSuccessIterations);
        AddNumber(builder, 17, "MaximumFailureIterations", "Maximum Failure Iterations",
            "The most recent maximum number of failed iterations to keep.",
            FormData.WorkConfigRecurrenceOptions.MaximumFailureIterations,
            value => FormData.WorkConfigRecurrenceOptions.MaximumFailureIterations = value,
            () => FormData.WorkConfigRecurrenceOptions.MaximumFailureIterations);
        AddNumber(builder, 18, "RecoveryIntervalMilliseconds", "Recovery Interval Milliseconds",
            "The number of milliseconds to wait before attempting to restart the work after a failure.",
            FormData.WorkConfigRecurrenceOptions.RecoveryIntervalMilliseconds,
            value => FormData.WorkConfigRecurrenceOptions.RecoveryIntervalMilliseconds = value,
            () => FormData.WorkConfigRecurrenceOptions.RecoveryIntervalMilliseconds);

        AddHeading(builder, 19, "Logging Options");
        AddCheckbox(builder, 20, "LoggingEnabled", "Logging Enabled",
            "If enabled, all logging operations that occur in the worker will be logged within the context of the worker.",
            FormData.WorkConfigLoggingOptions.LoggingEnabled,
            value => FormData.WorkConfigLoggingOptions.LoggingEnabled = value,
            () => FormData.WorkConfigLoggingOptions.LoggingEnabled);
        AddEnumSelect(builder, 21, "LogLevel", "Log Level",
            "The logging level for when logging is enabled.",
            FormData.WorkConfigLoggingOptions.LogLevel,
            value => FormData.WorkConfigLoggingOptions.LogLevel = value,
            () => FormData.WorkConfigLoggingOptions.LogLevel);
        AddNumber(builder, 22, "PurgeIntervalSeconds", "Purge Interval Seconds",
            "How long non-active, non-startable work items are kept around for viewing.",
            FormData.WorkConfigLoggingOptions.PurgeIntervalSeconds,
            value => FormData.WorkConfigLoggingOptions.PurgeIntervalSeconds = value,
            () => FormData.WorkConfigLoggingOptions.PurgeIntervalSeconds);
        AddNumber(builder, 23, "EventLogEntriesToKeep", "Event Log Entries to Keep",
            "The number of events to keep available for viewing.",
            FormData.WorkConfigLoggingOptions.EventLogEntriesToKeep,
            value => FormData.WorkConfigLoggingOptions.EventLogEntriesToKeep = value,
            () => FormData.WorkConfigLoggingOptions.EventLogEntriesToKeep);
        AddCheckbox(builder, 24, "ProfileMode", "Profile Mode",
            "When in profile mode, more detailed trace information is available.",
            FormData.WorkConfigLoggingOptions.ProfileMode,
            value => FormData.WorkConfigLoggingOptions.ProfileMode = value,
            () => FormData.WorkConfigLoggingOptions.ProfileMode);
    }

    /// <summary>
    /// The region gives the h5 element and its text their own sequence numbers, 0 and 1, separate
    /// from the caller's series.
    /// </summary>
    private static void AddHeading(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "h5");
        builder.AddContent(1, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The for attribute gets the same id that the field helpers give the input, so clicking the
    /// label focuses or toggles that input.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string id, string cssClass, string text)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "label");
        builder.AddAttribute(1, "for", id);
        builder.AddAttribute(2, "class", cssClass);
        builder.AddContent(3, text);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses two sequence numbers, sequence and sequence + 1, which is why callers skip one number
    /// after it (8 then 10, or 9 then 11). Pass the same expression the input received, so both
    /// resolve to the same field.
    /// </summary>
    private static void AddValidationMessage<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> valueExpression)
    {
        builder.OpenComponent<ValidationMessage<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, nameof(ValidationMessage<TValue>.For), valueExpression);
        builder.CloseComponent();
    }

    /// <summary>
    /// Unlike AddHeading and AddLabel, this opens no region. It uses sequence and sequence + 1
    /// directly inside the caller's region.
    /// </summary>
    private static void AddDescription(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenElement(sequence, "p");
        builder.AddContent(sequence + 1, text);
        builder.CloseElement();
    }

    private void AddCheckbox(RenderTreeBuilder builder, int sequence, string id, string label, string description,
        bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<InputCheckbox>(0);
        builder.AddComponentParameter(1, "class", "form-check-input");
        builder.AddComponentParameter(2, "id", id);
        builder.AddComponentParameter(3, nameof(InputCheckbox.Value), value);
        // Creating the callback with this as receiver makes the component re-render after the
        // setter runs, so the next render reads the new value from FormData.
        builder.AddComponentParameter(4, nameof(InputCheckbox.ValueChanged), EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(5, nameof(InputCheckbox.ValueExpression), valueExpression);
        builder.CloseComponent();
        // Puts one space between the input and the label, as whitespace in markup would.
        builder.AddMarkupContent(6, " ");
        AddLabel(builder, 7, id, "form-check-label", label);
        AddValidationMessage(builder, 8, valueExpression);
        AddDescription(builder, 10, description);
        builder.CloseRegion();
    }

    /// <summary>
    /// InputNumber&lt;int&gt; does not call the setter for text it cannot parse as an int. It adds
    /// a parsing message to the field instead, which the ValidationMessage below displays.
    /// </summary>
    private void AddNumber(RenderTreeBuilder builder, int sequence, string id, string label, string description,
        int value, Action<int> setValue, Expression<Func<int>> valueExpression)
    {
        builder.OpenRegion(sequence);
        AddLabel(builder, 0, id, "form-label", label);
        builder.AddMarkupContent(1, " ");
        builder.OpenComponent<InputNumber<int>>(2);
        builder.AddComponentParameter(3, "class", "form-control");
        builder.AddComponentParameter(4, "id", id);
        builder.AddComponentParameter(5, nameof(InputNumber<int>.Value), value);
        builder.AddComponentParameter(6, nameof(InputNumber<int>.ValueChanged), EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(7, nameof(InputNumber<int>.ValueExpression), valueExpression);
        builder.CloseComponent();
        AddValidationMessage(builder, 8, valueExpression);
        AddDescription(builder, 10, description);
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses the same layout and sequence plan as AddNumber, but for a string value.
    /// </summary>
    private void AddTextArea(RenderTreeBuilder builder, int sequence, string id, string label, string description,
        string value, Action<string> setValue, Expression<Func<string>> valueExpression)
    {
        builder.OpenRegion(sequence);
        AddLabel(builder, 0, id, "form-label", label);
        builder.AddMarkupContent(1, " ");
        builder.OpenComponent<InputTextArea>(2);
        builder.AddComponentParameter(3, "class", "form-control");
        builder.AddComponentParameter(4, "id", id);
        builder.AddComponentParameter(5, nameof(InputTextArea.Value), value);
        builder.AddComponentParameter(6, nameof(InputTextArea.ValueChanged), EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(7, nameof(InputTextArea.ValueExpression), valueExpression);
        builder.CloseComponent();
        AddValidationMessage(builder, 8, valueExpression);
        AddDescription(builder, 10, description);
        builder.CloseRegion();
    }

    /// <summary>
    /// The option list is added as child content at number 8. This pushes the validation message
    /// and description one number later (9 and 11) than in the other field helpers.
    /// </summary>
    private void AddEnumSelect<TEnum>(RenderTreeBuilder builder, int sequence, string id, string label, string description,
        TEnum value, Action<TEnum> setValue, Expression<Func<TEnum>> valueExpression)
        where TEnum : struct, Enum
    {
        builder.OpenRegion(sequence);
        AddLabel(builder, 0, id, "form-label", label);
        builder.AddMarkupContent(1, " ");
        builder.OpenComponent<InputSelect<TEnum>>(2);
        builder.AddComponentParameter(3, "id", id);
        builder.AddComponentParameter(4, "class", "form-control");
        builder.AddComponentParameter(5, nameof(InputSelect<TEnum>.Value), value);
        builder.AddComponentParameter(6, nameof(InputSelect<TEnum>.ValueChanged), EventCallback.Factory.Create(this, setValue));
        builder.AddComponentParameter(7, nameof(InputSelect<TEnum>.ValueExpression), valueExpression);
        builder.AddComponentParameter(8, nameof(InputSelect<TEnum>.ChildContent), (RenderFragment)(options =>
        {
            // Lists every defined value of the enum. Each loop pass reuses numbers 0 to 2, and the
            // diff matches these repeated siblings in order. The option value is the enum value,
            // rendered as its name so that InputSelect can parse it back to TEnum. The visible
            // text is that name passed through StringExtensions.AddSpacesToCamelCase.
            foreach (var option in Enum.GetValues<TEnum>())
            {
                options.OpenElement(0, "option");
                options.AddAttribute(1, "value", option);
                options.AddContent(2, StringExtensions.AddSpacesToCamelCase(option.ToString()));
                options.CloseElement();
            }
        }));
        builder.CloseComponent();
        AddValidationMessage(builder, 9, valueExpression);
        AddDescription(builder, 11, description);
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns true when the response carries no validation errors. Otherwise it posts the errors
    /// it can map and returns false. Each error is expected to start with its code in square
    /// brackets. An error whose prefix matches none of the six codes below is added nowhere, so it
    /// appears neither beside a field nor in the summary.
    /// </summary>
    public bool ValidateApiResponse(IApiResponse queueWorkWithArgsResult)
    {
        string[] validationErrors = queueWorkWithArgsResult.Error.TryGetValidationErrors();
        // An empty array ends the method before anything is added to the store or EditContext is
        // notified.
        if (validationErrors.Length == 0)
        {
            return true;
        }

        // Each error is tested against every code in turn. The local function captures the current
        // error, so each pass checks only that one message.
        foreach (var validationError in validationErrors)
        {
            // Iterate over individual error codes to provide more precise error feedback
            void MapErrorCodeToField(string errorCode, Expression<Func<object>> accessor)
            {
                // Only a bracketed prefix counts. With a code C, a message starting "[C]" is
                // added, but one with text before the bracket or without brackets is not.
                if (validationError.StartsWith($"[{errorCode}]"))
                {
                    // The accessor boxes the int property to object. FieldIdentifier unwraps that
                    // conversion, so the message is stored under the same field the InputNumber
                    // was bound to, and that field's ValidationMessage shows it.
                    ValidationMessageStore.Add(accessor, validationError);
                }
            }
            // Each mapped code targets one numeric field. Add a line here for any further code
            // that should mark a field.
            MapErrorCodeToField(ErrorCodesWork.Validation.PurgeIntervalSecondsInvalid, () => FormData.WorkConfigLoggingOptions.PurgeIntervalSeconds);
            MapErrorCodeToField(ErrorCodesWork.Validation.MaximumSuccessIterationsInvalid, () => FormData.WorkConfigRecurrenceOptions.MaximumSuccessIterations);
            MapErrorCodeToField(ErrorCodesWork.Validation.MaximumFailureIterationsInvalid, () => FormData.WorkConfigRecurrenceOptions.MaximumFailureIterations);
            MapErrorCodeToField(ErrorCodesWork.Validation.EventLogEntriesToKeepInvalid, () => FormData.WorkConfigLoggingOptions.EventLogEntriesToKeep);
            MapErrorCodeToField(ErrorCodesWork.Validation.RecurrenceTooShort, () => FormData.WorkConfigRecurrenceOptions.RecurrenceMilliseconds);
            MapErrorCodeToField(ErrorCodesWork.Validation.CircuitBreakerMaximumRestartsInvalid, () => FormData.WorkConfigRecurrenceOptions.CircuitBreakerMaximumRestarts);
        }
        // Called once, after all messages are added, so that ValidationMessage and
        // ValidationSummary re-render with them. Without this call the new messages would not
        // appear until some other validation event.
        EditContext.NotifyValidationStateChanged();

        return false;
    }
}
