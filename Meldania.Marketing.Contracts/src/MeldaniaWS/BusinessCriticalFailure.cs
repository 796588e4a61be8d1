/*
 * Describes one recorded failure as a positional record whose parameters carry ResourceProperty
 * flags and length limits for resource mapping.
 */
using Meldania.Infrastructure.Structures.ResourceMapGeneration;

namespace Meldania.Marketing.Contracts.MeldaniaWS;

/// <summary>
/// Only EnterpriseApplication is flagged RequireNonNullValue. Every later parameter defaults to
/// null, so a minimal instance needs just Id, CreatedOn and EnterpriseApplication. A limit of
/// int.MaxValue is the largest length an int can state.
/// </summary>
public record BusinessCriticalFailure(
    [ResourceProperty(Flags.None)]
    int Id,
    [ResourceProperty(Flags.None)]
    DateTimeOffset CreatedOn,
    [ResourceProperty(Flags.RequireNonNullValue | Flags.StringLength, 100)]
    string EnterpriseApplication,
    [ResourceProperty(Flags.StringLength, 100)]
    string? Controller = null,
    [ResourceProperty(Flags.StringLength, 100)]
    string? Action = null,
    [ResourceProperty(Flags.StringLength, 255)]
    string? RequestUri = null,
    [ResourceProperty(Flags.StringLength, int.MaxValue)]
    string? InParameters = null,
    [ResourceProperty(Flags.StringLength, int.MaxValue)]
    string? OutMessages = null,
    [ResourceProperty(Flags.StringLength, int.MaxValue)]
    string? OutStackTrace = null,
    [ResourceProperty(Flags.StringLength, int.MaxValue)]
    string? OutUnhandledExceptionMessage = null,
    [ResourceProperty(Flags.StringLength, int.MaxValue)]
    string? InRequestHeaders = null,
    [ResourceProperty(Flags.StringLength, 255)]
    string? InRequestContextPrincipalIdentityName = null);
