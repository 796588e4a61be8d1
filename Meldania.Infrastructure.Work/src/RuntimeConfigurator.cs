/*
 * Exposes a WorkConfigurator through the IRuntimeConfigurator interface. Each setting method runs
 * the matching WorkConfigurator call inside Configure. Configure then takes the result that call
 * left in LastOperation and re-types its value to this object, so settings can be chained. Every
 * change lands on the wrapped configurator, and ConfigValues reads its current values back.
 */
using System;

using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public class RuntimeConfigurator : IRuntimeConfigurator
{
    /// <summary>
    /// Stored as passed in and never copied, so settings made through this wrapper and through any
    /// other reference to the same configurator act on one object.
    /// </summary>
    private readonly WorkConfigurator _wc;

    public RuntimeConfigurator(WorkConfigurator workConfigurator)
    {
        _wc = workConfigurator;
    }

    /// <summary>
    /// Read from the wrapped configurator on each access, so it reflects every setting applied
    /// before the read.
    /// </summary>
    public WorkConfigValues ConfigValues => _wc.ConfigValues;

    public IValueResult<IRuntimeConfigurator> IgnoredErrorCodes(params string[] errorCodes)
        => Configure(() => _wc.IgnoredErrorCodes(errorCodes));

    public IValueResult<IRuntimeConfigurator> IsNotRecurring()
        => Configure(() => _wc.IsNotRecurring());

    public IValueResult<IRuntimeConfigurator> LogFailuresAsWarnings()
        => Configure(() => _wc.LogFailuresAsWarnings());

    public IValueResult<IRuntimeConfigurator> LogFailuresAsWarnings(bool value)
        => Configure(() => _wc.LogFailuresAsWarnings(value));

    public IValueResult<IRuntimeConfigurator> Recurs(int intervalMilliseconds)
        => Configure(() => _wc.Recurs(intervalMilliseconds));

    public IValueResult<IRuntimeConfigurator> Recurs(int intervalMilliseconds, bool restartOnFailures, bool restartOnUnhandledExceptions, int maximumConsecutiveFailures, int maximumSuccessIterations, int maximumFailureIterations, int recoverIntervalMilliseconds)
        => Configure(() => _wc.Recurs(intervalMilliseconds, restartOnFailures, restartOnUnhandledExceptions, maximumConsecutiveFailures, maximumSuccessIterations, maximumFailureIterations, recoverIntervalMilliseconds));

    public IValueResult<IRuntimeConfigurator> SetFailureOptions(WorkConfigFailureOptions failureOptions)
        => Configure(() => _wc.SetFailureOptions(failureOptions));

    public IValueResult<IRuntimeConfigurator> SetLoggingOptions(WorkConfigLoggingOptions loggingOptions)
        => Configure(() => _wc.SetLoggingOptions(loggingOptions));

    public IValueResult<IRuntimeConfigurator> SetPoolingOptions(WorkConfigPoolingOptions poolingOptions)
        => Configure(() => _wc.SetPoolingOptions(poolingOptions));

    public IValueResult<IRuntimeConfigurator> SetRecurrenceOptions(WorkConfigRecurrenceOptions recurrenceOptions)
        => Configure(() => _wc.SetRecurrenceOptions(recurrenceOptions));

    public IValueResult<IRuntimeConfigurator> SetStartOptions(WorkConfigStartOptions startOptions)
        => Configure(() => _wc.SetStartOptions(startOptions));

    public IValueResult<IRuntimeConfigurator> SingleInstancePerArg(bool value)
        => Configure(() => _wc.SingleInstancePerArg(value));

    public IValueResult<IRuntimeConfigurator> SingleInstancePerType(bool value)
        => Configure(() => _wc.SingleInstancePerType(value));

    /// <summary>
    /// The action must run first because LastOperation is only read afterward, and a null
    /// LastOperation raises InvalidOperationException instead of returning a result. The transform
    /// lambda ignores the configuration values and returns this instance. For example, Recurs(5000)
    /// yields a result whose value is this configurator, ready for the next setting call.
    /// </summary>
    private IValueResult<IRuntimeConfigurator> Configure(Action configAction)
    {
        configAction();
        if (_wc.LastOperation == null)
            throw new InvalidOperationException("bug:  all calls to configure must be proceeded with a call to workconfigurator that must set last operation.");
        return _wc.LastOperation.WithValueTransform<WorkConfigValues, IRuntimeConfigurator>(config => this);
    }
}
