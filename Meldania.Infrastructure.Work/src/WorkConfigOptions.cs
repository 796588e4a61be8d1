/*
 * Describes optional changes to the five configuration sections. A section left null is kept
 * unchanged when WorkConfigValues.CreateFromOptions merges these options into existing values.
 */
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public record WorkConfigOptions(WorkConfigStartOptions                 StartConfiguration     = null,
                                WorkConfigFailureOptions               FailureConfiguration   = null,
                                WorkConfigRecurrenceOptions            RecurrenceConfiguration = null,
                                WorkConfigLoggingOptions               LoggingConfiguration   = null,
                                WorkConfigPoolingOptions               PoolingConfiguration   = null);
