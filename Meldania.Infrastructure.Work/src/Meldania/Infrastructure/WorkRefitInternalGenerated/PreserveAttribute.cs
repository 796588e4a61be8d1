/*
 * Declares an attribute usable on classes, structs, enums, constructors, methods, properties,
 * fields, events, interfaces and delegates, with two public flags, hidden from editor browsing and
 * excluded from code coverage.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace Meldania.Infrastructure.WorkRefitInternalGenerated
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    [ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
    }
}
