/*
 * Returns the runtime type's full name of the caller, a dot, then the calling member's name, which
 * the CallerMemberName attribute fills in when the argument is left out; a null caller throws
 * NullReferenceException.
 */
using System.Runtime.CompilerServices;

namespace Meldania.Marketing.Contracts.Helpers;

public static class FullyQualifiedMethodName
{
    public static string GetFullyQualifiedMethodName(
        object caller,
        [CallerMemberName] string callerMemberName = "")
    {
        return caller.GetType().FullName + "." + callerMemberName;
    }
}
