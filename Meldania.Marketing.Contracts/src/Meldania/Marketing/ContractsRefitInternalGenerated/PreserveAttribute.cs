/*
 * Marker attribute with two settable flags, hidden from editor browsing and from code coverage.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Meldania.Marketing.ContractsRefitInternalGenerated
{
    /// <summary>
    /// Marker that keeps the checked-in Refit client classes from trimming.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed class PreserveAttribute : Attribute
    {
        /// <summary>
        /// Public fields, so they can be set as named arguments where the attribute is applied.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
