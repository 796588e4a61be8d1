/*
 * Logging contract tagged with the caller's type, an optional id and the calling member's name,
 * which is filled in at the call site.
 */
using System.Runtime.CompilerServices;

namespace Meldania.Infrastructure.Blazor.Services
{
    public interface IDebugService
    {
        public void Log<TCaller>(string message, string id = "", [CallerMemberName] string memberName = "");
    }
}
