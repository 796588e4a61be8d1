using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work
{
    /// <summary>
    /// Bundles work arguments held as a JSON-shaped object with per-run configuration overrides.
    /// </summary>
    public class DynamicWorkArgs
    {
        public DynamicWorkArgs(object workArgsAsJson, WorkConfigOptions userConfiguration)
        {
            WorkArgsAsJson = workArgsAsJson;
            UserConfiguration = userConfiguration;
        }
        
        public object WorkArgsAsJson { get; }

        /// <summary>
        /// Used for defining the user's configuration for the work. Usage of this is if you want to set overrides.
        /// Say your retry policy for your work has a limit of 3 retries and at runtime you need to have a higher limit,
        /// use this to do it.
        /// </summary>
        public WorkConfigOptions UserConfiguration { get; }
    }
}
