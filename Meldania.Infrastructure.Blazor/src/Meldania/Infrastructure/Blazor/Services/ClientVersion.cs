/*
 * Holds a version string that is set once at construction and only read afterwards.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public class ClientVersion
    {
        public ClientVersion(string version)
        {
            Version = version;
        }
        public string Version { get; }
    }
}
