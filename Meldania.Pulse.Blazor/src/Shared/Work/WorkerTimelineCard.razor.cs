/*
 * Shows a worker's event log as a card holding a vertical timeline, newest first. Each time
 * parameters arrive, OnParametersSet rebuilds the private timelineEvents list from
 * WorkerDetails.EventLog, merging runs of consecutive records with the same object and event into
 * one entry that gathers their logs, failures and exceptions. BuildRenderTree then walks that
 * list, drawing per entry an event icon and coloured heading, log lines timed through
 * ProfileSettings, failure messages, exception text, any iteration result as JSON, and a relative
 * age. WorkerDetails and ProfileSettings must be set before rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Meldania.Infrastructure.Blazor.Services;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work;
using Icon = Meldania.Infrastructure.Blazor.PulseTheme.Icon;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;

namespace Meldania.Pulse.Blazor.Shared.Work
{
    public class WorkerTimelineCard : ComponentBase
    {

        #region Timeline Elements

        /// <summary>
        /// Written only by OnParametersSet and read by BuildRenderTree, in newest-record-first
        /// order.
        /// </summary>
        private readonly List<TimelineEvent> timelineEvents = new List<TimelineEvent>();

        #endregion

        #region Parameters

        [Parameter]
        public WorkerDetails WorkerDetails { get; set; } = null!;

        [Parameter]
        public ProfileSettings ProfileSettings { get; set; } = null!;

        [Parameter]
        public bool IsBusy { get; set; } = false;

        #endregion

        #region Lifecycle Events

        protected override void OnParametersSet()
        {
            // The list is a field reused across parameter sets, so clearing it first stops earlier
            // entries from piling up.
            timelineEvents.Clear();
            // Holds the record just handled, so the next record can be compared with it to decide
            // whether to merge.
            WorkEventArgsBase? previousEvent = null;

            // Sorted newest first. OrderByDescending is stable, so records with equal dates keep
            // their log order.
            foreach (var record in WorkerDetails.EventLog.OrderByDescending(e => e.EventDate))
            {
                var eventDate = record.EventDate;
                // Each cast yields null unless Context is of that type. A null context adds
                // nothing to an entry.
                var workEventContext = record.Context as WorkEventLoggingContext;
                var workEventFailureContext = record.Context as WorkEventFailureContext;
                var workEventExceptionContext = record.Context as WorkEventExceptionContext;

                object? workIterationResult = null;
                // Only iteration records carry a result value. It is stored only when the record
                // starts a new entry, because the merge branch below takes logs, failures and
                // exceptions only.
                if (record is WorkIterationEventArgs workIterationEventArgs)
                {
                    workIterationResult = workIterationEventArgs.IterationResultValue;
                }

                // A new entry starts with the first record, or when the event or the object
                // differs from the previous record. For example, sorted records Logging A, Logging
                // A, Started A give two entries, and the first holds both log lines.
                if (previousEvent == null || record.Event != previousEvent.Event || record.Object != previousEvent.Object)
                {
                    // The entry takes its date from the first, and so newest, record of its run,
                    // which is what the relative age shows.
                    var timelineEvent = new TimelineEvent(record.Object, record.Event, record.EventDate,
                        workEventExceptionContext, workEventFailureContext, workEventContext, workIterationResult);
                    timelineEvents.Add(timelineEvent);
                }
                else
                {
                    // The run's entry is always the last one added, because the previous record
                    // either created it or was merged into it.
                    var timelineEvent = timelineEvents.Last();
                    if (workEventExceptionContext != null)
                    {
                        timelineEvent.Exceptions.Add(workEventExceptionContext);
                    }
                    if (workEventFailureContext != null)
                    {
                        timelineEvent.Failures.Add(workEventFailureContext);
                    }
                    if (workEventContext != null)
                    {
                        // Each merged log keeps the date of its own record, so the times on
                        // separate lines can differ within one entry.
                        timelineEvent.Logs.Add(new WorkEventLoggingContextWithEventDate(
                            workEventContext!.LogLevel,
                            workEventContext!.LogMessage,
                            record.EventDate
                        ));
                    }
                }
                // Set after both branches, so each comparison is always against the immediately
                // preceding record.
                previousEvent = record;
            }
        }

        #endregion

        #region Rendering

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The nesting is card, card body, scroll container, timeline list. The four trailing
            // CloseElement calls close them in reverse order.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "card");
            // The static header is inserted as one raw markup block and never changes between
            // renders.
            builder.AddMarkupContent(2, "<div class=\"card-header d-flex justify-content-between align-items-center\"><h4 class=\"header-title\">\r\n            Timeline\r\n        </h4></div>\r\n    ");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "card-body pt-0");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "py-0 mb-3");
            builder.AddAttribute(7, "data-simplebar", "init");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "timeline-alt py-0");

            // Sequence numbers inside the loop repeat on every iteration because they are per call
            // site. Gaps such as the jump to 24 are allowed as long as the numbers keep increasing
            // through the method.
            foreach (var timelineEvent in timelineEvents)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "timeline-item");
                // The icon is a constant markup string chosen by event, so it is inserted as raw
                // HTML rather than built element by element.
                builder.AddMarkupContent(12, GetEventIconMarkup(timelineEvent.Event));

                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "timeline-item-info");

                builder.OpenElement(26, "span");
                // The text colour class matches the icon colour for the same event, so heading and
                // icon agree.
                builder.AddAttribute(27, "class", GetEventTextClass(timelineEvent.Event) + " fw-bold mb-1 d-block");
                // Object and event are rendered through their string forms, separated by a single
                // space.
                builder.AddContent(28, timelineEvent.Object);
                builder.AddContent(29, " ");
                builder.AddContent(30, timelineEvent.Event);
                builder.CloseElement();

                // Every log, failure, exception and result line for the entry sits inside this
                // small element, which is closed after the trailing break.
                builder.OpenElement(51, "small");

                foreach (var log in timelineEvent.Logs)
                {
                    // Levels not listed here, such as None, render no span but still receive a
                    // line break below.
                    switch (log.LogLevel)
                    {
                        case LogLevel.Error:
                        case LogLevel.Critical:
                            builder.OpenElement(52, "span");
                            builder.AddAttribute(53, "class", "text-danger");
                            builder.AddMarkupContent(54, "<i class=\"mdi mdi-alert-circle\"></i> ");
                            // The record time is converted through ProfileSettings and formatted
                            // to milliseconds in 24-hour form, for example 14:03:07.250.
                            builder.AddContent(55, log.EventDate.ToProfileTime(ProfileSettings).ToString("HH:mm:ss.fff"));
                            builder.AddContent(56, ": ");
                            builder.AddContent(57, log.LogMessage);
                            builder.CloseElement();
                            break;
                        case LogLevel.Warning:
                            builder.OpenElement(58, "span");
                            builder.AddAttribute(59, "class", "text-warning");
                            builder.AddMarkupContent(60, "<i class=\"mdi mdi-alert\"></i> ");
                            builder.AddContent(61, log.EventDate.ToProfileTime(ProfileSettings).ToString("HH:mm:ss.fff"));
                            builder.AddContent(62, ": ");
                            builder.AddContent(63, log.LogMessage);
                            builder.CloseElement();
                            break;
                        case LogLevel.Trace:
                        case LogLevel.Debug:
                        case LogLevel.Information:
                            builder.OpenElement(64, "span");
                            // Low levels get only an icon and no colour class, so they render in
                            // the surrounding text colour.
                            builder.AddMarkupContent(65, "<i class=\"mdi mdi-information\"></i> ");
                            builder.AddContent(66, log.EventDate.ToProfileTime(ProfileSettings).ToString("HH:mm:ss.fff"));
                            builder.AddContent(67, ": ");
                            builder.AddContent(68, log.LogMessage);
                            builder.CloseElement();
                            break;
                    }
                    builder.AddMarkupContent(69, "<br>");
                }

                foreach (var failure in timelineEvent.Failures)
                {
                    // One failure context can carry several messages, and each one gets its own
                    // line.
                    foreach (var message in failure.FailuresMessages)
                    {
                        switch (message.Type)
                        {
                            case MessageType.Error:
                                builder.OpenElement(70, "span");
                                builder.AddAttribute(71, "class", "text-danger");
                                builder.OpenComponent<Icon>(72);
                                builder.AddComponentParameter(73, "Concept", IconConcept.Error);
                                builder.CloseComponent();
                                builder.AddContent(74, " ");
                                builder.AddContent(75, message.FormattedMessage);
                                builder.CloseElement();
                                break;
                            case MessageType.Warning:
                                builder.OpenElement(76, "span");
                                builder.AddAttribute(77, "class", "text-warning");
                                builder.OpenComponent<Icon>(78);
                                builder.AddComponentParameter(79, "Concept", IconConcept.Warning);
                                builder.CloseComponent();
                                builder.AddContent(80, " ");
                                builder.AddContent(81, message.FormattedMessage);
                                builder.CloseElement();
                                break;
                            case MessageType.Information:
                            // Any message type other than Error or Warning falls back to info
                            // styling.
                            default:
                                builder.OpenElement(82, "span");
                                builder.OpenComponent<Icon>(83);
                                builder.AddComponentParameter(84, "Concept", IconConcept.Info);
                                builder.CloseComponent();
                                builder.AddContent(85, " ");
                                builder.AddContent(86, message.FormattedMessage);
                                builder.CloseElement();
                                break;
                        }
                        builder.AddMarkupContent(87, "<br>");
                    }
                }

                foreach (var exceptionContext in timelineEvent.Exceptions)
                {
                    builder.OpenElement(88, "span");
                    builder.AddAttribute(89, "class", "text-danger");
                    builder.OpenElement(90, "pre");
                    // ToString on the exception includes its type, message and stack trace. The
                    // pre element keeps its line breaks.
                    builder.AddContent(91, exceptionContext.Exception.ToString());
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(92, "\r\n                                    <br>");
                }

                // Without a result value the whole block is skipped, including its trailing break.
                if (timelineEvent.WorkIterationResultValue != null)
                {
                    builder.OpenElement(93, "span");
                    builder.OpenElement(94, "strong");
                    builder.OpenComponent<Icon>(95);
                    builder.AddComponentParameter(96, "Concept", IconConcept.Info);
                    builder.CloseComponent();
                    builder.AddContent(97, " Iteration Result:");
                    builder.CloseElement();
                    builder.AddMarkupContent(98, "\r\n                                    ");
                    builder.OpenElement(99, "pre");
                    builder.OpenElement(100, "code");
                    builder.AddAttribute(101, "class", "language-json");
                    // The result is serialized again on every render, not cached in the entry.
                    builder.AddContent(102, PrettyPrintJsonSerializer.Serialize(timelineEvent.WorkIterationResultValue));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.AddMarkupContent(103, "\r\n                                    <br>");
                }

                builder.AddMarkupContent(104, "<br>");
                builder.CloseElement();

                builder.AddMarkupContent(105, "\r\n\r\n                            ");
                builder.OpenElement(106, "p");
                builder.AddAttribute(107, "class", "mb-0 pb-2");
                builder.OpenElement(108, "small");
                builder.AddAttribute(109, "class", "text-muted");
                // Ages are measured from the entry's first record. A record 90 seconds old, for
                // example, reads "1m ago".
                builder.AddContent(110, WriteDateAsSpanFromNow(timelineEvent.EventDate));
                builder.AddContent(111, " ago");
                builder.CloseElement();
                builder.CloseElement();

                // Closes the info div and then the timeline-item div opened at the start of this
                // iteration.
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Formats the time elapsed since date in the first unit whose threshold it stays under,
        /// truncating toward zero. For example, 45 s gives "45s", 125 s gives "2m", 90 min gives
        /// "1h" and 30 h gives "1d". A null date gives an empty string.
        /// </summary>
        private string WriteDateAsSpanFromNow(DateTimeOffset? date)
        {
            if (date == null)
            {
                return string.Empty;
            }

            // The cast is safe because the null case has already returned.
            var stampDateProfile = ((DateTimeOffset)date).ToProfileTime(ProfileSettings);
            // Both ends go through the same ProfileSettings conversion. A date in the future gives
            // a negative span, which falls under the first threshold and prints as, say, "-5s".
            var timeSpan = DateTimeOffset.Now.ToProfileTime(ProfileSettings) - stampDateProfile;

            // Thresholds are checked smallest first, so the first match wins and larger units
            // appear only once each smaller limit has been passed.
            if (timeSpan.TotalSeconds < 60)
            {
                return $"{(int)timeSpan.TotalSeconds}s";
            }

            if (timeSpan.TotalMinutes < 60)
            {
                return $"{(int)timeSpan.TotalMinutes}m";
            }

            if (timeSpan.TotalHours < 24)
            {
                return $"{(int)timeSpan.TotalHours}h";
            }

            return $"{(int)timeSpan.TotalDays}d";
        }

        /// <summary>
        /// Every listed event maps to a fixed icon and colour pair, and the colours match
        /// GetEventTextClass. Any other value falls through to a question-mark icon in the info
        /// colour.
        /// </summary>
        private static string GetEventIconMarkup(WorkObjectEvent workObjectEvent)
        {
            return workObjectEvent switch
            {
                WorkObjectEvent.Waiting => "<i class=\"mdi mdi-clock-outline bg-info-lighten text-info timeline-icon\"></i>",
                WorkObjectEvent.Started => "<i class=\"mdi mdi-play bg-primary-lighten text-primary timeline-icon\"></i>",
                WorkObjectEvent.Completed => "<i class=\"mdi mdi-stop bg-primary-lighten text-primary timeline-icon\"></i>",
                WorkObjectEvent.Paused => "<i class=\"mdi mdi-pause bg-warning-lighten text-warning timeline-icon\"></i>",
                WorkObjectEvent.CircuitBreakerTripped => "<i class=\"mdi mdi-stop-circle bg-warning-lighten text-warning timeline-icon\"></i>",
                WorkObjectEvent.Logging => "<i class=\"mdi mdi-text bg-info-lighten text-info timeline-icon\"></i>",
                WorkObjectEvent.Queued => "<i class=\"mdi mdi-human-queue bg-secondary-lighten text-secondary timeline-icon\"></i>",
                WorkObjectEvent.Created => "<i class=\"mdi mdi-plus bg-secondary-lighten text-secondary timeline-icon\"></i>",
                WorkObjectEvent.Cancelled => "<i class=\"mdi mdi-close bg-danger-lighten text-danger timeline-icon\"></i>",
                WorkObjectEvent.Failed => "<i class=\"mdi mdi-close-circle bg-danger-lighten text-danger timeline-icon\"></i>",
                WorkObjectEvent.Exception => "<i class=\"mdi mdi-alert bg-danger-lighten text-danger timeline-icon\"></i>",
                _ => "<i class=\"mdi mdi-progress-question bg-info-lighten text-info timeline-icon\"></i>"
            };
        }

        /// <summary>
        /// Colours match the icon colours in GetEventIconMarkup; events not listed, including
        /// Waiting and Logging, use text-info.
        /// </summary>
        private static string GetEventTextClass(WorkObjectEvent workObjectEvent)
        {
            return workObjectEvent switch
            {
                WorkObjectEvent.Started or WorkObjectEvent.Completed => "text-primary",
                WorkObjectEvent.Paused or WorkObjectEvent.CircuitBreakerTripped => "text-warning",
                WorkObjectEvent.Queued or WorkObjectEvent.Created => "text-secondary",
                WorkObjectEvent.Cancelled or WorkObjectEvent.Failed or WorkObjectEvent.Exception => "text-danger",
                _ => "text-info"
            };
        }

        #endregion

        #region Inner Classes

        /// <summary>
        /// One timeline entry: the object, event and date of the first record in a run, plus lists
        /// that OnParametersSet extends with the contexts of later records in the same run.
        /// </summary>
        private class TimelineEvent
        {

            /// <summary>
            /// Seeds each list from the first record's contexts when present, so a run of a single
            /// record still shows its log, failure or exception.
            /// </summary>
            public TimelineEvent(WorkObject @object, WorkObjectEvent @event, DateTimeOffset eventDate,
                WorkEventExceptionContext? exceptionContext, WorkEventFailureContext? failureContext,
                WorkEventLoggingContext? loggingContext, object? workIterationResultValue)
            {
                Object = @object;
                Event = @event;
                EventDate = eventDate;
                // Set only here, so an entry keeps just the iteration result of the record that
                // created it.
                WorkIterationResultValue = workIterationResultValue;

                if (exceptionContext != null)
                {
                    Exceptions.Add(exceptionContext);
                }

                if (failureContext != null)
                {
                    Failures.Add(failureContext);
                }

                if (loggingContext != null)
                {
                    // The logging context is paired with the record date so each log line can show
                    // its own time.
                    Logs.Add(new WorkEventLoggingContextWithEventDate(
                        loggingContext.LogLevel,
                        loggingContext.LogMessage,
                        eventDate
                    ));
                }
            }

            public WorkObject Object { get; }
            public WorkObjectEvent Event { get; }
            public DateTimeOffset EventDate { get; }
            /// <summary>
            /// The lists are get-only but mutable. The merge branch in OnParametersSet adds to them
            /// after construction.
            /// </summary>
            public List<WorkEventExceptionContext> Exceptions { get; } = new List<WorkEventExceptionContext>();
            public List<WorkEventFailureContext> Failures { get; } = new List<WorkEventFailureContext>();
            public List<WorkEventLoggingContextWithEventDate> Logs { get; } = new List<WorkEventLoggingContextWithEventDate>();
            public object? WorkIterationResultValue { get; }
        }

        /// <summary>
        /// Holds a log level and message together with the date of the record they came from.
        /// Rendering reads all three for each log line.
        /// </summary>
        public class WorkEventLoggingContextWithEventDate
        {
            public WorkEventLoggingContextWithEventDate(Microsoft.Extensions.Logging.LogLevel logLevel, string logMessage, DateTimeOffset eventDate)
            {
                LogLevel = logLevel;
                LogMessage = logMessage;
                EventDate = eventDate;
            }

            public Microsoft.Extensions.Logging.LogLevel LogLevel { get; }
            public string LogMessage { get; }
            public DateTimeOffset EventDate { get; }
        }

        #endregion

    }
}
