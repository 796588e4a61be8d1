/*
 * Builds JSON options for worker details: web defaults (camel-case names, case-insensitive
 * reading), enums written as strings, and the two converters for polymorphic event contexts and
 * event args.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

public class WorkerDetailsSerializerSettings
{
	public WorkerDetailsSerializerSettings()
	{
		Settings = new JsonSerializerOptions(JsonSerializerDefaults.Web);
		Settings.Converters.Add(new JsonStringEnumConverter());
		Settings.Converters.Add(new WorkEventContextJsonConverter());
		Settings.Converters.Add(new WorkEventArgsJsonConverter());
	}

	public JsonSerializerOptions Settings { get; }
}
