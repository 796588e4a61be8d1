using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// Allows for executing any method that returns void as if it were work.
/// </summary>
[WorkMetadata(
	name: "Anonymous Void Work",
	category: "Work System",
	description: "Allows for executing any method that returns void as if it were work.",
	isPublic: false,
	isIdempotent: false)]
[WorkConfigStartValues(argsAreSerializable: false)]
public sealed class AnonymousWork : Work<Func<CancellationToken, Task<IVoidResult>>>
{
	/// <summary>
	/// The delegate passed as args is the whole unit of work; the token is handed straight to it,
	/// so cancellation is honored only if the delegate checks it.
	/// </summary>
	public sealed override Task<IVoidResult> Execute(Func<CancellationToken, Task<IVoidResult>> args, CancellationToken cancellationToken)
	{
		return args(cancellationToken);
	}
}

/// <summary>
/// Allows for executing any method that returns a value as if it were work.
/// </summary>
[WorkMetadata(
	name: "Anonymous Result Work",
	category: "Work System",
	description: "Allows for executing any method that returns a value as if it were work.",
	isPublic: false,
	isIdempotent: false)]
[WorkConfigStartValues(argsAreSerializable: false)]
public sealed class AnonymousWork<TRes> : Work<Func<CancellationToken, Task<IValueResult<TRes>>>, TRes>
{
	/// <summary>
	/// Same as the void form, but the delegate's value result becomes the work's result unchanged.
	/// </summary>
	public sealed override Task<IValueResult<TRes>> Execute(Func<CancellationToken, Task<IValueResult<TRes>>> args, CancellationToken cancellationToken)
	{
		return args(cancellationToken);
	}
}
