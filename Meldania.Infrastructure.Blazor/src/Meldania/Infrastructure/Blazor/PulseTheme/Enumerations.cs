/*
 * Enumerations that pick visual options for theme components: badge appearance, shape and color
 * type, button and alert color types, the concept an icon shows, and a code block's language.
 * Underlying values follow declaration order from zero, so inserting a member shifts the numbers
 * of the members after it.
 */
namespace Meldania.Infrastructure.Blazor.PulseTheme
{
    public enum BootstrapBadgeAppearance
    {
        Default,
        Lighten,
        Outline
    }

    public enum BootstrapBadgeStyle
    {
        Pill,
        Normal
    }

    public enum BootstrapBadgeType
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info,
        Light,
        Dark
    }

    /// <summary>
    /// Same color set as the badge and alert types, plus Link.
    /// </summary>
    public enum ButtonType
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info,
        Light,
        Dark,
        Link
    }

    /// <summary>
    /// Concepts for Icon; RefreshButton uses Refresh.
    /// </summary>
    public enum IconConcept
    {
        Admin,
        Approval,
        CallCenter,
        Cancel,
        Claim,
        Deny,
        Error,
        False,
        Filter,
        Hospital,
        Info,
        Logs,
        Marketing,
        Marketo,
        NextPage,
        Persisted,
        Pet,
        Policy,
        Policyholder,
        PreviousPage,
        Pulse,
        Reconfigure,
        ResetConfiguration,
        Refresh,
        Reports,
        Services,
        Settings,
        True,
        ViewDetails,
        Warning
    }

    public enum AlertType
    {
        Primary,
        Secondary,
        Success,
        Danger,
        Warning,
        Info,
        Light,
        Dark
    }

    public enum CodeBlockLanguage
    {
        CSharp,
        Json,
        PlainText
    }
}
