namespace Meldania.Infrastructure.Structures;

/// <summary>
/// Describes the context of a user.
/// </summary>
/// <remarks>
/// Initializes a user object.
/// </remarks>
/// <param name="name">The full name of the user.</param>
/// <param name="email">The email address of the user.</param>
public class UserContext(string name, string email) : IEquatable<UserContext>
{
    /// <summary>
    /// Gets a user context that represents an unknown user.
    /// </summary>
    public static UserContext Unknown { get; } = new UserContext("Unknown User", "");

    /// <summary>
    /// Gets the full name of the user.
    /// </summary>
    public string Name { get; } = name;

    /// <summary>
    /// Gets the email address of the user.
    /// </summary>
    public string Email { get; } = email;

    /// <inheritdoc />
    public override string ToString() 
        => Name;

    /// <inheritdoc />
    public override int GetHashCode() 
        => Name?.GetHashCode() ?? 0;

    /// <inheritdoc />
    public override bool Equals(object? obj) 
        => obj is UserContext other && Name == other.Name;

    /// <inheritdoc />
    public bool Equals(UserContext? other)
        => other != null && Name == other.Name;

    /// <inheritdoc />
    public static bool operator ==(UserContext? left, UserContext? right) 
        => left is not null ? left.Equals(right) : right is null;

    /// <inheritdoc />
    public static bool operator !=(UserContext? left, UserContext? right) 
        => !(left == right);
}
