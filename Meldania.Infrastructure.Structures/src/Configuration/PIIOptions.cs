using System.ComponentModel.DataAnnotations;

using Microsoft.Extensions.DependencyInjection;

using Meldania.Infrastructure.Hosting.Configuration;
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures.Configuration;

/// <summary>
/// Provides options for managing the PIIP in the application.
/// </summary>
public class PIIOptions
{
    /// <summary>
    /// Gets or sets the role to mark a viewer with the PIIP.
    /// </summary>
    [Required(AllowEmptyStrings = false, ErrorMessage = "'PIIViewerRole' in section 'PIIViewerRole' is required.")]
    public string PIIViewerRole { get; set; } = String.Empty;
}

/// <summary>
/// Registers the services and options of this package.
/// </summary>
public class RegistrationEntryPoint : IRegistrationEntryPoint
{
    /// <summary>
    /// Registers the <see cref="PIIOptions"/> configuration.
    /// </summary>
    /// <param name="scanner">The scanner providing the service collection.</param>
    public void Register(IRegistrationScanner scanner)
    {
        // Each Finalize closes one nested builder level, so the two calls pair with
        // ConfigureSystem and OptionConfiguration.
        scanner.Services
               .ConfigureSystem(scanner)
               .OptionConfiguration()
               .BindOptions<PIIOptions>()
               .Finalize()
               .Finalize();
    }
}
