/*
 * Queues a work item, either with its defaults or with arguments typed into a form generated from
 * a JSON schema plus configuration overrides. OnParametersSet rebuilds the dynamic argument fields
 * from the schema and creates fresh edit contexts for both forms, and argument field changes run
 * per-field validation. SubmitForms revalidates everything, assembles the arguments into JSON
 * text, queues through the work API and, on success, hides the modal, shows a toast and raises
 * WorkQueued. QueueDefaultWork bypasses both forms. Dispose detaches the change handler from the
 * current argument edit context.
 */
#pragma warning disable MA0048
namespace Meldania.Pulse.Blazor.Shared.Work;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using NJsonSchema;
using Refit;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Meldania.Infrastructure.Structures;
using System.Text.Json;
using Microsoft.JSInterop;
using System.Text;
using PulseTheme = Meldania.Infrastructure.Blazor.PulseTheme;

public partial class QueueNewWorkButton : ComponentBase, IDisposable
{
    /// <summary>
    /// Readonly and reused across parameter updates, so its field list is cleared and refilled
    /// rather than replaced.
    /// </summary>
    private readonly EditContextModel formDataForArgs = new();

    private EditContext editContextForArgs = null!;
    private EditContext editContextForConfiguration = null!;
    private LocalWorkConfigValues formDataForConfiguration = null!;

    private ValidationMessageStore validationMessageStoreForArgs = null!;
    private ValidationMessageStore? validationMessageStoreForConfiguration;

    /// <summary>
    /// Overwritten on each submit that reaches the API; null means the response error carried no
    /// problem details.
    /// </summary>
    private ProblemDetails? queueWorkProblemDetails;
    private PulseTheme.Modal queueNewWorkModal = null!;
    private ConfigurationForm configurationForm = null!;

    [Parameter]
    public WorkInfo WorkInfo { get; set; } = null!;

    [Parameter]
    public WorkTypeInfo WorkTypeInfo { get; set; } = null!;

    [Parameter]
    public JsonSchema? WorkTypeArgumentJsonSchema { get; set; }

    [Parameter]
    public EventCallback<WorkActionResult> WorkQueued { get; set; }

    [Parameter]
    public string? ButtonLabel { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Inject]
    private IWorkApi WorkApi { get; set; } = null!;

    [Inject]
    private WorkToastService WorkToastService { get; set; } = null!;

    /// <inheritdoc />
    protected override void OnParametersSet()
    {
        // Dynamic fields

        formDataForArgs.DynamicFormFields.Clear();

        // Without a schema the field list stays empty and SubmitForms sends no argument document.
        if (WorkTypeArgumentJsonSchema is not null)
        {
            CollectSchemaProperties(WorkTypeArgumentJsonSchema);
        }

        // Configuration form

        formDataForConfiguration = new LocalWorkConfigValues(WorkTypeInfo.DefaultConfiguration);
        // A new context on every parameter update discards earlier validation state for the
        // configuration form.
        editContextForConfiguration = new EditContext(formDataForConfiguration);
        validationMessageStoreForConfiguration = new ValidationMessageStore(editContextForConfiguration);

        // Dynamic args

        editContextForArgs = new EditContext(formDataForArgs);
        // Each parameter update subscribes on a newly created context, which is the one Dispose
        // later detaches from.
        editContextForArgs.OnFieldChanged += HandleFieldChanged;
        validationMessageStoreForArgs = new ValidationMessageStore(editContextForArgs);
    }

    public class EditContextModel
    {
        public List<DynamicFormField> DynamicFormFields { get; set; } = [];
    }

    public class DynamicFormField
    {
        public string? Value { get; set; }
        public string? ValidationMessage { get; set; }
        public KeyValuePair<string, JsonSchemaProperty> PropertyMetadata { get; set; }
        public bool BooleanValue { get; set; }
        public DateTime? DateTimeValue { get; set; }
        public int? IntegerValue { get; set; }
    }

