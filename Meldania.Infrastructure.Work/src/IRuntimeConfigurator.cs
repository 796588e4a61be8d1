/*
 * Runtime counterpart of the design-time builder. Each change returns
 * IValueResult<IRuntimeConfigurator> instead of the configurator itself, so a caller must inspect
 * every result before chaining the next call. The set is narrower, with no EnableDebugMode or
 * SetOptions.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public interface IRuntimeConfigurator
{
    WorkConfigValues ConfigValues { get; }
    IValueResult<IRuntimeConfigurator> Recurs(int intervalMilliseconds);
    IValueResult<IRuntimeConfigurator> IsNotRecurring();
    IValueResult<IRuntimeConfigurator> SingleInstancePerArg(bool value);
    IValueResult<IRuntimeConfigurator> SingleInstancePerType(bool value);
    /// <summary>
    /// ErrorCodesWork lists the ranges these values must meet: interval above 100 ms, success
    /// iterations 0 to 500, failure iterations 0 to 25.
    /// </summary>
    IValueResult<IRuntimeConfigurator> Recurs(int intervalMilliseconds, bool restartOnFailures, bool restartOnUnhandledExceptions, int maximumConsecutiveFailures, int maximumSuccessIterations, int maximumFailureIterations, int recoverIntervalMilliseconds);
    IValueResult<IRuntimeConfigurator> LogFailuresAsWarnings();
    IValueResult<IRuntimeConfigurator> LogFailuresAsWarnings(bool value);
    IValueResult<IRuntimeConfigurator> IgnoredErrorCodes(params string[] errorCodes);
    IValueResult<IRuntimeConfigurator> SetLoggingOptions(WorkConfigLoggingOptions loggingOptions);
    IValueResult<IRuntimeConfigurator> SetRecurrenceOptions(WorkConfigRecurrenceOptions recurrenceOptions);
    IValueResult<IRuntimeConfigurator> SetStartOptions(WorkConfigStartOptions startOptions);
    IValueResult<IRuntimeConfigurator> SetFailureOptions(WorkConfigFailureOptions failureOptions);
    IValueResult<IRuntimeConfigurator> SetPoolingOptions(WorkConfigPoolingOptions poolingOptions);
}
