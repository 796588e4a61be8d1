/*
 * Contract for recording a breadcrumb location with its label and tooltip, returning the updated
 * trail, and for clearing that trail.
 */
namespace Meldania.Infrastructure.Blazor.Services
{
    public interface IBreadcrumbService
    {
        Task<BreadcrumbTrail> RecordBreadcrumb(string location, string label, string toolTip);
        Task Clear();
    }
}
