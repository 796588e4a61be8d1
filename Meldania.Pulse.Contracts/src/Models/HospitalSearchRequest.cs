/*
 * Holds optional hospital search criteria, checks whether enough of them are present, and renders
 * them as a Lucene-style fielded query. BuildSearchText calls BuildSearchTextPart once per field,
 * each with its own boost and fuzzy distance, and joins the non-empty parts with spaces. It does
 * not call IsSearchValid, so callers must check validity themselves.
 */
using System.Linq;
using System.Text;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.Models;

public class HospitalSearchRequest
{
    public int? HospitalId { get; init; }

    public string Name { get; init; }

    public string Address1 { get; init; }

    public string Address2 { get; init; }

    public string City { get; init; }

    public string StateCode { get; init; }

    public string CountryCode { get; init; }

    public string PostalCode { get; init; }

    public string EmailAddress { get; init; }

    public string PhoneNumber { get; init; }

    public HospitalSearchRequest()
    {
    }

    public HospitalSearchRequest(int? hospitalId, string name, string address1, string address2, string city, string stateCode, string countryCode, string postalCode, string emailAddress, string phoneNumber)
    {
        HospitalId = hospitalId;
        Name = name;
        Address1 = address1;
        Address2 = address2;
        City = city;
        StateCode = stateCode;
        CountryCode = countryCode;
        PostalCode = postalCode;
        EmailAddress = emailAddress;
        PhoneNumber = phoneNumber;
    }

    /// <summary>
    /// An id alone is enough. Otherwise the field rules below apply, and blank or whitespace-only
    /// values count as missing.
    /// </summary>
    public bool IsSearchValid()
    {
        return HospitalId.HasValue || IsSearchValidWithoutId();
    }

    /// <summary>
    /// Passes with Name plus any one of Address1, EmailAddress or PhoneNumber, or with all four of
    /// Address1, City, StateCode and CountryCode. For example, Name and City alone fail.
    /// </summary>
    public bool IsSearchValidWithoutId()
    {
        return (!string.IsNullOrWhiteSpace(Name) && (!string.IsNullOrWhiteSpace(Address1) || !string.IsNullOrWhiteSpace(EmailAddress) || !string.IsNullOrWhiteSpace(PhoneNumber))) || (!string.IsNullOrWhiteSpace(Address1) && !string.IsNullOrWhiteSpace(City) && !string.IsNullOrWhiteSpace(StateCode) && !string.IsNullOrWhiteSpace(CountryCode));
    }


    /// <summary>
    /// HospitalId is not included in the text. Name and Address1 get boost 3, City and PostalCode
    /// get 2, and the rest get 1. StateCode allows edit distance 1 and every other field allows 2.
    /// If all fields are blank, the result is an empty string.
    /// </summary>
    public string BuildSearchText()
    {
        var nameText = BuildSearchTextPart(nameof(Name), Name, boost: 3);
        var address1 = BuildSearchTextPart(nameof(Address1), Address1, boost: 3);
        var address2 = BuildSearchTextPart(nameof(Address2), Address2);
        var city = BuildSearchTextPart(nameof(City), City, boost: 2);
        var stateCode = BuildSearchTextPart(nameof(StateCode), StateCode, fuzzyMatchDistance: 1);
        var countryCode = BuildSearchTextPart(nameof(CountryCode), CountryCode);
        var postalCode = BuildSearchTextPart(nameof(PostalCode), PostalCode, boost: 2);
        var emailAddress = BuildSearchTextPart(nameof(EmailAddress), EmailAddress, fuzzyMatchDistance: 2);
        var phoneNumber = BuildSearchTextPart(nameof(PhoneNumber), PhoneNumber);

        var nonEmptyParts = new List<string> { nameText, address1, address2, city, stateCode, countryCode, postalCode, emailAddress, phoneNumber }.Where(x => !string.IsNullOrWhiteSpace(x));
        
        return string.Join(" ", nonEmptyParts);
    }
    
    /// <summary>
    /// Example: City "New York" with boost 2 gives City:(new~2 york~2)^2. Each space-separated word
    /// gets its own fuzzy suffix, only the terms are lowercased, and ^1 is still written when the
    /// boost is 1.
    /// </summary>
    internal static string BuildSearchTextPart(string fieldName, string fieldValues, int boost = 1, int fuzzyMatchDistance = 2)
    {
        if (string.IsNullOrWhiteSpace(fieldValues))
        {
            return string.Empty;
        }

        // Each of these characters gets a backslash in front, so "A/B" becomes A\/B and is not
        // read as query syntax.
        var escapedCharacters = new HashSet<char>
        {
            '+', '-', '&', '|', '!', '(', ')', '{', '}', '[', ']', '^', '"', '~', '*', '?', ':', '\\', '/'
        };

        fieldValues = fieldValues.Trim();
        fieldValues = fieldValues.ReplaceMultipleSpacesWithSingle();

        var escapedTextBuilder = new StringBuilder();
        foreach (var character in fieldValues)
        {
            if (escapedCharacters.Contains(character))
            {
                // Add escape character before each special character
                escapedTextBuilder.Append('\\');
            }
            
            escapedTextBuilder.Append(character);
        }
        
        fieldValues = escapedTextBuilder.ToString();
        
        // Splitting happens after escaping, so an escape always stays inside its word.
        var searchValues = fieldValues.Split(' ');
        
        return $"{fieldName}:({string.Join(' ', searchValues.Select(f => f + $"~{fuzzyMatchDistance}")).ToLower()})^{boost}";
    }
}
