using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace Meldania.Infrastructure.Structures;

public static class EnumExtensions
{
    /// <summary>
    /// The name given by the member's [Display(Name)], else the member's own name.
    /// </summary>
    public static string GetDisplayName(this Enum value)
        => value.GetType().GetField(value.ToString())?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? value.ToString();
}
