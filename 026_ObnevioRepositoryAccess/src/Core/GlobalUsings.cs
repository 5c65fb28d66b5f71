// The HTTP status type of HttpResponse.StatusCode is System.Net.HttpStatusCode; some files name it
// without importing System.Net.
global using System.Net;
