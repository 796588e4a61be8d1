using System.Diagnostics.CodeAnalysis;

namespace Meldania.Infrastructure.Work;

#pragma warning disable SA1649 // SA1649FileNameMustMatchTypeName

/// <summary>
/// A set of work config options for work pooling. These are all optional, so if no work config
/// pooling attribute is used (or not all properties are specified), then defaults will take their
/// place.
/// </summary>
/// <param name="PoolingEnabled">
/// Gets a value indicating whether pooling is enabled.
/// </param>
/// <param name="MaximumConcurrentWorkers">
/// Gets the maximum number of concurrent workers.
/// </param>
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1313:Parameter names should begin with lower-case letter", Justification = "Pascal case for record properties.")]
[SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1611:Element parameters should be documented", Justification = "Record properties.")]
public record WorkConfigPoolingOptions(bool? PoolingEnabled = default, int? MaximumConcurrentWorkers = default);
#pragma warning restore SA1649 // SA1649FileNameMustMatchTypeName
