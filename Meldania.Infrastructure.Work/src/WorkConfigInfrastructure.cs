using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Meldania.Infrastructure.Work
{
	/// <summary>
	/// Can optionally be used to attach a configuration to a class and have the configuration values automatically mergedd in.
	/// Items may be constructed in program.cs and registered with <see cref="IIocContainerBuilder.AddConfiguration{TValues}"/> 
	/// (an extension method defined in Meldania.Infrastructure.Hosting) so they can be included into an IOC container and consumed
	/// by other classes via <see cref="IConfigValues{TConfig}"/>
	/// </summary>
	public abstract class WorkConfigAttribute<TConfig> : Attribute, IConfigValues<TConfig>
	{
		// Exclude these properties from the constructor check because IConfigValues<TConfig> 
		// defines them and therefore they appear on all WorkConfigAttribute<TConfig> classes.
		private static readonly HashSet<string> ignoredParameters = new(typeof(IConfigValues<TConfig>).GetProperties().Select(t => t.Name.ToLowerInvariant()));

		protected WorkConfigAttribute(ConfigBehavior configBehavior, string environmentName)
		{
			// Null is normalised to empty, which marks the attribute as the default for all
			// environments.
			EnvironmentName = environmentName ?? string.Empty;
			ConfigBehavior = configBehavior;
		}

		public TConfig ConfigValues
		{
			get;
			protected set;
		}

		/// <summary>
		/// A string representation of the environment in which this configuration is specified.  When an empty string or the Environment is not defined, this class will be used as the default.  Otherwise, it is used only for the matching environment.
		/// </summary>
		public string EnvironmentName { get; }

		public ConfigBehavior ConfigBehavior { get; }

		/// <summary>
		/// Builds TConfig from the attribute constructor's default arguments, after checking that
		/// both constructors line up by name.
		/// </summary>
		protected static TConfig CreateDefaultConfigValues<TAttr>() where TAttr : WorkConfigAttribute<TConfig>
		{
			Type configType = typeof(TConfig);
			Type attributeType = typeof(TAttr);

			// Some unfortunate reflection is occuring here, but it was necessary to merge attributes together if they exist at a higher level in this class hierarchy
			ConstructorInfo configCtor = GetOnlyCtor<TAttr>();
			ConstructorInfo workConfigCtor = GetOnlyCtor<TConfig>();

			// In case the constructor is ever two-level inherited being explicit is safer than looping up the parent classes
			List<ParameterInfo> sourceParamList = workConfigCtor.GetParameters().Where(t => t.Name != null).ToList();
			Dictionary<string, ParameterInfo> sourceParams = sourceParamList.ToDictionary(t => t.Name.ToLowerInvariant());
			// Parameters defined by IConfigValues, such as the behavior and environment, are left
			// out so that only real config values are compared.
			Dictionary<string, ParameterInfo> configParams = configCtor.GetParameters().Where(t => t.Name != null && !ignoredParameters.Contains(t.Name.ToLowerInvariant())).ToDictionary(t => t.Name.ToLowerInvariant());

			// This checks that the constructor parameter names match. The types are checked by virtue of the ConfigValues property having a specific value of the matching type.
			if (sourceParams.Count != configParams.Count)
			{
				throw new InvalidOperationException($"The number of parameters in the constructor for {attributeType.Name} must match the number of properties in {configType.Name}.");
			}

			// Besides the names, the order must match, because values are later passed to
			// TConfig's constructor by position.
			if (!sourceParams.Keys.SequenceEqual(configParams.Keys))
			{
				throw new InvalidOperationException($"The parameter names in the constructor for {attributeType.Name} must match the properties in {configType.Name} - ignoring case.");
			}

			Dictionary<string, object> configCtorParams = [];
			foreach (ParameterInfo configParam in configParams.Values)
			{
				// Defaults come only from the attribute's optional parameters, so every value must
				// be optional.
				if (!configParam.HasDefaultValue)
				{
					throw new InvalidOperationException($"All parameters in the constructor for {attributeType.Name} must have a default value.");
				}

				// Insertion order follows the attribute constructor, which the check above made
				// equal to TConfig's parameter order.
				configCtorParams.Add(sourceParams[configParam.Name.ToLowerInvariant()].Name, configParam.DefaultValue);
			}

			return (TConfig)workConfigCtor.Invoke([.. configCtorParams.Values]);
		}

		protected static TConfig CreateConfigValues<TAttr>(Type type, string environmentName, Func<TConfig> defaultFactory) where TAttr : WorkConfigAttribute<TConfig>
		{
			TAttr attribute = GetCustomAttribute<TAttr>(type, environmentName);

			// With no attribute on the type, merging is still done, so attributes on base classes
			// are honoured.
			ConfigBehavior configBehavior = attribute?.ConfigBehavior ?? ConfigBehavior.Merge;

			if (configBehavior == ConfigBehavior.Merge)
			{
				return MergeConfigFromClassHierarchy<TAttr>(type, environmentName);
			}
			else if (configBehavior == ConfigBehavior.Overwrite && attribute != null)
			{
				return attribute.ConfigValues;
			}
			else
			{
				// Any other behavior, or Overwrite with no attribute present, falls back to the
				// caller's defaults.
				return defaultFactory();
			}
		}

#pragma warning disable CA1031 // Do not catch general exception types
		/// <summary>
		/// Walks from the topmost base class down to the given type, folding each attribute's
		/// values over the defaults.
		/// </summary>
		private static TConfig MergeConfigFromClassHierarchy<TAttr>(Type type, string environmentName) where TAttr : WorkConfigAttribute<TConfig>
		{
			Stack<Type> hierarchy = [];
			ConstructorInfo configCtor = GetOnlyCtor<TAttr>();

			IEnumerable<(string Name, object DefaultValue)> parameters = configCtor.GetParameters().Select(t => (t.Name, t.DefaultValue));
			OrderedDictionary defaultValues = new();

			foreach ((string Name, object DefaultValue) parameter in parameters)
			{
				defaultValues.Add(parameter.Name.ToLower(), parameter.DefaultValue);
			}

			object[] defaultParams = [.. defaultValues.Values];

			// Two instances are built from the same defaults. One stays fixed as the baseline for
			// "unchanged" checks, and the other is replaced as the hierarchy is merged.
			TAttr defaultAttributeInstance = (TAttr)configCtor.Invoke(defaultParams);
			TAttr liveInstance = (TAttr)configCtor.Invoke(defaultParams);

			PropertyInfo configValuesProperty = defaultAttributeInstance.GetType().GetProperty(nameof(ConfigValues)) ?? throw new InvalidOperationException($"The {nameof(WorkConfigAttribute<TConfig>)} must have a property named {nameof(ConfigValues)}.");
			TConfig defaultValueInstance = (TConfig)configValuesProperty.GetValue(defaultAttributeInstance) ?? throw new InvalidOperationException($"The {nameof(ConfigValues)} property on type {typeof(TAttr).FullName} returned null when constructed.  This is not allowed.");

			Type currentType = type;
			while (currentType != null)
			{
				hierarchy.Push(currentType);
				currentType = currentType.BaseType;
			}

			// Types are popped base-most first, so values declared on a derived class are applied
			// last and win. For example, if the base sets failuresAreOk true and the derived class
			// sets logFailuresAsWarnings true, the result has both true.
			while (hierarchy.Count > 0)
			{
				currentType = hierarchy.Pop();

				TConfig liveInstanceValues = (TConfig)configValuesProperty.GetValue(liveInstance) ?? throw new InvalidOperationException($"The {nameof(ConfigValues)} property on type {typeof(TAttr).FullName} returned null when constructed.  This is not allowed.");

				TAttr? next = GetCustomAttribute<TAttr>(currentType, environmentName);

				if (next != null)
				{
					TConfig? nextValues = (TConfig)configValuesProperty.GetValue(next) ?? throw new InvalidOperationException($"The {nameof(ConfigValues)} property on type {typeof(TAttr).FullName} returned null when constructed.  This is not allowed.");

					bool changed = false;
					PropertyInfo[] configProperties = typeof(TConfig).GetProperties();
					OrderedDictionary newParams = new OrderedDictionary(configProperties.Length);

					foreach (PropertyInfo configProperty in configProperties)
					{
						object liveValue = configProperty.GetValue(liveInstanceValues);
						object nextValue = configProperty.GetValue(nextValues);
						object defaultValue = configProperty.GetValue(defaultValueInstance);

						// A value is taken only when it differs from both the value so far and the
						// built-in default. So a derived class cannot set a property back to its
						// default once a base class has changed it.
						if (!object.Equals(nextValue, liveValue) && !object.Equals(nextValue, defaultValue))
						{
							if (!changed)
							{
								changed = true;
							}

							newParams[configProperty.Name.ToLower()] = nextValue;
						}
						else
						{
							newParams[configProperty.Name.ToLower()] = liveValue;
						}
					}

					// The live instance is rebuilt only when some property was actually replaced,
					// which skips the constructor call for types whose attribute adds nothing new.
					if (changed)
					{
						object[] newAttrParams = new object[newParams.Values.Count + ignoredParameters.Count - 1];
						// The merged values fill the leading constructor slots in the order of
						// TConfig's properties. This relies on the constructor listing them first,
						// in that same order.
						newParams.Values.CopyTo(newAttrParams, 0);
						liveInstance = (TAttr)configCtor.Invoke(newAttrParams);
					}
				}

			}

			return liveInstance.ConfigValues;
		}
#pragma warning restore CA1031 // Do not catch general exception types

		// Get this type's attribute for the environment, falling back to one without an environment.  If none exist, null is returned.
		private static TAttr GetCustomAttribute<TAttr>(Type type, string environmentName) where TAttr : WorkConfigAttribute<TConfig>
		{
			// Only attributes declared directly on this type are read, because the hierarchy walk
			// visits each base type itself. Keys are lowercased, so environment matching ignores
			// case.
			Dictionary<string, List<TAttr>> environmentConfigCustomAttributes = type.GetCustomAttributes<TAttr>(false).GroupBy(t => t.EnvironmentName).ToDictionary(t => t.Key.ToLowerInvariant(), t => t.ToList());

			// An attribute for the exact environment wins over one with no environment. The
			// empty-environment group only serves as the fallback.
			if (environmentConfigCustomAttributes.TryGetValue(environmentName.ToLowerInvariant(), out List<TAttr>? attributes))
			{
				if (attributes.Count <= 1)
				{
					// A group from GroupBy is never empty, so this returns the single attribute
					// for the environment.
					return attributes[0];
				}

				throw new InvalidOperationException($"The type {type.FullName} has more than one attribute of type {typeof(TAttr).FullName} with the the environment {environmentName} specified.  This is not allowed.");
			}

			if (environmentConfigCustomAttributes.TryGetValue(string.Empty, out List<TAttr>? defaultValuesAttributes))
			{
				if (defaultValuesAttributes.Count <= 1)
				{
					return defaultValuesAttributes[0];
				}

				throw new InvalidOperationException($"The type {type.FullName} has more than one attribute of type {typeof(TAttr).FullName} without an environment {environmentName} specified.  This is not allowed.");
			}

			return default;
		}

		/// <summary>
		/// The reflection here depends on an unambiguous constructor, so more or fewer than one
		/// public constructor is rejected.
		/// </summary>
		private static ConstructorInfo GetOnlyCtor<T>()
		{
			Type attributeType = typeof(T);
			ConstructorInfo[] constructors = attributeType.GetConstructors();

			if (constructors.Length != 1)
			{
				throw new InvalidOperationException($"{attributeType.FullName} must have exactly one constructor.");
			}

			return constructors[0];
		}
	}

#pragma warning disable CA1031 // Do not catch general exception types
	/// <summary>
	/// Identifies configuration options that enable consistent behavior for what happens when a <see cref="Work"/> method fails.
	/// </summary>
	public record WorkConfigFailureValues(bool LogFailuresAsWarnings, bool FailuresAreOk, string[] FailureCodesToIgnore);

	/// <summary>
	/// Identifies configuration options that enable consistent behavior for what happens when a <see cref="Work"/> method fails.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class WorkConfigFailureValuesAttribute : WorkConfigAttribute<WorkConfigFailureValues>
	{
		public static WorkConfigFailureValues DefaultConfigValues { get; }

		static WorkConfigFailureValuesAttribute()
		{
			// The constructor check runs once per process. If it throws, the type fails to
			// initialise and every later use fails too.
			DefaultConfigValues = CreateDefaultConfigValues<WorkConfigFailureValuesAttribute>();
		}

		public static WorkConfigFailureValues CreateConfigValues(Type workType, string environmentName)
		{
			return CreateConfigValues<WorkConfigFailureValuesAttribute>(workType, environmentName, () => DefaultConfigValues);
		}

		public WorkConfigFailureValuesAttribute(bool logFailuresAsWarnings = false, bool failuresAreOk = false, string[] failureCodesToIgnore = null, ConfigBehavior configBehavior = ConfigBehavior.Merge, string environmentName = "") : base(configBehavior, environmentName)
		{
			ArgumentNullException.ThrowIfNull(logFailuresAsWarnings);
			ArgumentNullException.ThrowIfNull(failuresAreOk);
			// A missing list of codes becomes an empty array, so consumers never see null here.
			ConfigValues = new WorkConfigFailureValues(logFailuresAsWarnings, failuresAreOk, failureCodesToIgnore ?? []);
		}
	}

	/// <summary>
	/// Null in any property means "not specified", which lets callers override only selected
	/// failure settings.
	/// </summary>
	public record WorkConfigFailureOptions
	{
		public WorkConfigFailureOptions(bool? LogFailuresAsWarnings = null, bool? FailuresAreOk = null, string[] FailureCodesToIgnore = null)
		{
			this.LogFailuresAsWarnings = LogFailuresAsWarnings;
			this.FailuresAreOk = FailuresAreOk;
			this.FailureCodesToIgnore = FailureCodesToIgnore;
		}

		/// <summary>
		/// Whether failures are logged as warnings
		/// </summary>
		public bool? LogFailuresAsWarnings { get; init; }

		/// <summary>
		/// Whether the work method should gracefully handle the failure or throw an exception
		/// </summary>
		public bool? FailuresAreOk { get; init; }

		/// <summary>
		/// Failure codes that should be ignored.
		/// </summary>
		public string[] FailureCodesToIgnore { get; init; }

		public void Deconstruct(out bool? LogFailuresAsWarnings, out bool? FailuresAreOk, out string[] FailureCodesToIgnore)
		{
			LogFailuresAsWarnings = this.LogFailuresAsWarnings;
			FailuresAreOk = this.FailuresAreOk;
			FailureCodesToIgnore = this.FailureCodesToIgnore;
		}
	}
#pragma warning restore CA1031 // Do not catch general exception types
}
