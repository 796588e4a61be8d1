/*
 * Creates and caches managers, at most one per work id and manager type, choosing PoolingManager
 * when the configuration enables pooling and Manager otherwise. The creation callback runs before
 * a new manager is stored, and a callback that throws causes the new manager to be disposed.
 */
using System.Collections.Concurrent;
using System.Security.Claims;
using Microsoft.Extensions.DependencyInjection;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work.Configuration;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Hosting;

namespace Meldania.Infrastructure.Work;

public class ManagerFactory : IManagerFactory, ISingletonService
{
	private IServiceScopeFactory serviceScopeFactory;
	private WorkSystemSettings workSystemSettings;
	private IRequestContextAccessor requestContextAccessor;

	/// <summary>
	/// The outer key is the work id and the inner key is the manager type, so one work id can hold
	/// both a Manager and a PoolingManager.
	/// </summary>
	private readonly ConcurrentDictionary<Guid, ConcurrentDictionary<Type, Manager>> managersByWork;
	private readonly object managerLock;

	public ManagerFactory(
		IServiceScopeFactory serviceScopeFactory,
		WorkSystemSettings workSystemSettings,
		IRequestContextAccessor requestContextAccessor)
	{
		this.serviceScopeFactory = serviceScopeFactory;
		this.workSystemSettings = workSystemSettings;
		this.requestContextAccessor = requestContextAccessor;
		managersByWork = new ConcurrentDictionary<Guid, ConcurrentDictionary<Type, Manager>>();
		managerLock = new object();
	}

	public Manager CreateManager(WorkTypeMetadata workTypeMetadata, WorkConfigValues configuration, Action<Manager> onManagerCreated, CancellationToken cancellationToken)
	{
		var managers = managersByWork.GetOrAdd(workTypeMetadata.WorkId, _ => new ConcurrentDictionary<Type, Manager>());

		var managerType = configuration.PoolingConfiguration.PoolingEnabled ? typeof(PoolingManager) : typeof(Manager);

		return managers.GetOrAdd(managerType, _ =>
		{
			// GetOrAdd may run its factory more than once under contention; the lock plus this
			// recheck stops a second manager, with its own cleanup loop, from being built.
			lock (managerLock)
			{
				if (managers.TryGetValue(managerType, out var manager))
					return manager;
				Manager newManager = managerType == typeof(Manager) ? new Manager(serviceScopeFactory, workSystemSettings, workTypeMetadata, requestContextAccessor, cancellationToken)
					: new PoolingManager(serviceScopeFactory, workSystemSettings, workTypeMetadata, requestContextAccessor, cancellationToken);
				try
				{
					onManagerCreated(newManager);
					managers[managerType] = newManager;
					return newManager;
				}
				catch
				{
					newManager.Dispose();
					throw;
				}
			}
		});
	}
}
