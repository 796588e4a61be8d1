/*
 * Describes one work type found by reflection. It reads WorkMetadataAttribute for display data,
 * builds a configurator from five configuration attribute groups resolved for the environment, and
 * keeps a WorkTypeInfo snapshot that is rebuilt whenever the default configuration values change.
 * Callers turn raw JSON into an argument object of the work's argument type with
 * GenerateArgsFromJson. They can also request a JSON schema for that type, which is generated
 * lazily and cached. Defaults can be replaced from options or reset to the attribute-derived
 * values.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Meldania.Infrastructure.Convention;
using NJsonSchema;

namespace Meldania.Infrastructure.Work;

public class WorkTypeMetadata
{
    /// <summary>
    /// Web defaults give camelCase, case-insensitive property matching, and the converter lets enum
    /// arguments be sent as names instead of numbers.
    /// </summary>
    private static readonly JsonSerializerOptions jsonOptions =
        new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            Converters = { new JsonStringEnumConverter() }
        };

    private readonly string environmentName;
    /// <summary>
    /// Built on first request and then kept, so it reflects DefaultConfigurationValues as they were
    /// at that moment.
    /// </summary>
    private readonly Lazy<IValueResult<string>> jsonSchema;
    /// <summary>
    /// Handed out by ToWorkTypeInfo and must be regenerated after every change to
    /// DefaultConfigurationValues.
    /// </summary>
    private WorkTypeInfo workTypeInfo;

    /// <summary>
    /// A new random id per instance, so it differs each time the metadata is created.
    /// </summary>
    public Guid WorkId { get; } = Guid.NewGuid();

    public WorkTypeMetadata(Type workType, Type argType, bool requiresArgument, MethodInfo executeMethodInfo, MethodInfo initializeMethodInfo, string environmentName)
    {
        // Programming errors, these would/should fail on module load during startup.
        WorkType = workType ?? throw new ArgumentNullException(nameof(workType));
        var workAttr = workType.GetCustomAttribute<WorkMetadataAttribute>() ??
                       throw new InvalidOperationException(
                           $"Work of type '{workType.FullName}' is missing the class attribute '{nameof(WorkMetadataAttribute)}' - this is not allowed.'");


        // Attribute values win; a missing name falls back to the type's short name, and other
        // missing texts become empty.
        Name = workAttr.Name ?? workType.Name;
        Category = workAttr.Category ?? string.Empty;
        Description = workAttr.Description ?? string.Empty;
        ClassName = workType?.FullName ?? "<type fullname is null>";

        jsonSchema = new Lazy<IValueResult<string>>(InternalGenerateJsonSchemaForArgument);


        ArgType = argType;
        RequiresArgument = requiresArgument;
        ExecuteMethodInfo = executeMethodInfo;
        // The order below matters: environmentName must be set before the configurator is built
        // from attributes, Configurator before defaults are read from it, and defaults before the
        // info snapshot.
        this.environmentName = environmentName;
        InitializeMethodInfo = initializeMethodInfo;
        Configurator = WorkConfiguratorFactory();
        DefaultConfigurationValues = CreateConfigurationValues();
        workTypeInfo = GenerateInfo();
    }

    public string Name { get; }

    public string ClassName { get; }

    public Type WorkType { get; }

    public Type ArgType { get; }

    public bool RequiresArgument { get; }

    public bool IsConfigurable { get; }

    // reference to work method
    public MethodInfo ExecuteMethodInfo { get; }

    public MethodInfo InitializeMethodInfo { get; }

    public string Description { get; }

    public string Category { get; }

    public WorkConfigurator Configurator { get; private set; }

    public WorkConfigValues DefaultConfigurationValues { get; private set; }

    /// <summary>
    /// Derives new values from the current defaults plus the changes, stores them, then rebuilds
    /// the snapshot so ToWorkTypeInfo shows them, and returns this metadata as the value. The
    /// configurator itself is left unchanged here, which lets ResetConfigurationValues go back to
    /// the attribute defaults.
    /// </summary>
    public IValueResult<WorkTypeMetadata> UpdateConfigurationValues(WorkConfigOptions changes)
    {
        return DefaultConfigurationValues
            .CreateFromOptions(changes)
            .WithValueExecute(newValues => { DefaultConfigurationValues = newValues; })
            .WithValueExecute(_ => { workTypeInfo = GenerateInfo(); })
            .WithValueTransform(config => this);
    }

    /// <summary>
    /// Reads values back from the configurator built at construction, discarding earlier updates.
    /// </summary>
    public void ResetConfigurationValues()
    {
        DefaultConfigurationValues = CreateConfigurationValues();
        workTypeInfo = GenerateInfo();
    }

    /// <summary>
    /// A work with an argument type and blank or whitespace JSON, for example "   ", fails with
    /// WorkRequiresArgumentNoneSupplied whatever RequiresArgument says. Works without an argument
    /// type ignore the input and yield a null value.
    /// </summary>
    public IMaybeResult<object?> GenerateArgsFromJson(string argsAsJson)
    {
        object? args = null;
        if (ArgType is not null)
        {
            if (!string.IsNullOrWhiteSpace(argsAsJson))
                try
                {
                    args = JsonSerializer.Deserialize(argsAsJson, ArgType, jsonOptions);
                }
                catch (JsonException e)
                {
                    return Result.FailMaybe
                        <object?>(
                            ErrorCodesWork.Validation.WorkSuppliedInvalidArgumentAsJson,
                            ArgType.FullName ?? "<type.fullname is null>",
                            WorkType.FullName ?? Name,
                            e.Message);
                }
            else
                return Result.FailMaybe<object?>(
                    ErrorCodesWork.Validation.WorkRequiresArgumentNoneSupplied,
                    WorkType.FullName ?? Name,
                    ArgType.FullName ?? "<type.fullname is null>");
        }

        // args stays null when there is no argument type.
        return args.WithMaybeWrap().WithMaybeTransform(value => value);
    }


    public IValueResult<string> GenerateJsonSchemaForArgument()
    {
        return jsonSchema.Value;
    }

    /// <summary>
    /// Returns the cached snapshot rather than building a new one.
    /// </summary>
    public WorkTypeInfo ToWorkTypeInfo() => workTypeInfo;

    private WorkTypeInfo GenerateInfo()
    {
        return new(
            WorkId,
            RequiresArgument,
            Name,
            ClassName,
            Description,
            DefaultConfigurationValues);
    }

    /// <summary>
    /// Three outcomes: failure when there is no argument type, an empty schema when the work cannot
    /// be queued through the API, and otherwise the NJsonSchema JSON for ArgType.
    /// </summary>
    private IValueResult<string> InternalGenerateJsonSchemaForArgument()
    {
        if (ArgType is null)
            return Result.FailValue<string>(ErrorCodesWork.Validation.WorkDoesNotTakeArgument,
                WorkType.FullName ?? Name);

        if (!DefaultConfigurationValues.StartConfiguration.QueueableViaApi) return Result.OkValue(string.Empty);

        return NJsonSchema.JsonSchema.FromType(ArgType).ToJson().ToValueResult();
    }

    private WorkConfigValues CreateConfigurationValues()
    {
        return Configurator.ConfigValues;
    }

    /// <summary>
    /// Each attribute helper resolves one configuration area (start, failure, recurrence, logging,
    /// pooling) for the work type and environment.
    /// </summary>
    private WorkConfigurator WorkConfiguratorFactory()
    {
        var values = new WorkConfigValues(
            WorkConfigStartValuesAttribute.CreateConfigValues(WorkType, environmentName),
            WorkConfigFailureValuesAttribute.CreateConfigValues(WorkType, environmentName),
            WorkConfigRecurrenceValuesAttribute.CreateConfigValues(WorkType, environmentName),
            WorkConfigLoggingValuesAttribute.CreateConfigValues(WorkType, environmentName),
            WorkConfigPoolingValuesAttribute.CreateConfigValues(WorkType, environmentName));

        return new WorkConfigurator(values, true);
    }
}
