namespace Meldania.Infrastructure.Work;

/// <summary>
/// Defines the configuration properties to handle the start behaviors of a <see cref="WorkBase"/>.
/// </summary>
public record WorkConfigStartOptions(
    bool? SingleInstancePerType = null,
    bool? SingleInstancePerArg = null,
    ExecutionStartPolicy? ExecutionStartPolicy = null)
{
    /// <summary>
    /// Like the recurrence options, null here means the setting was not given, unlike the required
    /// flags on WorkConfigStartValues.
    /// </summary>
    public bool? SingleInstancePerType { get; init; } = SingleInstancePerType;
    public bool? SingleInstancePerArg { get; init; } = SingleInstancePerArg;
    public ExecutionStartPolicy? ExecutionStartPolicy { get; init; } = ExecutionStartPolicy;
}

/// <summary>
/// Defines the configuration properties to handle the start behaviors of a <see cref="WorkBase"/> with a required value for each property relative to the owning <see cref="WorkBase"/>. Typically used as a "snapshot" in time for use within the <see cref="WorkBase"/> itself.
/// </summary>
public record WorkConfigStartValues(
    WorkDebugBehavior DebugBehavior,
    bool QueueableViaApi,
    bool ArgsAreSerializable,
    bool SingleInstancePerType,
    bool SingleInstancePerArg,
    ExecutionStartPolicy ExecutionStartPolicy)
{
    /// <summary>
    /// Every property is non-nullable, so a snapshot always holds a full set of start settings even
    /// when no attribute is applied.
    /// </summary>
    public WorkDebugBehavior DebugBehavior { get; init; } = DebugBehavior;
    public bool QueueableViaApi { get; init; } = QueueableViaApi;
    public bool ArgsAreSerializable { get; init; } = ArgsAreSerializable;
    public bool SingleInstancePerType { get; init; } = SingleInstancePerType;
    public bool SingleInstancePerArg { get; init; } = SingleInstancePerArg;
    public ExecutionStartPolicy ExecutionStartPolicy { get; init; } = ExecutionStartPolicy;
}

/// <summary>
/// Provides an external work configuration Attribute to dictate the start behaviors of a <see cref="WorkBase"/>.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class WorkConfigStartValuesAttribute : WorkConfigAttribute<WorkConfigStartValues>
{
    static WorkConfigStartValuesAttribute()
    {
        // The default set comes from the attribute's own parameter defaults: no debug behavior,
        // queueable via API, serializable args, no single-instance limits and fire-and-forget
        // start.
        DefaultConfigValues = CreateDefaultConfigValues<WorkConfigStartValuesAttribute>();
    }

    /// <summary>
    /// Gets the default <see cref="WorkConfigStartValues"/> that will be used <see cref="WorkConfigAttribute{TConfigValues}.CreateConfigValues(Type, string)"/> if the attribute has not been applied.
    /// </summary>
    public static WorkConfigStartValues DefaultConfigValues { get; }

    /// <summary>
    /// Creates the <see cref="WorkConfigStartValues"/> values specified by the <see cref="WorkBase"/> type.
    /// </summary>
    /// <param name="workType">The <see cref="WorkBase"/> type to create the configuration values for.</param>
    /// <param name="environmentName">The environment to create configuration values for.</param>
    public static new WorkConfigStartValues CreateConfigValues(Type workType, string environmentName)
    {
        // DefaultConfigValues is supplied lazily as the fallback. It is evaluated only if the
        // lookup for this work type and environment needs it.
        return CreateConfigValues<WorkConfigStartValuesAttribute>(workType, environmentName, () => DefaultConfigValues);
    }

    /// <summary>
    /// Creates a new instance of the <see cref="WorkConfigStartValuesAttribute"/> class.
    /// </summary>
    /// <param name="queueableViaApi">
    /// True to indicate the work is queuable via api calls, otherwise: False. 
    /// </param>
    /// <param name="argsAreSerializable">
    /// True to indicate the work is serializible, otherwise: False.
    /// </param> 
    /// <param name="singleInstancePerType">
    /// True to indicate the work is a singleton, otherwise: False.
    /// </param>
    public WorkConfigStartValuesAttribute(
        WorkDebugBehavior debugBehavior = WorkDebugBehavior.None,
        bool queueableViaApi = true,
        bool argsAreSerializable = true,
        bool singleInstancePerType = false,
        bool singleInstancePerArg = false,
        ExecutionStartPolicy executionStartPolicy = ExecutionStartPolicy.FireAndForget,
        ConfigBehavior configBehavior = ConfigBehavior.Merge,
        string environmentName = "")
        : base(configBehavior, environmentName)
    {
        // Each argument is a value type (an enum or a bool), so these null checks never throw.
        ArgumentNullException.ThrowIfNull(debugBehavior, nameof(debugBehavior));
        ArgumentNullException.ThrowIfNull(queueableViaApi, nameof(queueableViaApi));
        ArgumentNullException.ThrowIfNull(argsAreSerializable, nameof(argsAreSerializable));
        ArgumentNullException.ThrowIfNull(singleInstancePerType, nameof(singleInstancePerType));
        ArgumentNullException.ThrowIfNull(singleInstancePerArg, nameof(singleInstancePerArg));
        ArgumentNullException.ThrowIfNull(executionStartPolicy, nameof(executionStartPolicy));

        // The constructor parameters map one to one, in order, onto the positional record.
        // Reordering either side would silently swap the bool flags, because they share a type.
        ConfigValues = new WorkConfigStartValues(
            debugBehavior,
            queueableViaApi,
            argsAreSerializable,
            singleInstancePerType,
            singleInstancePerArg,
            executionStartPolicy);
    }
}
