using System.Runtime.CompilerServices;

// The tests check the tar, paging and redaction rules directly.
[assembly: InternalsVisibleTo("003_ObnevioDocumentServices.Tests")]
