using System;
using Obnevio.OfficePlugin.Base;
using Xunit;

public class WebServiceArgumentsTests
{
    [Fact]
    public void LaunchLinkGivesRepositoryEntryKeyAndMode()
    {
        // Query keys are read whatever their case (R, MODE, k). SharingKey is the part of the
        // decoded k before the "|", while Queries keeps the whole decoded value under the
        // upper-case key.
        var args = WebServiceArguments.ProcessUrl("lfwa://web.example:8080/WebAccess/browse.aspx?R=Contracts&d=12&t=word&k=abc%7Cxyz&MODE=ro&lang=fr-FR&op=checkout");

        Assert.Equal("Contracts", args.Repository);
        Assert.Equal(12, args.EntryId);
        Assert.Equal("word", args.Application);
        Assert.Equal("abc", args.SharingKey);
        Assert.Equal(WebServiceOpenMode.ReadOnly, args.OpenMode);
        Assert.Equal("fr-FR", args.LanguageCode);
        Assert.Equal("checkout", args.Operation);
        // Url is the link without its query string.
        Assert.Equal("lfwa://web.example:8080/WebAccess/browse.aspx", args.Url);
        Assert.Equal("abc|xyz", args.Queries["K"]);
    }

    [Fact]
    public void DiffNeedsTwoVersionsAndOtherOperationsAnOfficeApplication()
    {
        // With op=diff the mode stays Default although mode=edit is given, and no application is
        // required.
        var diff = WebServiceArguments.ProcessUrl("lfwa://web/?r=R&d=5&op=diff&v1=1&v2=2&mode=edit");
        Assert.Equal(2, diff.Version2);
        Assert.Equal(WebServiceOpenMode.Default, diff.OpenMode);
        Assert.Null(diff.Application);

        // A diff without v2 fails with the resource message for an invalid link, not a parse
        // error.
        var missingVersion = Assert.Throws<Exception>(() => WebServiceArguments.ProcessUrl("lfwa://web/?r=R&d=5&op=diff&v1=1"));
        Assert.Equal(Obnevio.OfficePlugin.Resource.Properties.Resources.ERROR_INVALID_LFWA_PROTOCOL, missingVersion.Message);
        // "Word" with a capital W is refused, while "word" is accepted.
        Assert.Throws<Exception>(() => WebServiceArguments.ProcessUrl("lfwa://web/?r=R&d=5&t=Word"));
        Assert.Throws<Exception>(() => WebServiceArguments.ProcessUrl("lfwa://web/?d=5&t=word"));
        Assert.Throws<FormatException>(() => WebServiceArguments.ProcessUrl("lfwa://web/?r=R&d=five&t=word"));
    }
}
