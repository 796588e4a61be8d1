/*
 * One logged HTTP call: its id, HTTP method, request URI and request body, response body, result
 * status code, elapsed milliseconds and creation time.
 */
namespace Meldania.Marketing.Contracts.MarketoData;

public class ApiCallLogEntry
{
    public int Id { get; set; }

    public long ElapsedMilliseconds { get; set; }

    public int ResultStatusCode { get; set; }

    public string HttpMethod { get; set; }

    public DateTimeOffset CreatedAt { get; set; }

    public string RequestUri { get; set; }

    public string RequestContent { get; set; }

    public string ResponseContent { get; set; }
}
