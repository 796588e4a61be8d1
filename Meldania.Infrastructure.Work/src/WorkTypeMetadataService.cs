using System.Collections.Concurrent;
using System.Reflection;
using Meldania.Infrastructure.Convention;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work.Configuration;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Provides metadata about the work system.
/// </summary>
public class WorkTypeMetadataService : IWorkTypeMetadataService, ISingletonService
{
	private IServiceCollection serviceDescriptors;

	private IHostEnvironment hostEnvironment;

	private readonly object lockObject;

	private readonly bool isProduction;

	private readonly WorkSystemSettings workSystemSettings;

	private bool isInitialized;

	private Dictionary<string, List<WorkTypeMetadata>> metadataToArgumentTypeIndex;

	private Dictionary<string, List<WorkTypeMetadata>> metadataToWorkAndMaybeArgumentTypeIndex;

	private Dictionary<Guid, WorkTypeMetadata> metadataToIdIndex;

	private Dictionary<string, WorkTypeMetadata> metadataToNameIndex;

	private readonly ConcurrentDictionary<Type, List<WorkTypeMetadata>> closedGenericMetadataByArgumentType = new();

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="serviceDescriptors">List of the service descriptors.</param>
	/// <param name="hostEnvironment">The current host environment.</param>
	public WorkTypeMetadataService(IServiceCollection serviceDescriptors, IHostEnvironment hostEnvironment, WorkSystemSettings workSystemSettings)
	{
		this.serviceDescriptors = serviceDescriptors;
		this.hostEnvironment = hostEnvironment;
		lockObject = new object();
		isProduction = this.hostEnvironment.IsProduction();
		this.workSystemSettings = workSystemSettings;
	}

	/// <summary>
	/// Returns a list of all work type infos registered.
	/// </summary>
	/// <returns></returns>
	/// <exception cref="System.InvalidOperationException"></exception>
	public Task<IValueResult<IReadOnlyList<WorkTypeInfo>>> GetWorkTypeInfos()
	{
		return InternalGetWorkTypeInfos((WorkTypeMetadata _) => true);
	}

	/// <summary>
	/// Returns a list of all work type infos registered and assignable to the specified type.
	/// </summary>
	/// <returns></returns>
	/// <exception cref="System.InvalidOperationException"></exception>
	public Task<IValueResult<IReadOnlyList<WorkTypeInfo>>> GetWorkTypeInfosAssignableTo<T>() where T : IWorkBase
	{
		return InternalGetWorkTypeInfos((WorkTypeMetadata t) => t.WorkType.IsAssignableTo(typeof(T)));
	}

	/// <summary>
	/// Returns the work type metadata for a type that accepts a particular argument.
	/// </summary>
	/// <param name="workOrArgumentType">The type to find a match for.  This can be either the argument type or work type.</param>
	/// <returns></returns>
	/// <exception cref="System.InvalidOperationException">
	/// </exception>
	public IValueResult<WorkTypeMetadata> GetWorkTypeMetadata(Type workOrArgumentType)
	{
		InitializeIndexes();
		string text = workOrArgumentType?.FullName;
		if (text == null)
		{
			throw new InvalidOperationException("Only work or argument types with full names are supportable.");
		}
		string key = text;
		// The argument-type index is tried first, so a type found there never falls through to the
		// work-type index.
		if (!metadataToArgumentTypeIndex.TryGetValue(key, out var value) && !metadataToWorkAndMaybeArgumentTypeIndex.TryGetValue(key, out value))
		{
			value = closedGenericMetadataByArgumentType.GetOrAdd(workOrArgumentType, CreateMetadataForClosedGenericWork);
		}
		if (value.Count == 0)
		{
			return Result.FailValue<WorkTypeMetadata>(ErrorCodesWork.Validation.InvalidWorkOrArgumentTypeSupplied, workOrArgumentType.FullName);
		}
		// More than one work type accepting the same argument is a configuration error and throws,
		// whereas no match is an ordinary failed result.
		if (value.Count > 1)
		{
			string message = "Multiple types accept this argument type.  This is not supported.  Type that accept " + workOrArgumentType.FullName + " as an argument:  " + string.Join(", ", value.Select((WorkTypeMetadata t) => t.WorkType.FullName));
			throw new InvalidOperationException(message);
		}
		return value.Single().ToValueResult();
	}

