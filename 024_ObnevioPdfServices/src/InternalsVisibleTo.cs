using System.Runtime.CompilerServices;

// The tests check the page decomposition and the PDF text reading directly.
[assembly: InternalsVisibleTo("024_ObnevioPdfServices.Tests")]
