using System.Text.Json.Serialization;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Denotes a work action event against the work system.
/// </summary>
/// <param name="Action">The type of action that took or is being taken.</param>
/// <param name="Identifier">The identifier is composed of a 'work id' and a 'work instance id'.  The 'work id' is a permanent identifier of the work in general.  The 'work instance id' represents a specific instance of the work and could change each time the work is retried.</param>
/// <param name="Validity">The validity of the event.  See <see cref="WorkActionValidity"/> for more information.</param>
/// <param name="ValidityContext">The context of the validity.  This is used by the reason why a work request may be invalid.</param>
public class WorkActionResult
{
    /// <summary>
    /// Private so callers use the factories, which keep Validity and ValidityContext consistent;
    /// JSON deserialization still uses this constructor.
    /// </summary>
    [JsonConstructor]
    private WorkActionResult(Identifier identifier, WorkAction action, WorkActionValidity validity, string validityContext)
    {
        this.Identifier = identifier;
        this.Action = action;
        this.Validity = validity;
        this.ValidityContext = validityContext;
    }

    public Identifier Identifier { get; }
        
    public WorkAction Action { get; }
        
    public WorkActionValidity Validity { get; }
        
    public string ValidityContext { get; }
        
    public static WorkActionResult Valid(Identifier identifier, WorkAction action) => new(identifier, action, WorkActionValidity.Valid, null);

    public static WorkActionResult Invalid(Identifier identifier, WorkAction action) => new(identifier, action, WorkActionValidity.Invalid, null);

    /// <summary>
    /// With only a work id there is no instance yet, so the instance id is Guid.Empty.
    /// </summary>
    public static WorkActionResult Invalid(Guid workId, WorkAction action, string uniqueCode, params object[] args) => 
        new (new Identifier(workId, Guid.Empty), action, WorkActionValidity.Invalid, Messages.GetMessage(uniqueCode, args).FormattedMessage);
    
    public static WorkActionResult Invalid(Identifier identifier, WorkAction action, string uniqueCode, params object[] args) => 
        new (identifier, action, WorkActionValidity.Invalid, Messages.GetMessage(uniqueCode, args).FormattedMessage);
}
