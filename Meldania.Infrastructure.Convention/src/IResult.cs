/*
 * Common surface of every result: error and value flags, the message list, error messages and
 * codes, conversion to MessageCollection, and one generated error text.
 */
using System.Collections.Generic;

namespace Meldania.Infrastructure.Convention;

public interface IResult
{
    bool HasError { get; }
    bool HasNoError { get; }
    bool HasValue { get; }
    bool HasNoValue { get; }
    bool HasValueAndNoError { get; }
    IReadOnlyList<Message> Messages { get; }
    IEnumerable<Message> ErrorMessages { get; }
    IEnumerable<string> ErrorCodes { get; }
    MessageCollection AsMessageCollection();
    string GenerateErrorMessage();
}
