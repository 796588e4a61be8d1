using System.ComponentModel.DataAnnotations;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work.Configuration;

/// <summary>
/// Bound from configuration; the Required attributes make binding fail with the given message when
/// a value is absent.
/// </summary>
public class WorkSystemOptions
{
    /// <summary>
    /// Indicates whether the system should enable the SQL Server repository implementation for the work system.
    /// </summary>
    [Required(
        AllowEmptyStrings = false,
        ErrorMessage = $"'{nameof(EnableWorkSystemDatabase)}' in section '{nameof(WorkSystemOptions)}' is required."
    )]
    public bool EnableWorkSystemDatabase { get; init; }
    
    /// <summary>
    /// The name of the connection string to use for the work service data repository.. 
    /// </summary>
    [Required(
        AllowEmptyStrings = false,
        ErrorMessage = $"'{nameof(WorkSystemConnectionStringName)}' in section '{nameof(WorkSystemOptions)}' is required."
    )]
    public string WorkSystemConnectionStringName { get; init; } = string.Empty;
    
    /// <summary>
    /// The address for the backing work service API.
    /// </summary>
    [Required(
        AllowEmptyStrings = false,
        ErrorMessage = $"'{nameof(WorkSystemBaseAddress)}' in section '{nameof(WorkSystemOptions)}' is required."
    )]
    public string WorkSystemBaseAddress { get; init; } = string.Empty;
}
