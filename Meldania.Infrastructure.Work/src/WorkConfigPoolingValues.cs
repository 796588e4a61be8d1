using System.Diagnostics.CodeAnalysis;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// A set of work config options for work pooling.
/// </summary>
/// <param name="PoolingEnabled">
/// Gets a value indicating whether pooling is enabled.
/// </param>
/// <param name="MaximumConcurrentWorkers">
/// Gets the maximum number of concurrent workers.
/// </param>
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Pascal case for record properties.")]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:Element parameters should be documented", Justification = "Record properties.")]
public record WorkConfigPoolingValues(bool PoolingEnabled, int MaximumConcurrentWorkers);
