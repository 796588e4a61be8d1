/*
 * Wraps one of three fixed strings in a record, so two instances compare equal when their values
 * match, and converts implicitly to string.
 */
namespace Meldania.Marketing.Contracts.MeldaniaWS;

public record MembershipStatus
{
    public static readonly MembershipStatus Member = new MembershipStatus("Member");

    public static readonly MembershipStatus NonMember = new MembershipStatus("Non-Member");

    public static readonly MembershipStatus Anonymous = new MembershipStatus("Anonymous");

    public MembershipStatus(string value)
    {
        // The match is exact and case-sensitive, so "member" or "NonMember" throws
        // ArgumentException.
        if (value is not "Member" and not "Non-Member" and not "Anonymous")
        {
            throw new ArgumentException("Invalid value for MembershipStatus.  Must be one of Member, Non-Member or Anonymous", nameof(value));
        }

        Value = value;
    }

    public string Value { get; init; }

    public override string ToString()
    {
        return Value;
    }

    /// <summary>
    /// Lets a status be passed where a string is expected; for example, Member yields "Member".
    /// </summary>
    public static implicit operator string(MembershipStatus membershipStatus)
    {
        return membershipStatus.Value;
    }
}
