/*
 * Shows the user's profile picture, read once from session storage as a Base64 string when the
 * component initializes. Location selects the top bar or the left sidebar placement.
 */
using Microsoft.AspNetCore.Components;
using Meldania.Infrastructure.Blazor.Services;

namespace Meldania.Pulse.Blazor.Shared;

public partial class UserPhoto
{
    [Inject]
    private ISessionStorage SessionStorage { get; set; } = null!;
    
    [Parameter]
    public UserPhotoLocation Location { get; set; }
    
    private string? userPhotoBase64;
    
    public enum UserPhotoLocation
    {
        TopBar,
        LeftSideBar
    }
    
    protected override async Task OnInitializedAsync()
    {
        userPhotoBase64 = await SessionStorage.GetProfilePictureBase64();
    }
}