    /// <summary>
    /// Adds the schema's own properties first, then recurses into allOf and inherited schemas;
    /// there is no de-duplication, so a property reached by two paths becomes two fields and a
    /// repeated key in the payload.
    /// </summary>
    private void CollectSchemaProperties(JsonSchema schema)
    {
        foreach (var prop in schema.Properties)
        {
            formDataForArgs.DynamicFormFields.Add(new DynamicFormField()
            {
                Value = null,
                ValidationMessage = null,
                PropertyMetadata = prop
            });
        }

        foreach (var allOfSchema in schema.AllOf)
        {
            CollectSchemaProperties(allOfSchema);
        }

        foreach (var inheritedSchema in schema.AllInheritedSchemas)
        {
            CollectSchemaProperties(inheritedSchema);
        }
    }

    private void HandleFieldChanged(object? sender, FieldChangedEventArgs e)
    {
        // Only changes on dynamic field models are validated here; other models raising changes
        // are ignored.
        if (e.FieldIdentifier.Model is DynamicFormField field)
        {
            ValidateField(field);
        }
    }

    private void ValidateField(DynamicFormField field)
    {
        // Exact equality, so only a plain Boolean type is skipped; a Boolean-or-Null type goes
        // through the checks below.
        if (field.PropertyMetadata.Value.Type == JsonObjectType.Boolean)
        {
            return;
        }

        // A field counts as filled if any of Value, IntegerValue or DateTimeValue is set, e.g. an
        // integer field with IntegerValue 5 and Value null passes.
        if (!field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.Null) &&
            string.IsNullOrWhiteSpace(field.Value) &&
            !field.IntegerValue.HasValue &&
            !field.DateTimeValue.HasValue)
        {
            field.ValidationMessage = "This field is required.";
        }
        else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.String) &&
                 !string.IsNullOrWhiteSpace(field.Value) &&
                 field.PropertyMetadata.Value.Format == "guid" &&
                 !Guid.TryParse(field.Value, out _))
        {
            // The format checks run only on non-blank text, so an optional empty GUID or date-time
            // field stays valid.
            field.ValidationMessage = "The field must be a valid GUID.";
        }
        else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.String) &&
                 !string.IsNullOrWhiteSpace(field.Value) &&
                 field.PropertyMetadata.Value.Format == "date-time" &&
                 !DateTime.TryParse(field.Value, out _))
        {
            field.ValidationMessage = "The field must be a valid date time.";
        }
        else
        {
            field.ValidationMessage = null;
        }

        // Raised after every check, even when the message is unchanged, so the UI re-reads the
        // messages.
        editContextForArgs.NotifyValidationStateChanged();
    }

    private async Task SubmitForms()
    {
        validationMessageStoreForConfiguration?.Clear();
        validationMessageStoreForArgs.Clear();

        // validate all dynamic fields
        foreach (var field in formDataForArgs.DynamicFormFields)
        {
            ValidateField(field);
        }

        // Three separate verdicts: the configuration edit context, the argument edit context, and
        // the messages ValidateField wrote onto each field.
        var formConfigValid = editContextForConfiguration?.Validate() ?? true;
        var formArgsValid = editContextForArgs.Validate();

        var allFieldsValid = formDataForArgs.DynamicFormFields.All(f => string.IsNullOrEmpty(f.ValidationMessage));

        if (formConfigValid && formArgsValid && allFieldsValid)
        {
            JsonDocument? workArgs = null;
            if (WorkTypeArgumentJsonSchema != null)
            {
                var jsonPayload = BuildDynamicWorkArgsPayload();
                workArgs = JsonDocument.Parse(jsonPayload);
            }

            var configurationOverrides = formDataForConfiguration?.ToWorkConfigOptions();
            var response = await WorkApi.QueueWorkWithArgs(WorkInfo.WorkId, new DynamicWorkArgs(workArgs, configurationOverrides));

            // Lets the configuration form inspect the response; a false result stops here and
            // leaves the modal open.
            if (configurationForm?.ValidateApiResponse(response) == false)
            {
                return;
            }

            queueWorkProblemDetails = response.Error.TryGetProblemDetails();
            if (queueWorkProblemDetails is null)
            {
                // Reached only when no problem details were found; GetContentOrThrow throws if the
                // response still has no content.
                var workActionResult = response.GetContentOrThrow();
                await queueNewWorkModal.Hide();
                await WorkToastService.ShowWorkActionResultToast(workActionResult, WorkTypeInfo.Name);

                if (WorkQueued.HasDelegate)
                {
                    await WorkQueued.InvokeAsync(workActionResult);
                }
            }
        }
    }

    /// <summary>
    /// Writes one line per field, each ending with a comma and newline, then trims the last one.
    /// For an int32 field "count" set to 3 and a string field "name" set to "a", the lines are
    /// "count": 3, and "name": "a", before trimming. Keys are written unescaped; string values are
    /// escaped through JsonSerializer.
    /// </summary>
    private string BuildDynamicWorkArgsPayload()
    {
        var jsonBuilder = new StringBuilder();
        jsonBuilder.AppendLine("{");

        // Iterate over all dynamic form fields
        foreach (var field in formDataForArgs.DynamicFormFields)
        {
            // Handle different types for DateTime
            if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.String) &&
                field.PropertyMetadata.Value.Format == "date-time")
            {
                if (field.DateTimeValue.HasValue)
                {
                    // Written without offset or fractional seconds; an unset date omits the key
                    // entirely.
                    jsonBuilder.AppendLine($"\"{field.PropertyMetadata.Key}\": \"{field.DateTimeValue.Value:yyyy-MM-ddTHH:mm:ss}\",");
                }
            }
            // Handle different types for Bool
            else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.Boolean))
            {
                // Booleans are always written, false when never set.
                jsonBuilder.AppendLine($"\"{field.PropertyMetadata.Key}\": {field.BooleanValue.ToString().ToLowerInvariant()},");
            }
            // Handle different types for Integer
            else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.Integer) &&
                    field.PropertyMetadata.Value.Format == "int32")
            {
                if (field.IntegerValue.HasValue)
                {
                    jsonBuilder.AppendLine($"\"{field.PropertyMetadata.Key}\": {field.IntegerValue},");
                }
            }
            // Handle different types for string
            else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.String))
            {                
                // A null string omits the key, while an empty string is written as "".
                if (field.Value is not null)
                {
                    jsonBuilder.AppendLine($"\"{field.PropertyMetadata.Key}\": {JsonSerializer.Serialize(field.Value)},");
                }
            }
            // Handle different types for array
            else if (field.PropertyMetadata.Value.Type.HasFlag(JsonObjectType.Array) &&
                    field.PropertyMetadata.Value.Item?.Format == "int32")
            {
                if (field.Value is not null)
                {
                    // The text is split on commas into an int array and serialized as a JSON
                    // array.
                    int[] arrayValue = field.Value.ToIntArray(',');
                    jsonBuilder.AppendLine($"\"{field.PropertyMetadata.Key}\": {JsonSerializer.Serialize(arrayValue)},");
                }
            }
            else
            {
                // Any other type and format combination aborts the whole submit.
                throw new InvalidOperationException($"Unsupported type: {field.PropertyMetadata.Value.Type} Format: {field.PropertyMetadata.Value.Format}");
            }
        }

        // Matches the terminator AppendLine writes, so the last entry's comma and newline are
        // removed together.
        var trimmedEnd = "," + Environment.NewLine;
        // With no fields the builder holds only the brace line, which does not end in a comma, so
        // the result is an empty object.
        if (jsonBuilder.Length >= trimmedEnd.Length &&
            jsonBuilder.ToString(jsonBuilder.Length - trimmedEnd.Length, trimmedEnd.Length) == trimmedEnd)
        {
            jsonBuilder.Remove(jsonBuilder.Length - trimmedEnd.Length, trimmedEnd.Length);
        }

        // Trimming removed the final newline, so one is restored before the closing brace.
        jsonBuilder.AppendLine();
        jsonBuilder.AppendLine("}");
        return jsonBuilder.ToString();
    }

    private async Task QueueDefaultWork()
    {
        // Sends no arguments or overrides, and unlike SubmitForms checks no problem details: an
        // error response throws from GetContentOrThrow.
        var response = await WorkApi.QueueDefaultWork(WorkInfo.WorkId);
        var workActionResult = response.GetContentOrThrow();
        await WorkToastService.ShowWorkActionResultToast(workActionResult, WorkTypeInfo.Name);

        if (WorkQueued.HasDelegate)
        {
            await WorkQueued.InvokeAsync(workActionResult);
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Detaches only from the context created by the latest OnParametersSet.
        editContextForArgs.OnFieldChanged -= HandleFieldChanged;
        GC.SuppressFinalize(this);
    }
}
