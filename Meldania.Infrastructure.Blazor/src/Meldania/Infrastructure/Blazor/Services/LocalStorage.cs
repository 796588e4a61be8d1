/*
 * Keeps ProfileSettings in browser local storage under the key "ProfileSettings". Whenever the
 * stored copy has no email, it fills one in from the signed-in user's Microsoft Graph profile and
 * saves the result.
 */
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace Meldania.Infrastructure.Blazor.Services;

public class LocalStorage : ILocalStorage
{
    private readonly ILocalStorageService _localStorageService;
    private readonly GraphServiceClient _graphClient;

    public LocalStorage(ILocalStorageService localStorageService, GraphServiceClient graphClient)
    {
        _localStorageService = localStorageService;
        _graphClient = graphClient;
    }

    public async Task<ProfileSettings> GetProfileSettingsAsync()
    {
        // When nothing is stored, this yields a new ProfileSettings whose TimeZoneId is the local
        // zone.
        var profile = await _localStorageService.GetItemAsync<ProfileSettings>("ProfileSettings") ?? new();

        if (profile.Email != null)
            return profile;
        
        //if still null, get it
        User? user = await _graphClient.Me.GetAsync();
        // Errors from Graph propagate to the caller. A user without a Mail value ends in
        // InvalidOperationException, and nothing is stored.
        profile.Email = user?.Mail;
        
        if(profile.Email == null)
            throw new InvalidOperationException("Could not determine your email address.");

        if (profile.Email != null)
        {
            await _localStorageService.SetItemAsync("ProfileSettings", profile);
        }

        return profile;
    }

    public async Task StoreProfileSettingsAsync(ProfileSettings profileSettings)
    {
        // Replaces the whole stored object, so any field left unset on the argument is lost.
        await _localStorageService.SetItemAsync("ProfileSettings", profileSettings);
    }
}
