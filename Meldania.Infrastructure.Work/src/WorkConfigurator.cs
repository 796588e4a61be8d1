/*
 * Builds work configuration fluently at design time. Every setter turns its arguments into an
 * options record and asks the current ConfigValues for a merged, validated copy. It then hands
 * that result to SetNewValues, which records it, throws or keeps the old values on error, and
 * returns the same instance for chaining. Calls build on one another in order, so a later call
 * overrides earlier values for the same members.
 */
namespace Meldania.Infrastructure.Work;

using Convention;

public class WorkConfigurator : IDesignTimeConfigurator
{
  /// <summary>
  /// The public constructor leaves this true, so an invalid setting throws; only the internal
  /// constructor can switch to collecting errors in LastOperation instead.
  /// </summary>
  private readonly bool throwsOnErrors = true;

  public WorkConfigValues ConfigValues { get; private set; } = WorkConfigValues.SystemDefault;

  public WorkConfigurator()
  {
  }

  internal WorkConfigurator(WorkConfigValues configValues, bool throwsOnErrors)
  {
    this.throwsOnErrors = throwsOnErrors;

    ConfigValues = configValues;
  }

  /// <summary>
  /// Holds the result of the most recent call, errors included, whether or not its values were
  /// adopted.
  /// </summary>
  internal IValueResult<WorkConfigValues> LastOperation { get; private set; }

  /// <summary>
  /// Changes only IsRecurring and the interval. Because Validate requires more than 100 ms,
  /// Recurs(50) produces an error.
  /// </summary>
  public IDesignTimeConfigurator Recurs(int intervalMilliseconds)
  {
    var configurationChanges =
      new WorkConfigRecurrenceOptions(IsRecurring: true, RecurrenceMilliseconds: intervalMilliseconds);

    var newValuesResult = ConfigValues.CreateFromOptions(configurationChanges);

    return SetNewValues(newValuesResult);
  }

  /// <summary>
  /// Keeps the interval and the other recurrence members. The iteration range checks in Validate
  /// still apply even though recurrence is off.
  /// </summary>
  public IDesignTimeConfigurator IsNotRecurring()
  {
    var configurationChanges =
      new WorkConfigRecurrenceOptions(IsRecurring: false);

    var newValuesResult = ConfigValues.CreateFromOptions(configurationChanges);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SingleInstancePerArg(bool value)
  {
    var newValuesResult =
      ConfigValues.CreateFromOptions(new WorkConfigStartOptions(SingleInstancePerArg: value));

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SingleInstancePerType(bool value)
  {
    var newValuesResult =
      ConfigValues.CreateFromOptions(new WorkConfigStartOptions(SingleInstancePerType: value));

    return SetNewValues(newValuesResult);
  }

  /// <summary>
  /// Also forces LogFailuresAsWarnings to true. The maximumConsecutiveFailures argument becomes
  /// CircuitBreakerMaximumRestarts, which must be at least 1.
  /// </summary>
  public IDesignTimeConfigurator Recurs(int intervalMilliseconds,
                                        bool restartOnFailures,
                                        bool restartOnUnhandledExceptions,
                                        int maximumConsecutiveFailures,
                                        int maximumSuccessIterations,
                                        int maximumFailureIterations,
                                        int recoverIntervalMilliseconds)
  {
    var configurationChanges =
      new WorkConfigOptions(FailureConfiguration:
                              new WorkConfigFailureOptions(LogFailuresAsWarnings: true),
                            RecurrenceConfiguration:
                              new WorkConfigRecurrenceOptions(IsRecurring: true,
                                                              RecurrenceMilliseconds: intervalMilliseconds,
                                                              RestartOnFailures: restartOnFailures,
                                                              RestartOnUnhandledExceptions:
                                                              restartOnUnhandledExceptions,
                                                              CircuitBreakerMaximumRestarts:
                                                              maximumConsecutiveFailures,
                                                              MaximumSuccessIterations: maximumSuccessIterations,
                                                              MaximumFailureIterations: maximumFailureIterations,
                                                              RecoveryIntervalMilliseconds:
                                                              recoverIntervalMilliseconds));

    var newValuesResult = ConfigValues.CreateFromOptions(configurationChanges);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator LogFailuresAsWarnings() => LogFailuresAsWarnings(value: true);

  public IDesignTimeConfigurator LogFailuresAsWarnings(bool value)
  {
    var newValuesResult =
      ConfigValues.CreateFromOptions(new WorkConfigFailureOptions(LogFailuresAsWarnings: value));

    return SetNewValues(newValuesResult);
  }

  /// <summary>
  /// Replaces the whole ignore list. Calling it with no arguments passes an empty, non-null array,
  /// which clears the list rather than keeping the old one.
  /// </summary>
  public IDesignTimeConfigurator IgnoredErrorCodes(params string[] errorCodes)
  {
    var newValuesResult =
      ConfigValues.CreateFromOptions(new WorkConfigFailureOptions(FailureCodesToIgnore: errorCodes));

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator EnableDebugMode(WorkDebugBehavior debugMode)
  {
    var newValuesResult = ConfigValues.EnableDebugMode(debugMode);

    return SetNewValues(newValuesResult);
  }

  /// <summary>
  /// A null options argument leaves the values unchanged, without validation.
  /// </summary>
  public IDesignTimeConfigurator SetOptions(WorkConfigOptions options)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(options);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SetLoggingOptions(WorkConfigLoggingOptions loggingOptions)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(loggingOptions);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SetRecurrenceOptions(WorkConfigRecurrenceOptions recurrenceOptions)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(recurrenceOptions);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SetStartOptions(WorkConfigStartOptions startOptions)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(startOptions);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SetFailureOptions(WorkConfigFailureOptions failureOptions)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(failureOptions);

    return SetNewValues(newValuesResult);
  }

  public IDesignTimeConfigurator SetPoolingOptions(WorkConfigPoolingOptions poolingOptions)
  {
    var newValuesResult = ConfigValues.CreateFromOptions(poolingOptions);

    return SetNewValues(newValuesResult);
  }

  /// <summary>
  /// LastOperation is set before the throw, so the failed result stays inspectable. In non-throwing
  /// mode an erroneous result leaves ConfigValues at its previous state.
  /// </summary>
  private WorkConfigurator SetNewValues(IValueResult<WorkConfigValues> newValuesResult)
  {
    LastOperation = newValuesResult;

    if (throwsOnErrors && newValuesResult.HasError)
    {
      // GetType() reports the runtime type, so a derived configurator shows its own name in the
      // message.
      throw new InvalidOperationException($"One or more configuration errors occurred in work configurator {GetType().FullName}:  {newValuesResult.GenerateErrorMessage()}");
    }

    if (newValuesResult.HasNoError)
    {
      ConfigValues = newValuesResult.Value;
    }

    return this;
  }
}
