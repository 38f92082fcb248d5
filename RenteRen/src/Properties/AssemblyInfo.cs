using System.Runtime.CompilerServices;

// The tests build map results the way the native engine hands them over.
[assembly: InternalsVisibleTo("Mapping.Tests")]