	/// <summary>
	/// Returns the work type metadata for the specified work and argument type.
	/// </summary>
	/// <param name="workType">The work type to find a match for.</param>
	/// <param name="argumentType">The argument type to find a match for.</param>
	/// <returns></returns>
	/// <exception cref="System.InvalidOperationException"></exception>
	public IValueResult<WorkTypeMetadata> GetWorkTypeMetadata(Type workType, Type argumentType)
	{
		InitializeIndexes();
		if (workType.FullName == null)
		{
			throw new InvalidOperationException("Only work types with full names are supportable.");
		}
		if (argumentType.FullName == null)
		{
			throw new InvalidOperationException("Only argument types with full names are supportable.");
		}
		// Work types without an argument are keyed only by full name, so this combined-key lookup
		// finds only argument-based work types.
		if (!metadataToWorkAndMaybeArgumentTypeIndex.TryGetValue(WorkAndArgumentKey(workType, argumentType), out var value))
		{
			value = new List<WorkTypeMetadata>();
		}
		if (value.Count == 0)
		{
			return Result.FailValue<WorkTypeMetadata>(ErrorCodesWork.Validation.InvalidWorkAndArgumentTypeSupplied, workType.FullName, argumentType.FullName);
		}
		if (value.Count > 1)
		{
			throw new InvalidOperationException("Unexpected number of types found when looking for the single type:  " + workType.FullName + ".");
		}
		WorkTypeMetadata workTypeMetadata = value.Single();
		// Guards the case where the combined string key matches but the types differ, since the
		// key is a plain concatenation of two names.
		if (workTypeMetadata.ArgType != argumentType)
		{
			throw new InvalidOperationException($"The work type '{workType.FullName}' does not accept arguments of type '{argumentType.FullName}'.");
		}
		return workTypeMetadata.ToValueResult();
	}

	/// <summary>
	/// Returns the work type metadata for the specified work id.
	/// </summary>
	/// <param name="workId">The work id to search for.</param>
	/// <returns></returns>
	public Task<IValueResult<WorkTypeMetadata>> GetWorkTypeMetadata(Guid workId)
	{
		InitializeIndexes();
		IValueResult<WorkTypeMetadata> result;
		if (metadataToIdIndex.TryGetValue(workId, out var value))
		{
			result = Result.OkValue<WorkTypeMetadata>(value);
		}
		else
		{
			result = Result.FailValue<WorkTypeMetadata>(ErrorCodesWork.Validation.InvalidWorkIdSupplied, workId);
		}
		return Task.FromResult(result);
	}

	/// <summary>
	/// Returns a complete list of work type metadata for all of the registered Work types.
	/// </summary>
	/// <returns></returns>
	public Task<IValueResult<IReadOnlyList<WorkTypeMetadata>>> GetAllWorkTypeMetadata(IEnumerable<Guid> exceptWorkIds)
	{
		InitializeIndexes();
		// A null exceptWorkIds throws when the query runs; pass an empty sequence to exclude
		// nothing.
		return (metadataToIdIndex.Values.Where((WorkTypeMetadata t) => !exceptWorkIds.Contains(t.WorkId)).Select((WorkTypeMetadata t) => t)
			.ToList()).ToTaskOfValueResult<IReadOnlyList<WorkTypeMetadata>>();
	}

	/// <summary>
	/// Returns the work type metadata that corresponds to the provided work queue name.
	/// </summary>
	/// <param name="name"></param>
	/// <returns></returns>
	public Task<IValueResult<WorkTypeMetadata>> GetWorkTypeMetadata(string name)
	{
		InitializeIndexes();
		if (metadataToNameIndex.TryGetValue(name, out var value))
		{
			return Task.FromResult<IValueResult<WorkTypeMetadata>>(Result.OkValue<WorkTypeMetadata>(value));
		}
		return Task.FromResult<IValueResult<WorkTypeMetadata>>(Result.FailValue<WorkTypeMetadata>(ErrorCodesWork.Validation.InvalidWorkNameSupplied, name));
	}

