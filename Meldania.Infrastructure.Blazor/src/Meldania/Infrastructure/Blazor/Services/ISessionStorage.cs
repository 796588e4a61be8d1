/*
 * Contract for reading a profile picture asynchronously as a Base64 string.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public interface ISessionStorage
    {
        Task<string> GetProfilePictureBase64();
    }
}
