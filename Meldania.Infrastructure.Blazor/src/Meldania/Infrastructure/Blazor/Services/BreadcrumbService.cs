/*
 * Keeps a breadcrumb trail in browser session storage under the key "BreadcrumbTrail", reading it,
 * changing it and writing it back on each RecordBreadcrumb call, and removing it on Clear. A new
 * trail starts with a Home node at the empty URL. Recording a URL already in the trail, compared
 * without regard to case, cuts the trail back to that node instead of appending, so returning to
 * an earlier page drops the pages after it.
 */
using Blazored.SessionStorage;
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Blazor.Services
{
    public class BreadcrumbService : IBreadcrumbService
    {
        private readonly ISessionStorageService _sessionStorageService;

        public BreadcrumbService(
            ISessionStorageService sessionStorageService)
        {
            _sessionStorageService = sessionStorageService;
        }

        public async Task<BreadcrumbTrail> RecordBreadcrumb(
            string location, 
            string label,
            string toolTip)
        {
            // A missing key yields null, which starts a fresh trail that holds only the Home node.
            var breadcrumbTrail = await _sessionStorageService.GetItemAsync<BreadcrumbTrail>("BreadcrumbTrail")
                                  ?? new BreadcrumbTrail();
            breadcrumbTrail.Add(label, location, toolTip);
            await _sessionStorageService.SetItemAsync("BreadcrumbTrail", breadcrumbTrail);
            return breadcrumbTrail;
        }

        public async Task Clear()
        {
            await _sessionStorageService.RemoveItemAsync("BreadcrumbTrail");
        }
    }

    public class BreadcrumbTrail
    {
        public record BreadcrumbNode(string Text, string Url, string ToolTip);
        public List<BreadcrumbNode> Nodes { get; } = [];

        /// <summary>
        /// Used when the trail is read back from storage, so the stored list is taken as is and the
        /// parameterless constructor does not add a second Home node.
        /// </summary>
        [JsonConstructor]
        public BreadcrumbTrail(
            List<BreadcrumbNode> nodes)
        {
            Nodes = nodes;
        }

        public BreadcrumbTrail()
        {
            Nodes.Add(new BreadcrumbNode("Home", "", "Home"));
        }

        public void Add(string text, string url, string toolTip)
        {
            var newNode = new BreadcrumbNode(text, url, toolTip);

            var index = Nodes.FindIndex(n => string.Compare(n.Url, url, StringComparison.OrdinalIgnoreCase) == 0);
            if (index != -1)
            {
                // Example: with Home (""), A ("/a") and B ("/b"), adding "/A" finds index 1 and
                // removes 3 - 1 - 1 = 1 node, leaving Home and A; the matched node keeps its old
                // text and tooltip.
                Nodes.RemoveRange(index + 1, Nodes.Count - index - 1);
                return;
            }

            Nodes.Add(newNode);
        }
    }
}
