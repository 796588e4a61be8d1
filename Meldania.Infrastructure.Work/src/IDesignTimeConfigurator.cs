/*
 * Fluent design-time builder for a work's WorkConfigValues. Every method returns the configurator,
 * so calls chain without checks, and the accumulated result is read from ConfigValues. Only this
 * builder offers EnableDebugMode and SetOptions; the runtime configurator has neither.
 */
namespace Meldania.Infrastructure.Work;

public interface IDesignTimeConfigurator
{
    WorkConfigValues ConfigValues { get; }
    IDesignTimeConfigurator Recurs(int intervalMilliseconds);
    IDesignTimeConfigurator IsNotRecurring();
    IDesignTimeConfigurator SingleInstancePerArg(bool value);
    IDesignTimeConfigurator SingleInstancePerType(bool value);
    /// <summary>
    /// Several parameters are ints, so order matters: interval, the two restart flags,
    /// consecutive-failure cap, success and failure iteration caps, then recovery interval.
    /// </summary>
    IDesignTimeConfigurator Recurs(int intervalMilliseconds, bool restartOnFailures, bool restartOnUnhandledExceptions, int maximumConsecutiveFailures, int maximumSuccessIterations, int maximumFailureIterations, int recoverIntervalMilliseconds);
    IDesignTimeConfigurator LogFailuresAsWarnings();
    IDesignTimeConfigurator LogFailuresAsWarnings(bool value);
    IDesignTimeConfigurator IgnoredErrorCodes(params string[] errorCodes);
    IDesignTimeConfigurator EnableDebugMode(WorkDebugBehavior debugMode);
    IDesignTimeConfigurator SetOptions(WorkConfigOptions options);
    IDesignTimeConfigurator SetLoggingOptions(WorkConfigLoggingOptions loggingOptions);
    IDesignTimeConfigurator SetRecurrenceOptions(WorkConfigRecurrenceOptions recurrenceOptions);
    IDesignTimeConfigurator SetStartOptions(WorkConfigStartOptions startOptions);
    IDesignTimeConfigurator SetFailureOptions(WorkConfigFailureOptions failureOptions);
    IDesignTimeConfigurator SetPoolingOptions(WorkConfigPoolingOptions poolingOptions);
}
