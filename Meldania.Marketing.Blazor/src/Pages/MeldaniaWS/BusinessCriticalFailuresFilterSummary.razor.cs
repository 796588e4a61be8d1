/*
 * Renders a read-only, inline summary of the failure-list filters, with each value shown in a
 * badge after a text label. Effective date and days of history always appear. Each other filter
 * appears only when it is set: text-like filters are tested against null and flags with HasValue.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Meldania.Infrastructure.Blazor.PulseTheme;

namespace Meldania.Marketing.Blazor.Pages.MeldaniaWS;

public class BusinessCriticalFailuresFilterSummary : ComponentBase
{
    /// <summary>
    /// Must be assigned before the first render, because every branch of BuildRenderTree reads a
    /// member of it and a null value throws a NullReferenceException.
    /// </summary>
    [Parameter]
    public BusinessCriticalFailuresFilterModal.FilterOptions Filters { get; set; }

    /// <summary>
    /// Sequence numbers are fixed and unique across the whole method, including inside the
    /// conditional blocks. This lets Blazor's diff match each optional span correctly when a filter
    /// appears or disappears between renders, so a new filter needs fresh numbers rather than
    /// reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");

        builder.AddContent(1, "Effective: ");
        builder.OpenComponent<BootstrapBadge>(2);
        // The badge content is a lambda, so Filters.EffectiveDate is read when the badge renders
        // its child content, not when the attribute is added.
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(badge => badge.AddContent(4, Filters.EffectiveDate)));
        builder.CloseComponent();

        builder.AddContent(5, " | Days of History: ");
        builder.OpenComponent<BootstrapBadge>(6);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(badge => badge.AddContent(8, Filters.NumberOfDays)));
        builder.CloseComponent();

        // Only null hides a filter here: an empty string is non-null and still yields the label
        // with an empty badge.
        if (Filters.MembershipStatus != null)
        {
            // Each optional filter is wrapped in its own span so that the label and its badge are
            // added or removed together.
            builder.OpenElement(9, "span");
            builder.AddContent(10, " | Membership Status: ");
            builder.OpenComponent<BootstrapBadge>(11);
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(badge => badge.AddContent(13, Filters.MembershipStatus)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.Controller != null)
        {
            builder.OpenElement(14, "span");
            builder.AddContent(15, " | Controller: ");
            builder.OpenComponent<BootstrapBadge>(16);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)(badge => badge.AddContent(18, Filters.Controller)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.Action != null)
        {
            builder.OpenElement(19, "span");
            builder.AddContent(20, " | Action: ");
            builder.OpenComponent<BootstrapBadge>(21);
            builder.AddAttribute(22, "ChildContent", (RenderFragment)(badge => badge.AddContent(23, Filters.Action)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.EmailAddress != null)
        {
            builder.OpenElement(24, "span");
            builder.AddContent(25, " | Email Address: ");
            builder.OpenComponent<BootstrapBadge>(26);
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(badge => badge.AddContent(28, Filters.EmailAddress)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.PetName != null)
        {
            builder.OpenElement(29, "span");
            builder.AddContent(30, " | Pet Name: ");
            builder.OpenComponent<BootstrapBadge>(31);
            builder.AddAttribute(32, "ChildContent", (RenderFragment)(badge => badge.AddContent(33, Filters.PetName)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // The flag is shown whether it is true or false, and only an unset value hides it. Boxing
        // a nullable that has a value yields the plain bool, so the badge reads True or False.
        if (Filters.IsMember.HasValue)
        {
            builder.OpenElement(34, "span");
            builder.AddContent(35, " | Member: ");
            builder.OpenComponent<BootstrapBadge>(36);
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(badge => badge.AddContent(38, (object)Filters.IsMember)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.IsMemberPet.HasValue)
        {
            builder.OpenElement(39, "span");
            builder.AddContent(40, " | Member Pet: ");
            builder.OpenComponent<BootstrapBadge>(41);
            builder.AddAttribute(42, "ChildContent", (RenderFragment)(badge => badge.AddContent(43, (object)Filters.IsMemberPet)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        if (Filters.WasMemberAtTimeOfError.HasValue)
        {
            builder.OpenElement(44, "span");
            builder.AddContent(45, " | Was Member At Time of Error: ");
            builder.OpenComponent<BootstrapBadge>(46);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(badge => badge.AddContent(48, (object)Filters.WasMemberAtTimeOfError)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Closes the outer span opened at the start; the Open and Close calls must stay balanced.
        builder.CloseElement();
    }
}
