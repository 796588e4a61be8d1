/*
 * Supplies the signed-in user's profile picture as a Base64 string and caches it in browser
 * session storage under "profilePictureBase64", so Microsoft Graph is asked only once per session
 * when a photo is found. A cache hit returns at once. A miss downloads the photo content from
 * Graph, converts it to Base64, stores it and returns it. If Graph fails or returns no content,
 * the built-in default image text is returned instead and is not cached, so later calls try Graph
 * again.
 */
using System.Threading.Tasks;
using Blazored.SessionStorage;
using Microsoft.Graph;

namespace Meldania.Infrastructure.Blazor.Services;

public class SessionStorage : ISessionStorage
{
    /// <summary>
    /// Holds the ISessionStorageService passed in. Every cache read and write in this class goes
    /// through it, so cached values last only for the browser session.
    /// </summary>
    private readonly ISessionStorageService _localStorageService;
    /// <summary>
    /// Graph client used only to fetch the current user's photo content.
    /// </summary>
    private readonly GraphServiceClient _graphClient;

    public SessionStorage(ISessionStorageService localStorageService, GraphServiceClient graphClient)
    {
        _localStorageService = localStorageService;
        _graphClient = graphClient;
    }

    /// <summary>
    /// Returns bare Base64 text in every case, so callers add any data URI prefix themselves.
    /// </summary>
    public async Task<string> GetProfilePictureBase64()
    {
        // A null result means nothing is cached. Any non-null string, even an empty one, counts as
        // cached and is returned as is.
        var profilePictureBase64 = await _localStorageService.GetItemAsync<string>("profilePictureBase64");
        if (profilePictureBase64 != null)
            return profilePictureBase64;
        
        // The try covers both the Graph call and the copy. Any exception is written to the console
        // and swallowed, leaving profilePictureBase64 null so the default image is used.
        try
        {
            // Retrieve the profile picture from Microsoft Graph
            await using var photoStream = await _graphClient.Me.Photo.Content.GetAsync();
            // Both streams are declared with await using, so they are disposed when the try block
            // ends, after the bytes have been copied out.
            await using var memoryStream = new MemoryStream();
                
            // A null stream from Graph means there is no content, and the value stays null.
            if (photoStream != null) 
            {
                // The whole photo is buffered in memory first, because Convert.ToBase64String
                // needs a complete byte array.
                await photoStream.CopyToAsync(memoryStream);
                var photoBytes = memoryStream.ToArray();

                // Convert the byte array to Base64
                profilePictureBase64 = Convert.ToBase64String(photoBytes);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error getting profile picture: {ex}");
        }

        // Only a fetched photo is cached. The default is never written, so a user without a photo
        // triggers a Graph call on every invocation in the session.
        if (profilePictureBase64 != null)
            await _localStorageService.SetItemAsync("profilePictureBase64", profilePictureBase64);
        return profilePictureBase64 ?? DefaultProfileImageBase64;
    }

    /// <summary>
    /// Fixed fallback image text returned when no photo could be obtained. It is expression-bodied,
    /// so every access returns the same literal.
    /// </summary>
    private string DefaultProfileImageBase64 => "/9j/4AAQSkZJRgABAQEAYABgAAD/2wBDAAcFBQYFBAcGBQYIBwcIChELCgkJChUPEAwRGBUaGRgVGBcbHichGx0lHRcYIi4iJSgpKywrGiAvMy8qMicqKyr/2wBDAQcICAoJChQLCxQqHBgcKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKioqKir/wAARCACAAHYDASIAAhEBAxEB/8QAHAAAAQQDAQAAAAAAAAAAAAAABwAEBQYCAwgB/8QANhAAAgEDAwIEBQMDAwUBAAAAAQIDAAQRBRIhBjEHE0FRFCJhcYEjMkIWkaEVJLEzQ1JiwdH/xAAaAQACAwEBAAAAAAAAAAAAAAACBAEDBQYA/8QAJxEAAgMAAgEEAQQDAAAAAAAAAQIAAxESIQQFEyIxURRBQnFSYZH/2gAMAwEAAhEDEQA/AOba9pAZPFPrLSb2/cJaW0khPstQSB9w1Vm+oxr0f4q/aP4S69qWxgipu9DVz0TweMOtG1mEJa3jWSZ5xuA3dgB78Uu3lVbgMv8A0zga3UC1tp91dn/bW8so9diVK23SOqzxo7Q+UrDK7u5+mKIOvdQt0n1JcWFpDbP5Q8vMf7ePXHvUDJ1dLsYl03Ft4aMYZW+houVjDVEHK1+zJfpHwr0/VFLapNclicIseFUn2yauK+Den6fYNcvp8dzImdkLysSfuF70NW6+1B7M2ztgs27zY+HB+9S+keKE2nYKyXbOqkEyzFwc+2a97dp+4PuKPqWc+EEkcKX0rQQxt8zwIMbFPbG6ozqDoGexKgWkFlApwZBMZCR9T2Bpr/W93eONQtp5t24Fld8hft7VsTrgapNJb6rcyKJTtJYAryMZ4qshx9y1fzKrqdrapcolh5mI4wJPMIPzjvjHp2qLeBCdx71ar7SraObZA+IyAwdzgkH/AJFRk9nax/LEpc55bGBXhZkuCAyEMaL+a9+GVhlakjYwdzFmvGgUD5F/FELNnvbkU1nSp9tfcQ4wPSlRc5HtiXrQfC+13I9xGXI96KehdF2VmE2QKMD2qYt+lyYxmVl+qGp6104WsIUuTgfuY9qwdsuOvsZtvSsZVmxrFawWFszuVjjQZZmOABQW678Umj1g/wBOzCSKSLyriVRlXwTgj2IyasvXPizYWF1NpNta/FJGMPKGyM1z/qd+bu+nlt0MccrlhGvbJrX8XxQo0iZb2uezNN/eSX1887F2eQ+vJNWLpzw71nXdsjL8JAf5Sdz9hU30H0auU1HVo8lsGKNvT60XbZPLRREoH2FNvb/EQQp+zKNpvg1pkXN9NNO3sDtFSUvhR00MD4SUAdysp5q/2UbbMuMtW+eJmXgY/FU83/MkwHdQ+F81pbu2g3EjRcsYHP8AwaGtxDc2Mxiuo2ilX+LDFdUSwEvhyMevFUrrDpaz1m3KyRhZgD5coHINMK/+UgkgdQV6Xr1tOVGol0baFV+4GKsEELX22PTo0JxuDED5gKoV/p1xpWoPbXMZDoeM+o96daXqk+nTCWGcq2cFA3ceuKqs8fkNWX1eTx6aWe8tZY5D54UOOCFXGKYtHzU5YyRazAZkkLSEZcOe1aZtPdWPGM+tZ2lWwzSXiy6JCSJjFKn72TZpVcHEHjOtY0WNdq0OvEHq26iuH0HRpx8WyBpii5ZB6KPqast51QbTRJru6t2hdF+QZB3E0E+m+q9K0fqLW9U14ynUZCVtyRnZn1+9GKipwiYqlXHLYMNTmnmv5viGYSbyCDxg+v5p90jpL6rrwQNlIvm7Zyajb92mvp5CxfzHLbj3OTnNFrwafS9F6cvdbv13XKzNGgxkFdoxj65Jp+wlawBKl+Tyxafod5NCggllwjDsn+Ktgt5bHYbmJo1YcNjI/NCvqLxe1mz1B4tIAhj/AHDeue9LRPG7VVvAuvwQ3lo2A6qu1lHqRS/svmyw2LuQtz3KxbSH7+1b4blHXLSYH3qv6hq+iarpNtfabJJmbGyFD8w+9RKdS6TZQztq5u4jCCTGF7/moC6ck7+8s95dRSTFIi0jDuFXJqK1QyiMn4aQDb+4oRihReeKvUN3qMi6GyWNuxPlKqAsR9T6mstE8Tuo01UQ6hdtchztxKOM+2Ku9pgO4HMEzT4haessUd0Fbz0HzkDgiqJFEJGCjALHOT6UZb+Wy1TSb0SlIZHiPyMf5Y9KDUcDzS+TGhaRmwBVtbdEQCvcldOgurbVoBDLsGQck4DUTHtdyK7BTkcgVSfhtTubOygm00xvE65lBA+UUSRAq20e05JAzxWL579hpseGnxkDJZqx5XFKpGaNd3zHFKkhZHchS600j4jpqZo2wYf1MD1Arm3qzJmEkkSoxXOccmuo+rbpLbp+cNJHF5wEYeU4Vc9zXLnWs6vqH6E5mtQxVSRjcR3OPQV0tILLs5QME+AlaUGVSwz8vrRF8PYjJoRhu45jaCZ5VKMCAOASRnOPrQ0EjKxUKWRu4ro3oHpnZ4d2F1A+/dGtzl9vBPLKMehG4VPk9CM+MAT3I/VvCvTNcgjlgkMTsuVkQ5GMcVSbjwl1azvBG13DJblsNIoIJH2o86LoL2S3Nmr7oYJf0Gz/AAIBwfsSRUmmiRNJvkwR6D60othUdQ3ChoPOnulZLGztwUxHAMKWHJHvS6u6aOq2swtGCFk2k470Q7gIitDlVG08YxUOrIh/UKhW459a8p75SGGjJz3H4ddQRXS+QkMiq3Db8AVcunfCZbSVbvVJ1mnzv7/Kn4oxQaXBMm6NF+2Kzl0ZEgeQvsKqT9sc/wDyrTbvUDgAYJOo9LjtJgttbiYqPnYEAJkcd/U+1BeXfDeSSZKsGO30I5ro240uW5hcTBkkcRltpwQzgtgN6cALn70DeqNOSLrbUbGEjar4UjsDtB7+vOaOlh3LLqyoBEcaBJqGqyNbpJLcSHAXM+3H49aJ3TUF0kU2naoAbm2x8wOQynsc0IOjLK41LqOGOKUxNCRucHtziuhNO6cOnQSyyzvPPIAC74zgenFZfqIVfiI54jMZB3dlGsp3KKVO9Rt23jOfxSrGGzW2S/iHqkdwPg5FV7a0IluB33MQdormvXrh7zVJbh4wgkYlVHYCiX1DcXNvquuR3u59rHycMcRkj70I7pJRIQ0jEj3Oa7gKEXjOHqsFh2JRyPSj14L9eWB0del9Sk+HmjZjbOWAEqk52c+vJ/Fc/Ycf9w1sQyAgiQ8HPFBYnNY4hNZ2d0xElA8gAZueDkCmd/rFppke64y7E4VYxuJ/Aqi+GlzqesdE6feSaqJVERidTFzuXjk59MV5r+idQ3spkstQghuITuUnIEg9iKyWGHI+iB+zLPemee4dlsp5EYcHgcU2uNEY2QRIm3tyATypqpR2niuceVJYRIvALvyw/JqO1pPFiKIvMiXEa8kWrLz/AGOaNdye9rWwGFTRVNtYiOdgHXhsmpMqHUggMpHIPqDQF0r+prqN77UfioYS21gUYtn7A8UQNL14ppSi4kukWFQAWjPP1qCpnrKjWfuLrnWtO6R0GS6nlRZjGII7eSPeJ8cp+Rzz6VzDcXhupZ7u4dvi5Jt5Yeuc5qweIPUknU/Uk0kd28lpAxSEMfbucffNVLyCTy2ftWhVWEXYq9rN1LJ0JcxW/U6K8qwi4UpvbsD6f5rp7SE+KsomuMeYw+YBsj8VyNYWYa9iEhZFLAFu2PzXUnQOnada2CGI3Msuwczy7+MenpiqvIpRzzaCt7IOAm/W7CGN1xgZNKvOq7SGVkLROSGwMN9KVIt4VZOgR1PNIXDB51Lp+nRanPuM13fzDzGiTlUUf+VCPV4IDdv8MflyeB6GiXrmo7LTWLlIZY7mSYFpWHIjzwKHvxUdrc3JeHPmfsZua1zuzErqRewZAvbsmC2Rntn1pKAAc1vubmSdgZDkLwOOwpv3OKtEtaGrwF6kZJrvQpn/AEx+vHk/g0Quv2uLDpae5t3KymRdrA/+w4rm/pDXW6d6sstT5CRygSAHup4NdO61e2Wq6LYKGWa2uLiIhs8FSRWbenF+o9U2pk0T6teT2aTySBnIAwvGDWqK9uJYG82aQAegJFPb6xNnfAQx7lY8ADNOX0i4lj+cBQ49qr6yH/UpUGq3P+taja3dwHB2vHx3XGMf4qJ686sXRenXt4yPib1Csaj+KngmveqS2g9WPPLGu022QhOC/PpQe6k1a61nWZbm7bA/akeeFX0FM1VAnZXZYVGSLbk43fn3rBlz/L/NeNxWJYDuRT3WRIcvsTakjxnKnt9e9FDwt6wubXVrXSFiSYXEnLuxyox2FDC0h+LuBEjqrHtuPerx4aaPdDrq1lMaqtvJ+ozEADihZdHUBjg7nRGp6et5HGSHU9yA5FKpNHhlXKur44O05pUor8RmStgSfucw9VXmqRrNHe6hvkdArqpBBH4qmTSTTqFknYhe1ZPIXzuLEnkknOawAGead4/mXjBNBgYn/qE0hBzy/wDanRQYrAouexr2Q9MxSzZ87N7Y74qRsLq/8+3tPjrqOISDCeYcD8VJ6FbbNPMhGd7EA07+FhdszIN4OVIFJvaukGdNX6LZZStit2f2hZsuudTjsYbaaCK5miTBkdjlvrxUEfGPW9N1OW21HTYLkM2I0RmUj/8AajtH1O2W6X4oCNyNpkHIAqYSLpO41sahNdK89vH8ispCs3vVIZIs3p9lZxwZG6lpd11ZfnVNZDRSSABIUY7Yl9qGPUWjrZa1cQxElUPrRW1DqOINus/1Dn17VTbywg1G7nuJgyySkswz2+1WLeqy+v0a6waB/wBlDa3x9aSwqe4qTv4VtL6eBckI3GftTMnJ7Yp0HRonO2Bq3KH7EwSFQwIJGPXNXTpPriPp+RRfaRbXyA8uRtkx96pwrIUX9xdvlOk+mvEzo26gcx3H+mufmaGZMf2IpVzbkjtSpc0KTuyAAJ7trzac052Y7iltApjlJ2YhM4wKxaM54FO9pMBIWmzK59B+aEHuGD3CR0fYaQekYbzUZQp3MCrNxnPanL6/ocMmyLSGmAONxI5qiadrgsNL+DnshcESF1fzCuPwKxm6kvnb/apFap7RKMn7k81mfpWZyZ3lXrPiU+MikkkAdCX20m0/XLrybfQ72MyHaPKQFQfcmrLN4aNb2TTMjsUGfL8zBIHPpVb6P1fUbmXTUju9qvIEkGOf70XLvULayI2SM79sA5qDSVMWf10kg1jB/vuB6bVtBtNqXGjXKY4Dqysp/Oe/3p7pr9O6o2y3ie3mxkCXipXrC6tTbXN9daf5irCWYKAuWz8vNDIapYGNpIUmt51yQjHdk/Q0JpY/U0qfVqX75YfwZEa4MdQXyHB2zEZFRzpgZp0zNcTSSyLhnYscmm8gb0/5rVUcQNnAeQ/uWs/5JmsLzWWPasUVt3I79q3bGHBHailEwCk9qVe7TnsT9jSqcEGf/9k=";
}
