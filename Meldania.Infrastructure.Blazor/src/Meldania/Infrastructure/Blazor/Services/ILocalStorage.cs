/*
 * Contract for reading and storing ProfileSettings asynchronously.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public interface ILocalStorage
    {
        Task<ProfileSettings> GetProfileSettingsAsync();
        Task StoreProfileSettingsAsync(ProfileSettings profileSettings);
    }
}
