/*
 * Builds the NotSupportedException messages for unsupported work actions and work objects, and
 * adds extension methods that throw that exception only when the caller's condition is true, so a
 * call site can validate in one line.
 */
using static Meldania.Infrastructure.Convention.Result;

namespace Meldania.Infrastructure.Work;

internal static class ExceptionHelpers
{
	internal static string InvalidWorkActionMessage(WorkAction workAction) => $"Work action of type {workAction} is not supported in this context.";

	internal static string InvalidWorkObjectMessage(WorkObject workObject) => $"Work object of type {workObject} not supported for this operation.";

	internal static void ThrowInvalidWorkObjectIf(this WorkObject workObject, bool invalid)
	{
		if (invalid)
		{
			throw new NotSupportedException(InvalidWorkObjectMessage(workObject));
		}
	}

	internal static void ThrowInvalidWorkActionIf(this WorkAction workAction, bool invalid)
	{
		if (invalid)
		{
			throw new NotSupportedException(InvalidWorkActionMessage(workAction));
		}
	}
}
