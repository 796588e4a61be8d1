/*
 * Holds the fully resolved work configuration as five value sections, starting from SystemDefault.
 * Changes arrive as options records whose null members mean "keep the current value". Each
 * CreateFromOptions overload routes one section, or all of them, into InternalCreateFromOptions.
 * That method overlays the non-null members onto `with` copies, and Validate then checks ranges
 * across the merged record. Every change yields a new record wrapped in an IValueResult that
 * carries any validation messages, and the record it started from is left as it was.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public record WorkConfigValues(
  WorkConfigStartValues StartConfiguration,
  WorkConfigFailureValues FailureConfiguration,
  WorkConfigRecurrenceValues RecurrenceConfiguration,
  WorkConfigLoggingValues LoggingConfiguration,
  WorkConfigPoolingValues PoolingConfiguration)
{
  /// <summary>
  /// Built once, with each section taken from its attribute's DefaultConfigValues; it is not passed
  /// through Validate.
  /// </summary>
  public static WorkConfigValues SystemDefault { get; } =
    new(WorkConfigStartValuesAttribute.DefaultConfigValues,
        WorkConfigFailureValuesAttribute.DefaultConfigValues,
        WorkConfigRecurrenceValuesAttribute.DefaultConfigValues,
        WorkConfigLoggingValuesAttribute.DefaultConfigValues,
        WorkConfigPoolingValuesAttribute.DefaultConfigValues);

  /// <summary>
  /// Only DebugBehavior in the start section is replaced, and the merge path never touches it.
  /// Validate has no rule for DebugBehavior, so this result can fail only if the existing values
  /// already break a rule.
  /// </summary>
  internal IValueResult<WorkConfigValues> EnableDebugMode(WorkDebugBehavior debugBehavior) =>
    (this with { StartConfiguration = StartConfiguration with { DebugBehavior = debugBehavior } }).Validate();

  /// <summary>
  /// Each single-section overload passes one named argument, so the other four sections stay null
  /// and carry over unchanged.
  /// </summary>
  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigStartOptions startOptions) =>
    InternalCreateFromOptions(startOptions: startOptions);

  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigFailureOptions failureOptions) =>
    InternalCreateFromOptions(failureOptions: failureOptions);

  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigRecurrenceOptions recurrenceOptions) =>
    InternalCreateFromOptions(recurrenceOptions: recurrenceOptions);

  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigLoggingOptions loggingOptions) =>
    InternalCreateFromOptions(loggingOptions: loggingOptions);

  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigPoolingOptions poolingOptions) =>
    InternalCreateFromOptions(poolingOptions: poolingOptions);

  /// <summary>
  /// A null configChanges returns the current values without validation. A non-null one whose
  /// sections are all null still goes through the merge and is therefore validated.
  /// </summary>
  internal IValueResult<WorkConfigValues> CreateFromOptions(WorkConfigOptions configChanges) =>
    configChanges is not null
      ? InternalCreateFromOptions(configChanges?.StartConfiguration,
                                  configChanges?.FailureConfiguration,
                                  configChanges?.RecurrenceConfiguration,
                                  configChanges?.LoggingConfiguration,
                                  configChanges?.PoolingConfiguration)
      : this.ToValueResult();

  /// <summary>
  /// A section is rebuilt only when its options argument is non-null, and inside it each member
  /// uses ?? so that null keeps the current value. For example, recurrence options with IsRecurring
  /// true and RecurrenceMilliseconds 500, applied to the defaults, change those two members and
  /// keep RestartOnFailures and the rest as they were.
  /// </summary>
  private IValueResult<WorkConfigValues> InternalCreateFromOptions(
    WorkConfigStartOptions? startOptions = null,
    WorkConfigFailureOptions? failureOptions = null,
    WorkConfigRecurrenceOptions? recurrenceOptions = null,
    WorkConfigLoggingOptions? loggingOptions = null,
    WorkConfigPoolingOptions? poolingOptions = null)
  {
    // Starting from the current sections lets every section without options pass through
    // unchanged.
    var newStartValues = StartConfiguration;
    var newFailureValues = FailureConfiguration;
    var newRecurrenceValues = RecurrenceConfiguration;
    var newLoggingValues = LoggingConfiguration;
    var newPoolingValues = PoolingConfiguration;

    if (startOptions is not null)
    {
      // DebugBehavior is not overlaid here; only EnableDebugMode changes it.
      newStartValues = newStartValues with
                       {
                         SingleInstancePerType =
                         startOptions.SingleInstancePerType ?? newStartValues.SingleInstancePerType,
                         SingleInstancePerArg = startOptions.SingleInstancePerArg ?? newStartValues.SingleInstancePerArg,
                         ExecutionStartPolicy = startOptions.ExecutionStartPolicy ?? newStartValues.ExecutionStartPolicy
                       };
    }

    if (failureOptions is not null)
    {
      // FailureCodesToIgnore is replaced as a whole, not merged, so supplying a new collection
      // drops the codes set earlier.
      newFailureValues = newFailureValues with
                         {
                           LogFailuresAsWarnings =
                           failureOptions.LogFailuresAsWarnings ?? newFailureValues.LogFailuresAsWarnings,
                           FailuresAreOk = failureOptions.FailuresAreOk ?? newFailureValues.FailuresAreOk,
                           FailureCodesToIgnore = failureOptions.FailureCodesToIgnore
                                               ?? newFailureValues.FailureCodesToIgnore
                         };
    }

    if (recurrenceOptions is not null)
    {
      // Every one of the eight recurrence members can be overridden independently; the ranges are
      // checked later in Validate, not here.
      newRecurrenceValues = newRecurrenceValues with
                            {
                              IsRecurring = recurrenceOptions.IsRecurring ?? newRecurrenceValues.IsRecurring,
                              RecurrenceMilliseconds = recurrenceOptions.RecurrenceMilliseconds
                                                    ?? newRecurrenceValues.RecurrenceMilliseconds,
                              RestartOnFailures =
                              recurrenceOptions.RestartOnFailures ?? newRecurrenceValues.RestartOnFailures,
                              RestartOnUnhandledExceptions =
                              recurrenceOptions.RestartOnUnhandledExceptions ??
                              newRecurrenceValues.RestartOnUnhandledExceptions,
                              CircuitBreakerMaximumRestarts =
                              recurrenceOptions.CircuitBreakerMaximumRestarts ??
                              newRecurrenceValues.CircuitBreakerMaximumRestarts,
                              MaximumSuccessIterations = recurrenceOptions.MaximumSuccessIterations ??
                                                         newRecurrenceValues.MaximumSuccessIterations,
                              MaximumFailureIterations = recurrenceOptions.MaximumFailureIterations ??
                                                         newRecurrenceValues.MaximumFailureIterations,
                              RecoveryIntervalMilliseconds = recurrenceOptions.RecoveryIntervalMilliseconds ??
                                                             newRecurrenceValues.RecoveryIntervalMilliseconds
                            };
    }

    if (loggingOptions is not null)
    {
      // PurgeIntervalSeconds and EventLogEntriesToKeep are range-checked by Validate, while
      // LoggingEnabled, LogLevel and ProfileMode are not.
      newLoggingValues = newLoggingValues with
                         {
                           LoggingEnabled = loggingOptions.LoggingEnabled ?? newLoggingValues.LoggingEnabled,
                           LogLevel = loggingOptions.LogLevel ?? newLoggingValues.LogLevel,
                           PurgeIntervalSeconds = loggingOptions.PurgeIntervalSeconds ??
                                                  newLoggingValues.PurgeIntervalSeconds,
                           EventLogEntriesToKeep = loggingOptions.EventLogEntriesToKeep ??
                                                   newLoggingValues.EventLogEntriesToKeep,
                           ProfileMode = loggingOptions.ProfileMode ?? newLoggingValues.ProfileMode
                         };
    }

    if (poolingOptions is not null)
    {
      // Validate has no rule for either pooling member, so any MaximumConcurrentWorkers value is
      // accepted.
      newPoolingValues = newPoolingValues with
                         {
                           PoolingEnabled = poolingOptions.PoolingEnabled ?? newPoolingValues.PoolingEnabled,
                           MaximumConcurrentWorkers = poolingOptions.MaximumConcurrentWorkers ??
                                                      newPoolingValues.MaximumConcurrentWorkers
                         };
    }

    // The whole merged record is validated, so a change to one section can fail because of values
    // already present in another section.
    return (this with
            {
              StartConfiguration = newStartValues,
              FailureConfiguration = newFailureValues,
              RecurrenceConfiguration = newRecurrenceValues,
              LoggingConfiguration = newLoggingValues,
              PoolingConfiguration = newPoolingValues
            }).Validate();
  }

  /// <summary>
  /// Each rule is checked on its own, so one call can add several messages to the same result.
  /// </summary>
  private IValueResult<WorkConfigValues> Validate()
  {
    return this.ToValueResult()
               .WithValueInspect((result, context) =>
                                 {
                                   var value = result.Value;

                                   // When recurring, the interval must exceed 100 ms: 100 fails
                                   // and 101 passes. A non-recurring configuration skips this
                                   // check.
                                   if (value.RecurrenceConfiguration.IsRecurring &&
                                       value.RecurrenceConfiguration.RecurrenceMilliseconds <= 100)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation.RecurrenceTooShort);
                                   }

                                   // When recurring, at least one restart must be allowed; 0 or a
                                   // negative value fails.
                                   if (value.RecurrenceConfiguration.IsRecurring &&
                                       value.RecurrenceConfiguration.CircuitBreakerMaximumRestarts <= 0)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation
                                                                      .CircuitBreakerMaximumRestartsInvalid);
                                   }

                                   // Checked whether or not the work recurs; the allowed range is
                                   // 0 to 500 inclusive.
                                   if (value.RecurrenceConfiguration.MaximumSuccessIterations is < 0 or > 500)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation
                                                                      .MaximumSuccessIterationsInvalid);
                                   }

                                   // The allowed range is 0 to 25 inclusive, also checked
                                   // regardless of IsRecurring.
                                   if (value.RecurrenceConfiguration.MaximumFailureIterations is < 0 or > 25)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation.MaximumFailureIterationsInvalid);
                                   }

                                   // The allowed range is 30 to 300 seconds inclusive: 30 passes
                                   // and 29 fails.
                                   if (value.LoggingConfiguration.PurgeIntervalSeconds is < 30 or > 300)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation.PurgeIntervalSecondsInvalid);
                                   }

                                   // The allowed range is 0 to 500 entries inclusive.
                                   if (value.LoggingConfiguration.EventLogEntriesToKeep is < 0 or > 500)
                                   {
                                     context.AddMessage(ErrorCodesWork.Validation.EventLogEntriesToKeepInvalid);
                                   }
                                 });
  }
}
