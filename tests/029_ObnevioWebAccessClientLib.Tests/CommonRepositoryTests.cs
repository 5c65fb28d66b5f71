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
}
