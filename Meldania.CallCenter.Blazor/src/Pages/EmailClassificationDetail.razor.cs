/*
 * Shows one mail message with its labels as a checkable tree, and lets the user toggle labels on
 * that message. Each time parameters are set, it reads profile settings from local storage and
 * then loads the label list from session storage and the message from the email processing API.
 * The flat label list becomes a tree of up to four levels, with a label checked when the message
 * already carries it. Toggling a label flips its local state and then sends the change to the API.
 * The next button stays disabled until some label at any depth is checked.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Meldania.CallCenter.Blazor.Services;
using Meldania.CallCenter.Blazor.Shared;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Blazor.PulseTheme;
using Label = Meldania.CallCenter.Contracts.EmailProcessing.Label;

namespace Meldania.CallCenter.Blazor.Pages;

public partial class EmailClassificationDetail : BasePulsePage
{
    [Inject]
    IEmailProcessingApi EmailProcessingApi { get; set; }
    
    [Inject]
    Infrastructure.Blazor.Services.ILocalStorage LocalStorage { get; set; }

    [Inject]
    IJSRuntime JsRuntime { get; set; }

    [Inject]
    ICallCenterSessionStorage CallCenterSessionStorage { get; set; }
    
    [Parameter]
    public int MailMessageId { get; set; }

    /// <summary>
    /// Stays null until the first load finishes.
    /// </summary>
    private MailMessage? mailMessage;
    private bool isBusy;
    /// <summary>
    /// Starts empty, so GetNextButtonDisabled returns true before any data is loaded.
    /// </summary>
    private IReadOnlyList<LabelHierarchy> labels = Array.Empty<LabelHierarchy>();
    private Infrastructure.Blazor.Services.ProfileSettings profile = new();

    /// <summary>
    /// Id, name, description and children are fixed when built; only IsChecked can change, through
    /// Toggle.
    /// </summary>
    public class LabelHierarchy
    {
        public LabelHierarchy(int id, string name, string description, bool isChecked, IReadOnlyList<LabelHierarchy> children)
        {
            Id = id;
            Name = name;
            Description = description;
            Children = children;
            IsChecked = isChecked;
        }
    
        public int Id { get; }

        public string Name { get; }
        
        public string Description { get; }
        
        public IReadOnlyList<LabelHierarchy> Children { get; }
        
        public bool IsChecked { get; private set; }

        public void Toggle()
        {
            IsChecked = !IsChecked;
        }
    }

    /// <summary>
    /// Runs whenever parameters are set, so a new MailMessageId reloads everything, with no added
    /// delay.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        profile = await LocalStorage.GetProfileSettingsAsync();
        await LoadData(false);
        
        await base.OnParametersSetAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Runs the script function after every render, not only the first.
        await JsRuntime.InvokeVoidAsync("onAfterEveryRender");
    }

    private async Task Refresh()
    {
        await LoadData(true);
    }

    /// <summary>
    /// Sets isBusy and re-renders before the awaits so the busy state shows while loading; with
    /// addDelay the busy state lasts one more second after the data arrives.
    /// </summary>
    private async Task LoadData(bool addDelay)
    {
        isBusy = true;
        StateHasChanged();
        
        var flatLabels = await CallCenterSessionStorage.GetLabels(CancellationToken.None);

        // GetContentOrThrow throws when the response has no usable content.
        mailMessage = (await EmailProcessingApi.GetMailMessage(MailMessageId, CancellationToken.None)).GetContentOrThrow();
        
        labels = ConvertFlatLabelsToHierarchies(flatLabels, mailMessage.Labels);
        
        if (addDelay)
        {
            await Task.Delay(1000);
        }
        
        isBusy = false;
        StateHasChanged();
    }

    /// <summary>
    /// Roots are labels with no ParentId, and each deeper level takes labels whose ParentId matches
    /// the level above. For example, label 5 with parent 2, where label 2 has no parent, becomes
    /// root 2 with child 5. Labels below the fourth level are left out.
    /// </summary>
    private static List<LabelHierarchy> ConvertFlatLabelsToHierarchies(IReadOnlyList<Label> flatLabels, IReadOnlyList<MailMessageLabel> selectedLabels)
    {
        List<LabelHierarchy> result = new();
        
        foreach (Label rootLabel in flatLabels.Where(l => !l.ParentId.HasValue))
        {
            List<LabelHierarchy> childrenLabels = new();
            
            foreach (Label child in flatLabels.Where(l => l.ParentId == rootLabel.Id))
            {
                List<LabelHierarchy> grandChildLabel = new();
            
                foreach (Label grandChild in flatLabels.Where(l => l.ParentId == child.Id))
                {   
                    List<LabelHierarchy> greatGrandChildren = new();
            
                    foreach (Label greatGrandChild in flatLabels.Where(l => l.ParentId == grandChild.Id))
                    {
                        // A label is checked when the message's selected labels contain one with
                        // the same Id.
                        MailMessageLabel? cLabel = selectedLabels.FirstOrDefault(s => s.Label.Id == greatGrandChild.Id);
                        
                        greatGrandChildren.Add(new LabelHierarchy(greatGrandChild.Id, greatGrandChild.Name, greatGrandChild.Description, cLabel != null, Array.Empty<LabelHierarchy>()));
                    }

                    MailMessageLabel? gcLabel = selectedLabels.FirstOrDefault(s => s.Label.Id == grandChild.Id);
                    
                    grandChildLabel.Add(new LabelHierarchy(grandChild.Id, grandChild.Name, grandChild.Description, gcLabel != null, greatGrandChildren));
                }

                MailMessageLabel? cLabel1 = selectedLabels.FirstOrDefault(s => s.Label.Id == child.Id);
                childrenLabels.Add(new LabelHierarchy(child.Id, child.Name, child.Description, cLabel1 != null, grandChildLabel));
            }

            MailMessageLabel? rLabel = selectedLabels.FirstOrDefault(s => s.Label.Id == rootLabel.Id);

            result.Add(new LabelHierarchy(rootLabel.Id, rootLabel.Name, rootLabel.Description, rLabel != null, childrenLabels));
        }

        return result;
    }
    
    /// <summary>
    /// Flips the local state first, so the tree shows the change before the API call completes; the
    /// request sends only the message and label ids.
    /// </summary>
    private async Task ToggleLabel(LabelHierarchy label)
    {
        label.Toggle();

        await EmailProcessingApi.ToggleMailMessageLabel(new ToggleMailMessageLabelRequest(MailMessageId, label.Id), CancellationToken.None);
    }

    /// <summary>
    /// Walks the tree one level at a time and returns false at the first checked label; returns
    /// true when nothing is checked at any level, including when labels is empty.
    /// </summary>
    private bool GetNextButtonDisabled()
    {
        if (labels.Any(l => l.IsChecked))
        {
            return false;
        }

        var children = labels.SelectMany(l => l.Children).ToArray();

        while (children.Length > 0)
        {
            if (children.Any(c => c.IsChecked))
            {
                return false;
            }

            children = children.SelectMany(c => c.Children).ToArray();
        }

        return true;
    }
}
