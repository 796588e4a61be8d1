using System.Text.RegularExpressions;

namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Provides extended functionality for retrieving package-specific names of <see cref="Type"/> objects.
/// </summary>
public static partial class TypeExtensions
{
    /// <summary>
    /// The dots are unescaped, so each matches any character; the pattern still removes a standard
    /// four-part version.
    /// </summary>
    [GeneratedRegex(", Version=\\d+.\\d+.\\d+.\\d+")]
    private static partial Regex VersionPatternRegex();
    /// <summary>
    /// Stops at the next comma, so only the culture segment is removed and later segments stay
    /// intact.
    /// </summary>
    [GeneratedRegex(", Culture=[^,]+")]
    private static partial Regex CulturePatternRegex();
    /// <summary>
    /// Also removes "PublicKeyToken=null" for unsigned assemblies. Stops at a comma or at the
    /// bracket closing a generic type argument.
    /// </summary>
    [GeneratedRegex(", PublicKeyToken=[^,\\]]+")]
    private static partial Regex PublicKeyPatternRegex();

    /// <summary>
    /// Gets the assembly-qualified name of a given <see cref="Type"/> object, without including version information.
    /// </summary>
    /// <param name="type">The type to operate on.</param>
    /// <returns>The assembly-qualified name of a given <see cref="Type"/> object, without including version information.</returns>
    public static string GetAssemblyQualifiedNameWithoutVersionInformation(this Type type)
    {
        // Remove the version information from the assembly-qualified name.
        string typeName = VersionPatternRegex().Replace(type.AssemblyQualifiedName!, String.Empty);

        // Remove the culture information from the assembly-qualified name.
        typeName = CulturePatternRegex().Replace(typeName, String.Empty);

        // Remove public key from the assembly-qualified name.
        typeName = PublicKeyPatternRegex().Replace(typeName, String.Empty);

        // For a generic type the nested type arguments carry their own version, culture and key
        // segments, and these are removed too because Replace acts on every match.
        return typeName;
    }

    /// <summary>
    /// Checks to see if the given type is assignable to the target generic type definition.  This tends to work
    /// better when working with different interface implementations since you can specify the generic definition.
    /// </summary>
    /// <param name="typeToCheck">The type to check.</param>
    /// <param name="genericType">The type of the generic parameter.</param>
    /// <returns>A value indicating whether the type is assignable to the generic type defintion type.</returns>
    public static bool IsAssignableToGenericType(this Type typeToCheck, Type genericType)
    {
        // The checks run from cheapest to most expensive; the base type recursion ends at object,
        // whose BaseType is null.
        return typeToCheck == genericType
            || typeToCheck.MapsToGenericTypeDefinition(genericType)
            || typeToCheck.HasInterfaceThatMapsToGenericTypeDefinition(genericType)
            || (typeToCheck.BaseType != null && typeToCheck.BaseType.IsAssignableToGenericType(genericType));
    }

    /// <summary>
    /// Returns a value indicating whether the given <see cref="Type"/> object implements an interface that 
    /// maps to the given generic type definition.
    /// </summary>
    /// <param name="typeToCheck">The type to test.</param>
    /// <param name="genericType">A generic type. </param>
    /// <returns>True if the type implements an interface that maps to the generic type. Otherwise false.</returns>
    public static bool HasInterfaceThatMapsToGenericTypeDefinition(this Type typeToCheck, Type genericType)
    {
        // GetInterfaces already includes interfaces inherited from base types, so the base-type
        // recursion in the caller does not have to find them again.
        return typeToCheck.GetInterfaces()
            .Where(it => it.IsGenericType)
            .Any(it => it.GetGenericTypeDefinition() == genericType);
    }

    /// <summary>
    /// Returns a value indicating whether the given <see cref="Type"/> object maps to the target generic type.
    /// </summary>
    /// <param name="givenType">The type to test.</param>
    /// <param name="genericType">A generic type. </param>
    /// <returns>True if the type maps to the generic type definition. Otherwise false.</returns>
    public static bool MapsToGenericTypeDefinition(this Type givenType, Type genericType)
        => givenType.IsGenericType && givenType.GetGenericTypeDefinition() == genericType;
}
