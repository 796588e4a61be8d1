/*
 * Immutable name and value pair of strings, set only in the constructor.
 */
namespace Meldania.Infrastructure.Convention;

public class ParameterInfo
{
    public ParameterInfo(string parameterName, string parameterValue)
    {
        Name = parameterName;
        Value = parameterValue;
    }

    public string Name { get; }
    public string Value { get; }
}
