/*
 * MIME type strings kept as constants for JSON, binary, plain text, PDF and common image formats.
 * Being const, each value is copied into any assembly that uses it when that assembly builds, so
 * changing one requires rebuilding those assemblies.
 */
namespace Meldania.Infrastructure.Blazor;

public static class WellKnownContentTypes
{
    public const string ApplicationJson = "application/json";
    public const string ApplicationOctetStream = "application/octet-stream";
    public const string TextPlain = "text/plain";
    public const string ApplicationPdf = "application/pdf";
    public const string ImagePng = "image/png";
    public const string ImageJpeg = "image/jpeg";
    public const string ImageGif = "image/gif";
    public const string ImageBmp = "image/bmp";
}
