using System.Runtime.CompilerServices;

// The tests check the protocol helpers (request building, listing parsing, error mapping) directly.
[assembly: InternalsVisibleTo("026_ObnevioRepositoryAccess.Tests")]
