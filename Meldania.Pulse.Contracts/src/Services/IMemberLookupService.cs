/*
 * Scoped batch lookup that takes many email addresses and returns an IValueResult wrapping a
 * dictionary keyed by string.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Pulse.Contracts.Models;

namespace Meldania.Pulse.Contracts.Services;

public interface IMemberLookupService : IScopedService
{
    Task<IValueResult<Dictionary<string, LookupManyByEmailAddressResult>>> LookupManyByEmailAddress(IEnumerable<string> emailAddresses, CancellationToken cancellationToken);
}
