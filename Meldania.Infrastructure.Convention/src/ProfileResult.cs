/*
 * Result type that adds no members beyond ResultBase.
 */
namespace Meldania.Infrastructure.Convention;

public class ProfileResult : ResultBase
{
}
