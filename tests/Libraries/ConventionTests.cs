/*
 * Tests the result convention: result chains that carry coded messages, the operation context that
 * each test opens with Begin, and the per-user and global profiling switches. The static
 * constructor registers three test codes in the shared message registry once for the class, and
 * their message types decide which codes Fail accepts. Results are tracked by the operation in
 * scope, which is why Complete throws when a result made in it was never consumed, unless tracking
 * was disabled.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;

namespace Meldania.Tests.Libraries;

public class ConventionTests
{
    static ConventionTests()
    {
        // The failure and validation codes count as errors; the warning code does not, which
        // Fail_takes_only_error_codes relies on.
        Messages.Add("TCV01", MessageType.Validation, "Value {0} is too small.");
        Messages.Add("TCV02", MessageType.Failure, "Lookup of {0} failed.");
        Messages.Add("TCV03", MessageType.Warning, "Slow lookup.");
    }

    private static void Begin() => OperationContextAccessor.Initialize(Guid.NewGuid(), OperationMode.Normal, OperationSource.HttpRequest);

    [Fact] // J34
    public void Chains_report_coded_failures_per_operation()
    {
        Begin();
        // 5 passes the check (5 > 2), becomes 50 through the transform and is unwrapped.
        Assert.Equal(50, Result.OkValue(5).WithValueEnsureTrue(v => v > 2, "TCV01", 5).WithValueTransform(v => v * 10).WithValueUnwrap());
        OperationContextAccessor.Complete();

        Begin();
        // 1 fails the check with TCV01 and 1 as the message argument, and the failure passes
        // through the transform.
        var failed = Result.OkValue(1).WithValueEnsureTrue(v => v > 2, "TCV01", 1).WithValueTransform(v => v * 10);
        Assert.Equal(["TCV01"], failed.ErrorCodes);
        // The expected text keeps two spaces after each colon.
        Assert.Equal("An error has occurred:  [TCV01]:  Value 1 is too small.", failed.GenerateErrorMessage());
        Assert.Throws<InvalidOperationException>(() => failed.WithValueUnwrap());
        OperationContextAccessor.Complete();

        Begin();
        Assert.True(Result.Ok().HasNoError);
        OperationContextAccessor.Complete();
    }

    /// <summary>
    /// An unregistered code such as TCV99 still fails as an error; only the warning code is refused
    /// by Fail.
    /// </summary>
    [Theory]
    [InlineData("TCV02", true)]
    [InlineData("TCV99", true)]
    [InlineData("TCV03", false)]
    public void Fail_takes_only_error_codes(string code, bool isError)
    {
        Begin();
        if (isError)
            Assert.Equal([code], Result.FailValue<int>(code, "x").ErrorCodes);
        else
            Assert.Throws<InvalidOperationException>(() => Result.Fail(code));
    }

    [Fact]
    public void Several_errors_are_listed_one_per_line()
    {
        Begin();
        var result = Result.Fail([Messages.GetMessage("TCV02", "a"), Messages.GetMessage("TCV01", 3)]);
        Assert.Equal($"An operation resulted in 2 errors:{Environment.NewLine}[TCV02]:  Lookup of a failed.{Environment.NewLine}[TCV01]:  Value 3 is too small.", result.GenerateErrorMessage());
    }

    [Fact]
    public void Complete_throws_when_a_result_is_lost_unless_tracking_is_disabled()
    {
        Begin();
        Result.Fail("TCV02", "a");
        Result.Ok();
        // The two results made above were never consumed, so completing the operation throws.
        Assert.Throws<InvalidOperationException>(OperationContextAccessor.Complete);

        Begin();
        // With tracking disabled, the same unconsumed results pass Complete.
        OperationContextAccessor.Disable();
        Result.Fail("TCV02", "a");
        Result.Ok();
        OperationContextAccessor.Complete();
    }

    [Fact]
    public void A_failure_after_RemoveMessages_is_reported_once()
    {
        Begin();
        // RemoveMessages returns the one message of the failure made inside it.
        Assert.Single(Result.RemoveMessages(() => Result.Fail("TCV02", "a")));
        Result.Fail("TCV02", "a");
        var again = Result.Fail("TCV02", "a");
        Assert.True(again.HasError);
        // The repeated failure holds only its own message, none from the earlier failures with the
        // same code.
        Assert.Single(again.Messages);
    }

    [Fact]
    public async Task An_exception_in_an_async_step_is_rethrown()
    {
        Begin();
        // An exception in an async step surfaces as that exception, not as a failed result.
        await Assert.ThrowsAsync<ArgumentException>(() => Result.OkValue(1).WithValueExecute(async _ => await Task.FromException(new ArgumentException())));
        await Assert.ThrowsAsync<ArgumentException>(() => Result.OkValue(1).WithValueDiscard(async _ => await Task.FromException(new ArgumentException())));
    }

    [Fact]
    public void CaptureMaybe_keeps_a_failed_capture()
    {
        Begin();
        // The capture's failure is kept on the outer result and no value is captured.
        var result = Result.Ok().WithNoValueCaptureMaybe(() => Result.FailValue<string>("TCV02", "b"));
        Assert.True(result.HasError);
        Assert.Null(result.MaybeValue);
    }

    [Fact]
    public void Profiling_switches_per_user_and_globally()
    {
        var profiler = new ProfilerService();
        var (ann, bob) = (new UserContext("Ann", "ann@example.test"), new UserContext("Bob", "bob@example.test"));
        // Enabling by email affects only that user, while the bool overload switches profiling for
        // every user.
        profiler.EnableProfiling(ann.Email);
        Assert.Equal((true, false), (profiler.IsProfileMode(ann), profiler.IsProfileMode(bob)));
        profiler.EnableProfiling(true);
        Assert.True(profiler.IsProfileMode(bob));
        profiler.DisableProfiling(true);
        profiler.DisableProfiling(ann.Email);
        // With both the global switch and Ann's switch turned off, Ann is out of profile mode.
        Assert.False(profiler.IsProfileMode(ann));
    }
}
