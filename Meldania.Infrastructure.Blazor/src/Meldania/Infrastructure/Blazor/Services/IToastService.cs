/*
 * Contract for showing error, info, success or warning notices, each with a heading and a text.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public interface IToastService
    {
        Task ShowError(string heading, string text);
        Task ShowInfo(string heading, string text);
        Task ShowSuccess(string heading, string text);
        Task ShowWarning(string heading, string text);
    }
}
