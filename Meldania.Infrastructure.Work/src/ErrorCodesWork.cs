/*
 * Defines the work system's message codes in three groups: validation (IWRKV), error (IWRKE) and
 * informational (IWRKI), each code a string property. Each group's static constructor adds its
 * codes to Messages together with a MessageType and a format template. Callers fill the
 * placeholders such as {0}. An explicit static constructor runs just before the first access to
 * any static member of its class, so a group's messages are added only once one of that group's
 * codes has been read.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public static class ErrorCodesWork
{
    /// <summary>
    /// The texts state the accepted ranges: recurrence above 100 ms, at least one circuit-breaker
    /// restart, success iterations and event-log entries 0 to 500, failure iterations 0 to 25, and
    /// purge interval 30 to 300 seconds.
    /// </summary>
    public static class Validation
    {
        static Validation()
        {
            Messages.Add(RecurrenceTooShort, MessageType.Validation, "RecurrenceMilliseconds must be greater than 100.");
            Messages.Add(CircuitBreakerMaximumRestartsInvalid, MessageType.Validation, "CircuitBreakerMaximumRestarts must be greater than zero.");
            Messages.Add(InvalidWorkIdSupplied, MessageType.Validation, "Given a work id '{0}', the metadata cannot be found.");
            Messages.Add(InvalidWorkNameSupplied, MessageType.Validation, "Given a work name '{0}', the metadata cannot be found.");
            Messages.Add(InvalidWorkerIdSupplied, MessageType.Validation, "Invalid worker id supplied.");
            Messages.Add(WorkerMustBeStartableToUpdateConfiguration, MessageType.Validation, "The worker must be startable in order to update it's configuration.");
            // Takes two arguments: {0} is the work type and {1} the argument type it requires.
            Messages.Add(WorkRequiresArgumentNoneSupplied, MessageType.Validation, "The work of type {0} requires an argument of type {1} but none was provided.");
            // Argument order is reversed from IWRKV07: {0} is the argument type, {1} the work type
            // and {2} the deserialization failure text.
            Messages.Add(WorkSuppliedInvalidArgumentAsJson, MessageType.Validation, "The argument type {0} for work type {1} cannot be deserialized:  {2}");
            Messages.Add(WorkDoesNotTakeArgument, MessageType.Validation, "The work of type {0} does not require any arguments.");
            Messages.Add(MaximumSuccessIterationsInvalid, MessageType.Validation, "MaximumSuccessIterations must be between 0 and 500.");
            Messages.Add(MaximumFailureIterationsInvalid, MessageType.Validation, "MaximumFailureIterations must be between 0 and 25.");
            Messages.Add(PurgeIntervalSecondsInvalid, MessageType.Validation, "PurgeIntervalSeconds must be between 30 and 300.");
            Messages.Add(EventLogEntriesToKeepInvalid, MessageType.Validation, "EventLogEntriesToKeep must be between 0 and 500.");
            Messages.Add(InvalidWorkOrArgumentTypeSupplied, MessageType.Validation, "Given a work or argument type '{0}', the metadata cannot be found.");
            // Takes two arguments, work type then argument type; IWRKV15 takes a single type that
            // may be either.
            Messages.Add(InvalidWorkAndArgumentTypeSupplied, MessageType.Validation, "Given a work type '{0}' and argument type '{1}', the metadata cannot be found.");
        }

        public static string RecurrenceTooShort => "IWRKV00";
        public static string CircuitBreakerMaximumRestartsInvalid => "IWRKV01";
        public static string InvalidWorkIdSupplied => "IWRKV02";
        public static string InvalidWorkNameSupplied => "IWRKV03";
        public static string InvalidWorkerIdSupplied => "IWRKV05";
        public static string WorkerMustBeStartableToUpdateConfiguration => "IWRKV06";
        public static string WorkRequiresArgumentNoneSupplied => "IWRKV07";
        public static string WorkSuppliedInvalidArgumentAsJson => "IWRKV08";
        public static string WorkDoesNotTakeArgument => "IWRKV09";
        public static string MaximumSuccessIterationsInvalid => "IWRKV10";
        public static string MaximumFailureIterationsInvalid => "IWRKV11";
        public static string PurgeIntervalSecondsInvalid => "IWRKV12";
        public static string EventLogEntriesToKeepInvalid => "IWRKV13";
        public static string InvalidWorkAndArgumentTypeSupplied => "$IWRKV14";
        public static string InvalidWorkOrArgumentTypeSupplied => "IWRKV15";
    }

    /// <summary>
    /// Error-level codes follow the same pattern: each template is added on the group's first use.
    /// </summary>
    public static class Error
    {
        static Error()
        {
            Messages.Add(WorkSystemShuttingDown, MessageType.Error, "The work system is shutting down.");
            Messages.Add(UnhandledExceptionInWorker, MessageType.Error, "An unhandled exception occurred in the worker. {0}");
            // {0} identifies the work that could not be queued; {1} carries context text.
            Messages.Add(FailedToQueueWorkWhenRequired, MessageType.Error, "Failed to queue work identified by '{0}'.  Context:  {1}");
            Messages.Add(DependentWorkFailed, MessageType.Error, "Dependent work failed.");  
            Messages.Add(DependentWorkNoCompleted, MessageType.Error, "Dependent work was not completed."); 
            Messages.Add(SubsystemStartupWorkFailed, MessageType.Error, "Subsystem '{0}' failed to start due to startup work of type '{1}' failing to complete.");
            // {0} is the subsystem, {1} the startup work type and {2} the exception text; IWRKE05
            // uses only the first two.
            Messages.Add(SubsystemStartupWorkUnhandledException, MessageType.Error, "Subsystem '{0}' failed to start due to an unhandled exception in startup work of type '{1}':  {2}");
        }

        public static string WorkSystemShuttingDown => "IWRKE00";
        public static string UnhandledExceptionInWorker => "IWRKE01";
        public static string FailedToQueueWorkWhenRequired => "IWRKE02";
        public static string DependentWorkFailed => "IWRKE03";
        public static string DependentWorkNoCompleted => "IWRKE04";
        public static string SubsystemStartupWorkFailed => "IWRKE05";
        public static string SubsystemStartupWorkUnhandledException => "IWRKE06";
    }

    /// <summary>
    /// Information-level codes, used for requests that are declined without being failures.
    /// </summary>
    public static class Info
    {
        static Info()
        {
            Messages.Add(InvalidWorkAction, MessageType.Information, "Invalid WorkAction:  {0}");
            Messages.Add(CancellationAlreadyRequested, MessageType.Information, "Cancellation token not present or cancellation already requested.");
            Messages.Add(WorkerTaskCurrentlyActive, MessageType.Information, "The worker task is currently active.");
            // {0} is the work name whose queue request was ignored because the system is in debug
            // mode.
            Messages.Add(CurrentlyInDebugMode, MessageType.Information, "System currently operating in debug mode.  Request to queue work named '{0}' ignored - not flagged as debug.");
            Messages.Add(SingleInstanceCurrentlyActive, MessageType.Information, "Request to queue work ignored due to '{0}'.");
        }

        public static string InvalidWorkAction => "IWRKI00";
        public static string WorkerTaskCurrentlyActive => "IWRKI01";
        public static string CancellationAlreadyRequested => "IWRKI02";
        public static string CurrentlyInDebugMode => "IWRKI03";
        public static string SingleInstanceCurrentlyActive => "IWRKI04";
    }
}
