/*
 * Produces the work name to use from the given default name.
 */
namespace Meldania.Infrastructure.Work;

public interface IWorkNameGenerator
{
    string GenerateWorkName(string defaultName);
}
