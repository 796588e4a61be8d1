namespace Meldania.Infrastructure.Structures.Extensions;

// The namespace is imported by Meldania.Infrastructure.Convention; it holds no members that are called.
internal static class ObjectExtensions;
