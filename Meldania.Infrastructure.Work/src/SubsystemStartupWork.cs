/*
 * Work that starts one subsystem. It resolves the subsystem type from the service provider and
 * starts it against the current work system instance. It logs each failure message as an error and
 * returns the start result unchanged. The attributes give its catalog name and a fire-and-forget
 * start policy.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

[WorkMetadata(name: "Subsystem Startup", category: "Work System", description: "Starts a specific registered subsystem.")]
[WorkConfigStartValues(WorkDebugBehavior.None, false, false, false, false, ExecutionStartPolicy.FireAndForget, ConfigBehavior.Merge, "")]
public class SubsystemStartupWork : Work<SubsystemStartupWork.Args>
{
    private readonly IServiceProvider serviceProvider;
    private readonly IWorkSystemService workSystemService;

    public SubsystemStartupWork(IServiceProvider serviceProvider, IWorkSystemService workSystemService)
    {
        this.serviceProvider = serviceProvider;
        this.workSystemService = workSystemService;
    }

    public override async Task<IVoidResult> Execute(Args args, CancellationToken cancellationToken)
    {
        // GetRequiredService throws when the type is not registered; a registered service that is
        // not a Subsystem is rejected here.
        if(serviceProvider.GetRequiredService(args.SubsystemType) is not Subsystem subsystem)
        {
            throw new InvalidOperationException($"Type {args.SubsystemType.FullName} is not a subsystem type.");
        }

        return await subsystem.Start(workSystemService.SystemInstance).WithNoValueInspectFailure((result, _) =>
        {
            foreach (var message in result.Messages)
            {
                Logger.LogError("Failed to start subsystem of type '{subsystemType}':  '{message}'", args.SubsystemType.FullName, message);
            }
        });
    }

    /// <summary>
    /// Carries the subsystem type, which must be registered in the service provider and derive from
    /// Subsystem.
    /// </summary>
    public class Args
    {
        public Args(Type subsystemType)
        {
            SubsystemType = subsystemType;
        }

        public Type SubsystemType { get; }
    }
}
