using System.Collections.Generic;
using Obnevio.OfficePlugin.Base;
using Xunit;

public class DocIdentityTests
{
    [Fact]
    public void EachIdentityIsItsOwnKeyWhateverItsFlags()
    {
        var first = new DocIdentity();
        var second = new DocIdentity();
        // The keys are added before their flags change, so the later lookup shows that equality
        // and hashing do not depend on flags.
        var open = new Dictionary<DocIdentity, string> { { first, "Lease.docx" }, { second, "Offer.docx" } };

        first.PendingSave = true;
        first.VersionComment = "signed";
        first.FilterIndex = 3;

        Assert.NotEqual(first, second);
        Assert.Equal("Lease.docx", open[first]);
        Assert.Contains("PendingSave=True;", first.ToString());
        Assert.StartsWith("DocIdentity:", first.ToString());
    }

    [Fact]
    public void ClearingChangesFromOpenAlsoClearsChangesSinceLastSave()
    {
        var doc = new DocIdentity();
        doc.HasChangesFromLastSuccessSave = true;

        // Setting the flag to true leaves the since-save flag alone. Only false clears both.
        doc.HasChangesFromOpen = true;
        Assert.True(doc.HasChangesFromLastSuccessSave);

        doc.HasChangesFromOpen = false;
        Assert.False(doc.HasChangesFromOpen);
        Assert.False(doc.HasChangesFromLastSuccessSave);
    }
}
