/*
 * Exception for failed Melvotro API calls that keeps the message plus an optional HTTP status and
 * error code; either one stays null when the caller omits it.
 */
using System.Net;

namespace SolviVan.UI.Services;

public sealed class MelvotroApiException : Exception
{
    private readonly HttpStatusCode? statusCode;
    private readonly string? errorCode;

    public MelvotroApiException(string message, HttpStatusCode? statusCode = null, string? errorCode = null)
        : base(message)
    {
        this.statusCode = statusCode;
        this.errorCode = errorCode;
    }

    public HttpStatusCode? StatusCode => statusCode;

    public string? ErrorCode => errorCode;
}