	/// <summary>
	/// Returns the work type metadata that is assignable to the specified type.
	/// </summary>
	/// <returns></returns>
	public Task<IValueResult<IReadOnlyList<WorkTypeMetadata>>> GetWorkTypeMetadataIfAssignableTo<T>() where T : IWorkBase
	{
		InitializeIndexes();
		// Only the work-type index is searched; argument-based entries are found there through the
		// combined keys added during initialization.
		return (metadataToWorkAndMaybeArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t).Where((WorkTypeMetadata t) => t.WorkType.IsAssignableTo(typeof(T))).ToList()).ToTaskOfValueResult<IReadOnlyList<WorkTypeMetadata>>();
	}

	/// <summary>
	/// Updates the default configuration for the Work Type represented by the specified Guid
	/// </summary>
	/// <param name="workId">The work type id to update.</param>
	/// <param name="options">The options to apply to this work type.</param>
	/// <returns></returns>
	public Task<IValueResult<WorkTypeInfo>> UpdateDefaultConfiguration(Guid workId, WorkConfigOptions options)
	{
		// The configuration change is applied to the shared, cached metadata instance, so it is
		// seen by every later caller until reset.
		return GetWorkTypeMetadata(workId).WithValueTransform((WorkTypeMetadata workTypeMetadata) => workTypeMetadata.UpdateConfigurationValues(options)).WithValueTransform((WorkTypeMetadata workTypeMetadata) => workTypeMetadata.ToWorkTypeInfo());
	}

	/// <summary>
	/// Reset work type's default configuration back to what the work type's code specifies.
	/// </summary>
	/// <param name="workId">The work id to reset the configuration for.</param>
	/// <returns></returns>
	public Task<IValueResult<WorkTypeInfo>> ResetConfiguration(Guid workId)
	{
		return GetWorkTypeMetadata(workId).WithValueTransform((WorkTypeMetadata workTypeMetadata) =>
		{
			workTypeMetadata.ResetConfigurationValues();
			return workTypeMetadata.ToWorkTypeInfo();
		});
	}

	/// <summary>
	/// Returns the argument JSON schema for the specified work id.
	/// </summary>
	/// <param name="workId">The work id to return the schema for.</param>
	/// <returns></returns>
	public Task<IValueResult<string>> GetWorkArgumentJsonSchema(Guid workId)
	{
		InitializeIndexes();
		return Task.FromResult<IValueResult<string>>(metadataToIdIndex.TryGetValue(workId, out var value) ? value.GenerateJsonSchemaForArgument() : Result.FailValue<string>(ErrorCodesWork.Validation.InvalidWorkIdSupplied, workId));
	}

	/// <summary>
	/// Returns the categories work types are organized under.
	/// </summary>
	/// <remarks>
	/// Categories work under the following conventions: the work type category should be a ':' delimited hierarchy, and
	/// Pascal case.  For example, this work belongs to the 'DbUp' category within the 'Infrastructure' category:  'Infrastructure:DbUp'
	/// in this case the class for this work is DbUpWork which is the continuation of the category.
	/// </remarks>
	/// <param name="categoryLevel">
	/// Categories can be turned into a nested hierarchy, in which case the level should be specified. For example,
	/// 'Infrastructure:DbUp' can be provided to just return work in the DbUp category, along with any subcategories.
	/// </param>
	/// <returns></returns>
	public Task<IValueResult<IReadOnlyList<WorkCategory>>> GetWorkCategories(string categoryLevel)
	{
		InitializeIndexes();
		List<WorkCategory> list = new List<WorkCategory>();
		Dictionary<string, WorkCategory> dictionary = new Dictionary<string, WorkCategory>();
		// The prefix match is culture-sensitive and case-insensitive, and it is not bound to a ':'
		// boundary, so 'Infra' also matches 'Infrastructure:DbUp'.
		foreach (WorkTypeMetadata item in from t in metadataToIdIndex.Values
			where string.IsNullOrWhiteSpace(categoryLevel) || t.Category.StartsWith(categoryLevel, StringComparison.CurrentCultureIgnoreCase)
			select t)
		{
			// Each segment is created once per full path, for example 'A' and then 'A:B', so work
			// types sharing a prefix share the same category nodes. Top-level nodes go into the
			// result list and deeper nodes into their parent.
			string[] array = item.Category.Split(':');
			WorkCategory workCategory = null;
			string text = string.Empty;
			string[] array2 = array;
			foreach (string text2 in array2)
			{
				text = (string.IsNullOrEmpty(text) ? text2 : (text + ":" + text2));
				if (!dictionary.TryGetValue(text, out var value))
				{
					value = new WorkCategory(text2);
					dictionary.Add(text, value);
					if (workCategory != null)
					{
						workCategory.AddSubCategory(value);
					}
					else
					{
						list.Add(value);
					}
				}
				workCategory = value;
				// A work type is attached only to the node for its full category path, not to its
				// ancestors.
				if (item.Category == text)
				{
					workCategory.AddWorkType(item.ToWorkTypeInfo());
				}
			}
		}
		return list.ToTaskOfValueResult<IReadOnlyList<WorkCategory>>();
	}

	private void InitializeIndexes()
	{
		if (isInitialized)
		{
			return;
		}
		lock (lockObject)
		{
			if (isInitialized)
			{
				return;
			}
			// Indexes are built once, lazily, under the lock; the flag is checked again inside so
			// a thread that waited on the lock does not rebuild them. The flag is set only after
			// every index is assigned, so a reader that sees it true finds all four dictionaries
			// populated.
			metadataToArgumentTypeIndex = CreateMetadataMapFromArgument();
			metadataToWorkAndMaybeArgumentTypeIndex = CreateMetadataMapFromWorkType();
			// Argument-based lists are also added to the work-type index under the combined
			// work+argument key, so the two-type lookup can find them. Only the first entry of
			// each list is keyed; if several work types share one argument type, the others are
			// not reachable by that combined key.
			foreach (List<WorkTypeMetadata> metadataList in from t in metadataToArgumentTypeIndex.Values
				where t.Count > 0
				select t)
			{
				WorkTypeMetadata item = metadataList.First();
				if (item.ArgType != null)
				{
					// Add throws on a duplicate key, so a combined key that collides with a work
					// type's full name or another combined key fails initialization.
					metadataToWorkAndMaybeArgumentTypeIndex.Add(WorkAndArgumentKey(item.WorkType, item.ArgType), metadataList);
				}
			}
			metadataToIdIndex = CreateMetadataByIdIndex();
			metadataToNameIndex = CreateMetadataByNameIndex();
			if (!isProduction)
			{
				// Debug mode is recomputed from the job configurations only outside production; in
				// production the setting is left as it was. Argument-based entries appear in both
				// indexes, which does not change the result of Any.
				workSystemSettings.DebugMode = (from t in metadataToWorkAndMaybeArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t).Concat(metadataToArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t))
					where t.Configurator.ConfigValues.StartConfiguration.DebugBehavior != WorkDebugBehavior.None
					select t).Any();
			}
			isInitialized = true;
		}
	}

	private Dictionary<string, List<WorkTypeMetadata>> CreateMetadataMapFromWorkType()
	{
		// Distinct is needed because the same implementation can be registered under several
		// service types; without it ToDictionary would throw on the duplicate full name.
		return (from t in serviceDescriptors.Where((ServiceDescriptor t) => !t.IsKeyedService && t.ImplementationType != null && t.ImplementationType.IsAssignableTo(typeof(Work)) && !t.ImplementationType.IsAbstract)
			select t.ImplementationType).Distinct().ToDictionary((Type t) => t.FullName, (Type t) => new List<WorkTypeMetadata> { new WorkTypeMetadata(t, null, requiresArgument: false, t.GetMethod("Execute") ?? ThrowOnMissingExecuteMethod(t), GetOverriddenMethod(t, "Initialize"), hostEnvironment.EnvironmentName) });
	}

	private Dictionary<string, List<WorkTypeMetadata>> CreateMetadataMapFromArgument()
	{
		// Argument-based work types are those derived from WorkBase but not from Work. Keyed and
		// abstract registrations are skipped, and as in the work-type map, duplicate
		// registrations are removed here.
		return serviceDescriptors.Where((ServiceDescriptor t) => !t.IsKeyedService && t.ImplementationType != null && t.ImplementationType.IsAssignableTo(typeof(WorkBase)) && !t.ImplementationType.IsAssignableTo(typeof(Work)) && !t.ImplementationType.IsAbstract && !t.ImplementationType.IsGenericTypeDefinition)
			.Select((ServiceDescriptor t) =>
			{
				// The base chain is walked upward until a generic base whose type parameter
				// carries WorkQueueArgTypeAttribute is found; the matching concrete generic
				// argument becomes the argument type. Reaching the top without a match throws.
				Type baseType = t.ImplementationType.BaseType;
				while (baseType != null)
				{
					if (baseType.IsGenericType)
					{
						WorkQueueArgTypeAttribute[] attributes = baseType.GetGenericTypeDefinition().GetGenericArguments().Select((Type parameter) => parameter.GetCustomAttribute<WorkQueueArgTypeAttribute>()).ToArray();
						int argIndex = Array.FindIndex(attributes, (WorkQueueArgTypeAttribute attribute) => attribute != null);
						if (argIndex != -1)
						{
							return new { argType = baseType.GetGenericArguments()[argIndex], ImplementationType = t.ImplementationType };
						}
					}
					baseType = baseType.BaseType;
				}
				throw new InvalidOperationException($"No type within the hierarchy of '{t.ImplementationType.FullName}' can be found that has a {nameof(WorkQueueArgTypeAttribute)} on a generic type parameter.  This is required for the work system to know what work to queue given an argument type.  If your work has no argument, you need to inherit from {nameof(Work)}.");
			})
			.Where(t => t != null)
			.Distinct()
			.GroupBy(t => t.argType)
			.ToDictionary(t => t.Key.FullName ?? t.Key.Name, t => t.Select(r => new WorkTypeMetadata(r.ImplementationType, t.Key, requiresArgument: true, GetExecuteMethod(r.ImplementationType), GetOverriddenMethod(r.ImplementationType, "Initialize"), hostEnvironment.EnvironmentName)).ToList());
	}

	private Dictionary<Guid, WorkTypeMetadata> CreateMetadataByIdIndex()
	{
		// Argument-based entries appear in both indexes, so the same instance shows up twice per
		// id; Distinct collapses it, and Single throws if two different metadata objects share a
		// WorkId.
		return (from t in metadataToArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t).Concat(metadataToWorkAndMaybeArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t))
			group t by t.WorkId).ToDictionary((IGrouping<Guid, WorkTypeMetadata> t) => t.Key, (IGrouping<Guid, WorkTypeMetadata> t) => t.Distinct().Single());
	}

	private Dictionary<string, WorkTypeMetadata> CreateMetadataByNameIndex()
	{
		// Names must be unique across all work types; every clashing name is gathered so that one
		// exception reports all of them.
		List<WorkTypeMetadata> list = (from t in metadataToIdIndex.Values.GroupBy((WorkTypeMetadata t) => t.Name)
			where t.Count() > 1
			select t).SelectMany((IGrouping<string, WorkTypeMetadata> t) => t).ToList();
		if (list.Count <= 0)
		{
			return metadataToIdIndex.Values.ToDictionary((WorkTypeMetadata t) => t.Name);
		}
		throw new InvalidOperationException("Multiple work types have the same name which is not allowed:  '" + string.Join(", ", list.Select((WorkTypeMetadata t) => "'" + t.Name + "'").Distinct()) + "'.");
	}

	/// <summary>
	/// Open generic work (such as AnonymousWork&lt;TRes&gt;) is registered open and described per
	/// closed argument type on first use; its argument is the first type argument of its direct
	/// Work&lt;,&gt; base. These closed forms are found by argument type only.
	/// </summary>
	private List<WorkTypeMetadata> CreateMetadataForClosedGenericWork(Type argumentType)
	{
		return serviceDescriptors.Where((ServiceDescriptor t) => !t.IsKeyedService && t.ImplementationType is { IsGenericTypeDefinition: true } && t.ImplementationType.IsAssignableTo(typeof(WorkBase)))
			.Select(t => CloseForArgument(t.ImplementationType, argumentType))
			.OfType<Type>()
			.Select(t => new WorkTypeMetadata(t, argumentType, requiresArgument: true, GetExecuteMethod(t), GetOverriddenMethod(t, "Initialize"), hostEnvironment.EnvironmentName))
			.ToList();

		static Type? CloseForArgument(Type openWorkType, Type argumentType)
		{
			var bindings = new Dictionary<Type, Type>();
			if (!Bind(openWorkType.BaseType.GetGenericArguments()[0], argumentType))
				return null;
			var typeArguments = openWorkType.GetGenericArguments().Select(t => bindings.GetValueOrDefault(t)).ToArray();
			return typeArguments.All(t => t != null) ? openWorkType.MakeGenericType(typeArguments) : null;

			bool Bind(Type pattern, Type actual) => pattern.IsGenericParameter
				? bindings.TryAdd(pattern, actual) || bindings[pattern] == actual
				: pattern.IsGenericType
					? actual.IsGenericType && pattern.GetGenericTypeDefinition() == actual.GetGenericTypeDefinition() && pattern.GetGenericArguments().Zip(actual.GetGenericArguments()).All(t => Bind(t.First, t.Second))
					: pattern == actual;
		}
	}

	private static MethodInfo GetExecuteMethod(Type implementationType)
	{
		// Only a virtual Execute declared on a type whose direct base is Work<> or Work<,> is
		// accepted. None found throws NotSupportedException and more than one throws
		// InvalidOperationException.
		MethodInfo[] array = (from t in implementationType.GetMethods()
			where t.Name == "Execute" && t.IsVirtual && t.DeclaringType.BaseType.IsGenericType && (t.DeclaringType.BaseType.GetGenericTypeDefinition() == typeof(Work<>) || t.DeclaringType.BaseType.GetGenericTypeDefinition() == typeof(Work<, >))
			select t).ToArray();
		MethodInfo methodInfo = ((array.Length <= 1) ? (array.FirstOrDefault() ?? ThrowOnMissingExecuteMethod(implementationType)) : throw new InvalidOperationException($"Multiple execute methods were found in the inheritance hierarchy for type '{implementationType}'.  This is not supported."));
		return methodInfo;
	}

	private static MethodInfo? GetOverriddenMethod(Type implType, string methodName)
	{
		// Returns the method only when the implementation type itself declares it, so an inherited
		// Initialize yields null. GetMethod throws if the name is overloaded.
		MethodInfo method = implType.GetMethod(methodName);
		if (method != null && method.DeclaringType != implType)
		{
			method = null;
		}
		return method;
	}

	private Task<IValueResult<IReadOnlyList<WorkTypeInfo>>> InternalGetWorkTypeInfos(Func<WorkTypeMetadata, bool> filter)
	{
		InitializeIndexes();
		// Argument-based entries occur in both indexes; Distinct removes the repeated infos only
		// to the extent that WorkTypeInfo compares them as equal.
		return (from t in metadataToArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t).Concat(metadataToWorkAndMaybeArgumentTypeIndex.Values.SelectMany((List<WorkTypeMetadata> t) => t))
			where filter(t)
			select t.ToWorkTypeInfo()).Distinct().ToList().ToTaskOfValueResult<IReadOnlyList<WorkTypeInfo>>();
	}

	private static MethodInfo ThrowOnMissingExecuteMethod(Type implType)
	{
		throw new NotSupportedException($"Expecting method named {"Execute"} on {implType.FullName} class.");
	}

	/// <summary>
	/// Returns the index key for the combination of a work type and an argument type.
	/// </summary>
	/// <param name="workType">The work type.</param>
	/// <param name="argumentType">The argument type.</param>
	/// <returns></returns>
	private static string WorkAndArgumentKey(Type workType, Type argumentType)
	{
		// There is no separator, so distinct pairs whose full names concatenate to the same text
		// produce the same key.
		return workType.FullName + argumentType.FullName;
	}
}
