/*
 * A Manager subclass that adds no members and passes every constructor argument to Manager, so it
 * behaves exactly as Manager does; ManagerFactory picks it when the configuration enables pooling.
 */
using System.Collections.Concurrent;
using System.Reactive.Subjects;
using System.Security.Claims;
using Microsoft.Extensions.DependencyInjection;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Work.Configuration;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Hosting;

namespace Meldania.Infrastructure.Work
{
	public class PoolingManager : Manager
	{
		public PoolingManager(IServiceScopeFactory serviceScopeFactory, WorkSystemSettings systemSettings, WorkTypeMetadata workTypeMetadata, IRequestContextAccessor requestContextAccessor,
			CancellationToken systemShutdownCancellation
		) : base(serviceScopeFactory, systemSettings, workTypeMetadata, requestContextAccessor, systemShutdownCancellation)
		{}
    }
}
