/*
 * Checks that CommonRepository.GetWebServer cuts a Web Access URL back to its site root, and that
 * Clone carries the sharing settings over to the copy.
 */
using Obnevio.WebAccess.ClientLib;
using Xunit;

public class CommonRepositoryTests
{
    [Theory]
    [InlineData("http://srv/WebAccess/App_Services/OfficeIntegrationService.asmx", "http://srv/WebAccess/")]
    [InlineData("http://srv/WebAccess/", "http://srv/WebAccess/")]
    [InlineData("https://documents.example.com/ObnevioWebAccess/", "https://documents.example.com/ObnevioWebAccess/")]
    public void WebServerIsTheUrlWithoutTheServicePath(string waUrl, string expected)
    {
        Assert.Equal(expected, new CommonRepository { Name = "Contracts", WAURL = waUrl }.GetWebServer());
    }

    [Fact]
    public void ACloneOfASharedRepositoryKeepsItsSettings()
    {
        CommonRepository copy = new CommonRepository { ServerName = "srv", UseDefaultRepository = true, SharingKey = "k-1042", ProcessId = 7, ViewMode = true }.Clone();
        // The values are boxed into one array, so a single assertion covers UseDefaultRepository,
        // SharingKey, ProcessId and ViewMode on the copy.
        Assert.Equal(new object[] { true, "k-1042", 7, true }, new object[] { copy.UseDefaultRepository, copy.SharingKey, copy.ProcessId, copy.ViewMode });
    }
}
