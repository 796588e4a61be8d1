/*
 * Turns Refit API responses into either their content or an exception, and pulls RFC 7807 problem
 * details and validation messages out of a failed call's exception. GetContentOrThrow and
 * ThrowOnFailure check in the same order: an error the response already carries is rethrown as is,
 * then a non-success status becomes an InvalidOperationException naming the status and reason.
 * TryGetValidationErrors builds on TryGetProblemDetails, reading the "errors" extension as a map
 * of keys to message arrays and returning only the "validationerror" entry, or an empty array
 * whenever a step finds nothing.
 */
using Refit;
using System.Text.Json;

namespace Meldania.Infrastructure.Blazor
{
    public static class ApiResponseExtensions
    {
        public static T GetContentOrThrow<T>(this IApiResponse<T> apiResponse)
        {
            if (apiResponse.Error != null)
                throw apiResponse.Error;

            if (!apiResponse.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(
                    $"The response status code is {apiResponse.StatusCode} reason phrase: {apiResponse.ReasonPhrase}.");
            }

            // A success status with an empty body still throws here, so a successful call never
            // returns null content to the caller.
            if (apiResponse.Content == null)
            {
                throw new InvalidOperationException("The response content is null.");
            }

            return apiResponse.Content;
        }

        public static void ThrowOnFailure(this IApiResponse apiResponse)
        {
            if (apiResponse.Error != null)
                throw apiResponse.Error;

            if (!apiResponse.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(
                    $"The response status code is {apiResponse.StatusCode} reason phrase: {apiResponse.ReasonPhrase}.");
            }
        }

        /// <summary>
        /// Returns null when the exception carries no body or the body is not valid JSON.
        /// </summary>
        public static ProblemDetails? TryGetProblemDetails(
            this ApiExceptionBase ex)
        {
            // Only an ApiException (a reply was received) carries a body; a request failure has none.
            if (ex is not ApiException { Content: not null } apiException) return null;

            try
            {
                // Deserialize the RFC 7807 response body manually
                var problemDetails = JsonSerializer.Deserialize<ProblemDetails>(apiException.Content);

                return problemDetails;
            }
            catch (JsonException)
            {
            }

            return null;
        }

        public static string[] TryGetValidationErrors(
            this ApiExceptionBase ex)
        {
            var problem = ex.TryGetProblemDetails();

            if (problem?.Extensions == null)
                return [];

            if (!problem.Extensions.TryGetValue("errors", out var extensionObject))
                return [];

            // Deserialize into a Dictionary<string, string[]>
            var errorsJsonElement = (JsonElement) extensionObject!;

            // The cast above throws InvalidCastException when the extension value is not a
            // JsonElement; its raw text is parsed again so that a body such as
            // {"validationerror":["Name is required"]} becomes a dictionary of string arrays.
            var errorDictionary = JsonSerializer.Deserialize<Dictionary<string, string[]>>(
                errorsJsonElement.GetRawText());

            if (errorDictionary == null)
                return [];

            // The lookup uses the dictionary's default comparer, so the key must match
            // "validationerror" exactly, including case.
            return !errorDictionary.TryGetValue("validationerror", out var errors)
                ? []
                : errors;
        }
    }
}
