using System.Runtime.CompilerServices;

// The event providers and sink helpers are internal; the tests drive them directly.
[assembly: InternalsVisibleTo("Kies.Tests")]
