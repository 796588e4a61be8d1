/*
 * Holds process-wide registries of startup work types and subsystem types, plus a system user name
 * and email, all filled through static methods. As a hosted service, it queues each registered
 * startup work type on start and does nothing on stop.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Hosting;

namespace Meldania.Infrastructure.Work;

public sealed class StartupWorkHost : IHostedService
{
    /// <summary>
    /// Static, so every instance in the process shares these sets.
    /// </summary>
    private static readonly HashSet<Type> startupWork = new HashSet<Type>();
    private static readonly HashSet<Type> subsystems = new HashSet<Type>();
    private readonly IWorkSystemInternalService _workService;
    
    public StartupWorkHost(IWorkSystemInternalService workService)
    {
        _workService = workService;
    }

    internal static IEnumerable<Type> RegisteredSubsystemTypes => subsystems;

    internal static string SystemUser { get; private set; }

    internal static string SystemEmail { get; private set; }

    /// <summary>
    /// Returns false when the type is already registered, so each type is queued only once.
    /// </summary>
    internal static bool AddWork<T>()
        where T : WorkBase
        => startupWork.Add(typeof(T));

    internal static bool AddSubsystem<T>()
        where T : Subsystem
        => subsystems.Add(typeof(T));

    internal static void SetSystemUser(string userName, string email)
    {
        SystemUser = userName;
        SystemEmail = email;
    }

    /// <summary>
    /// Types are queued in HashSet enumeration order, which need not match registration order. Only
    /// types registered before this call are queued.
    /// </summary>
    public Task StartAsync(CancellationToken cancellationToken)
    {
        // -- enqueue provided startup work
        foreach (var type in startupWork)
            _workService.QueueWork(type);

        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
        => Task.CompletedTask;
}
