/*
 * JSON converter for the abstract WorkEventContext. Reading dispatches on a "$type" string to one
 * of five concrete context types, and writing serializes by runtime type.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

internal class WorkEventContextJsonConverter : JsonConverter<WorkEventContext>
{
	public override WorkEventContext Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
	{
		using var doc = JsonDocument.ParseValue(ref reader);
		var rootElement = doc.RootElement;

		// Any object without a string "$type" falls through to the exception below. The known
		// names are the class names, taken through nameof.
		if (rootElement.TryGetProperty("$type", out var typeProperty) && typeProperty.ValueKind == JsonValueKind.String)
		{
			var typeDiscriminator = typeProperty.GetString();

			// The concrete targets are deserialized with the same options. This converter is
			// declared for WorkEventContext only, so those types use default handling instead of
			// coming back here.
			return typeDiscriminator switch
			{
				nameof(WorkEventExceptionContext) => JsonSerializer.Deserialize<WorkEventExceptionContext>(rootElement.GetRawText(), options)!,
				nameof(WorkEventLoggingContext) => JsonSerializer.Deserialize<WorkEventLoggingContext>(rootElement.GetRawText(), options)!,
				nameof(WorkEventFailureContext) => JsonSerializer.Deserialize<WorkEventFailureContext>(rootElement.GetRawText(), options)!,
				nameof(WorkEventStatusContext) => JsonSerializer.Deserialize<WorkEventStatusContext>(rootElement.GetRawText(), options)!,
				nameof(WorkEventCircuitBreakContext) => JsonSerializer.Deserialize<WorkEventCircuitBreakContext>(rootElement.GetRawText(), options)!,

				_ => throw new JsonException("Unknown context type: " + typeDiscriminator)
			};
		}

		throw new JsonException("Invalid JSON for WorkEventContext");
	}

	public override void Write(Utf8JsonWriter writer, WorkEventContext value, JsonSerializerOptions options)
	{
		// Passing the runtime type instead of WorkEventContext writes the derived type's own
		// properties and avoids reentering this converter.
		JsonSerializer.Serialize(writer, value, value.GetType(), options);
	}
}
