/*
 * Three kinds of work object; zero, the default, is Work.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkObject
{
    Work = 0,
    Worker = 1,
    Iteration = 2,
}
