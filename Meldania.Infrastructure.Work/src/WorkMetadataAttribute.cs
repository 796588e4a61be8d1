namespace Meldania.Infrastructure.Work;

/// <summary>
/// Adds metadata to classes of work implementing <see cref="IWork{TArgs,TRes}" />.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class WorkMetadataAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="WorkMetadataAttribute"/> class.
    /// </summary>
    /// <param name="name">An optional human-friendly name for the work class.</param>
    /// <param name="category">An optional category, if any, for the work class.</param>
    /// <param name="description">An broad description of the work class and what it is supposed to accomplish.</param>
    /// <param name="requiresApproval">Indicates that the work must be approved.</param>
    /// <param name="requiresJustification">Indicates that justification is required.</param>
    /// <param name="isPublic">Indicates that the work is meant to be shown and queued by users.</param>
    /// <param name="isIdempotent">Indicates that running the work again with the same argument is harmless.</param>
    public WorkMetadataAttribute(string name, string category, string description, bool requiresApproval = false, bool requiresJustification = false, bool isPublic = true, bool isIdempotent = false)
    {
        // Name, category and description are stored as given; this class neither checks nor
        // changes them.
        Name = name;
        Category = category;
        Description = description;
        // Both flags default to false, so work classes need approval or justification only when
        // they opt in.
        RequiresApproval = requiresApproval;
        RequiresJustification = requiresJustification;
        IsPublic = isPublic;
        IsIdempotent = isIdempotent;
    }

    /// <summary>
    /// Gets the optional human-friendly name for the work class.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the optional category, if any, for the work class.
    /// </summary>
    public string Category { get; }

    /// <summary>
    /// Gets the broad description of the work class and what it is supposed to accomplish.
    /// </summary>
    public string Description { get; }

    /// <summary>
    /// Gets a value indicating whether the work must be approved.
    /// </summary>
    public bool RequiresApproval { get; }

    /// <summary>
    /// Gets a value indicating whether justification is required.
    /// </summary>
    public bool RequiresJustification { get; }

    /// <summary>
    /// Gets a value indicating whether the work is meant to be shown and queued by users.
    /// </summary>
    public bool IsPublic { get; }

    /// <summary>
    /// Gets a value indicating whether running the work again with the same argument is harmless.
    /// </summary>
    public bool IsIdempotent { get; }
}
