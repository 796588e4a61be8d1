/*
 * Converter factory that lets System.Text.Json read and write WorkEventArgsBase and the generic
 * WorkIterationResultEventArgs<T> as one flat object. That object has a "$type" discriminator
 * holding the runtime type's short name, plus event, context, object and eventDate properties.
 * CanConvert selects those types, and CreateConverter closes the inner converter over the generic
 * argument, or over object? for the non-generic base. Read dispatches on the discriminator. Nested
 * values go back through the same options, so contexts need the context converter to be registered
 * alongside this one.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Meldania.Infrastructure.Work;

internal class WorkEventArgsJsonConverter : JsonConverterFactory
{
	/// <summary>
	/// Only the base type itself and closed forms of the generic result type match. Concrete
	/// subclasses such as WorkerEventArgs fall through to default handling, which is why Read can
	/// deserialize them with the same options without looping back here.
	/// </summary>
	public override bool CanConvert(Type typeToConvert)
	{
		if (typeToConvert == typeof(WorkEventArgsBase))
		{
			return true;
		}

		return typeToConvert.IsGenericType && typeToConvert.GetGenericTypeDefinition() == typeof(WorkIterationResultEventArgs<>);
	}

	public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
	{
		// The non-generic base has no result type, so the inner converter is closed over object?.
		// That TRes is used only when the discriminator names the generic type.
		if (!typeToConvert.IsGenericType)
		{
			return new WorkIterationResultEventArgsConverterInner<object?>();
		}

		// For WorkIterationResultEventArgs<int> this takes int and builds
		// WorkIterationResultEventArgsConverterInner<int>.
		var genericType = typeToConvert.GetGenericArguments()[0];

		Type converterType = typeof(WorkIterationResultEventArgsConverterInner<>).MakeGenericType(genericType)!;
		return (JsonConverter)(Activator.CreateInstance(converterType) ?? throw new InvalidOperationException($"Failed to create an instance of {converterType}"));
	}

	private class WorkIterationResultEventArgsConverterInner<TRes> : JsonConverter<WorkEventArgsBase>
	{
		public override WorkEventArgsBase Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// The whole value is buffered into a document so the discriminator can be read before
			// a target type is chosen, whatever the order of the properties.
			using var doc = JsonDocument.ParseValue(ref reader);
			var rootElement = doc.RootElement;

			if (!rootElement.TryGetProperty("$type", out var typeProperty) || typeProperty.ValueKind != JsonValueKind.String)
			{
				throw new JsonException("Invalid JSON or unknown derived type of WorkEventArgsBase");
			}

			string typeDiscriminator = typeProperty.GetString() ?? throw new JsonException("Invalid JSON or unknown derived type of WorkEventArgsBase");

			// Type.Name of a generic type ends in a backtick and its arity, for example
			// "WorkIterationResultEventArgs`1", so a backtick marks the generic branch.
			if (!typeDiscriminator.Contains('`'))
			{
				return typeDiscriminator switch
				{
					nameof(WorkIterationEventArgs) => JsonSerializer.Deserialize<WorkIterationEventArgs>(rootElement.GetRawText(), options)!,
					nameof(WorkerEventArgs) => JsonSerializer.Deserialize<WorkerEventArgs>(rootElement.GetRawText(), options)!,
					_ => throw new JsonException("Unknown context type: " + typeDiscriminator)
				};
			}

			if (typeDiscriminator != "WorkIterationResultEventArgs`1")
			{
				throw new JsonException("Unknown generic derived type of WorkEventArgsBase: " + typeDiscriminator);
			}

			// Object and eventDate come from the sender, as the JSON constructor takes them.
			var @object = JsonSerializer.Deserialize<WorkObject>(rootElement.GetProperty("object").GetRawText(), options);
			var eventz = JsonSerializer.Deserialize<WorkObjectEvent>(rootElement.GetProperty("event").GetRawText(), options);
			// Unlike object and event, context must not be null. If any of these properties is
			// missing, GetProperty throws KeyNotFoundException rather than JsonException.
			var context = JsonSerializer.Deserialize<WorkEventContext>(rootElement.GetProperty("context").GetRawText(), options) ?? throw new JsonException("Context is required");

			// When iterationResult is absent, the value stays at the default of TRes, for example
			// 0 for int or null for a reference type.
			TRes value = default;
			if (rootElement.TryGetProperty("iterationResult", out var resultProperty))
			{
				value = JsonSerializer.Deserialize<TRes>(resultProperty.GetRawText(), options);
			}

			var eventDate = JsonSerializer.Deserialize<DateTimeOffset>(rootElement.GetProperty("eventDate").GetRawText(), options);
			return new WorkIterationResultEventArgs<TRes>(@object, eventz, context, eventDate, value);
		}

		public override void Write(Utf8JsonWriter writer, WorkEventArgsBase value, JsonSerializerOptions options)
		{
			// Property names are written literally in camel case, matching what Read looks up,
			// instead of going through the naming policy in the options.
			writer.WriteStartObject();

			writer.WritePropertyName("$type");
			// The short runtime type name becomes the discriminator that Read switches on. A type
			// whose name Read does not list cannot be read back.
			var type = value.GetType().Name;
			JsonSerializer.Serialize(writer, type, options);

			writer.WritePropertyName("event");
			JsonSerializer.Serialize(writer, value.Event, options);

			writer.WritePropertyName("context");
			JsonSerializer.Serialize(writer, value.Context, options);

			writer.WritePropertyName("object");
			JsonSerializer.Serialize(writer, value.Object, options);

			writer.WritePropertyName("eventDate");
			JsonSerializer.Serialize(writer, value.EventDate, options);

			// The result property is written only in this case. In every other case Read falls
			// back to the default of TRes.
			if (value is WorkIterationEventArgs iterationResult)
			{
				writer.WritePropertyName("iterationResult");
				JsonSerializer.Serialize(writer, iterationResult.IterationResultValue, options);
			}

			writer.WriteEndObject();
		}
	}
}
