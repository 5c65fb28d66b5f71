using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Obnevio.OfficePlugin.Connector.LFSOWrapper;
using Obnevio.WebAccess.ClientLib;
using Obnevio.WebAccess.ClientLib.WebAccess;
using Xunit;

public class MetadataTests
{
    /// <summary>
    /// Builds one OPFieldValue that always has FieldId 0 and an xsd:string value. Name, type and
    /// value are inserted without escaping, so they must already be valid XML text.
    /// </summary>
    static string Field(string name, string type, string value)
    {
        return "<OPFieldValue><FieldId>0</FieldId><FieldName>" + name + "</FieldName><FieldType>" + type + "</FieldType><FieldValue><anyType xsi:type=\"xsd:string\">" + value + "</anyType></FieldValue></OPFieldValue>";
    }

    [Fact]
    public void ReadValuesAreNormalisedByFieldType()
    {
        // Each field checks one rule. The Date "03/05/2024" is read month first and returns as
        // "2024-03-05T00:00:00.0000000". The Numeric "1,250.50" loses its grouping and becomes
        // "1250.50". The Short "many" cannot be parsed and becomes "".
        string metadata = "<Success>true</Success><ResultMetadata><EmptyTemplate>false</EmptyTemplate><TemplateName>Contract</TemplateName><FieldValues>"
            + Field("Signed", "Date", "03/05/2024") + Field("Amount", "Numeric", "1,250.50") + Field("Pages", "Short", "many") + Field("Party", "String", "ACME")
            + "</FieldValues><TagValues><OPTagValue><TagName>Confidential</TagName><Comment>legal only</Comment></OPTagValue></TagValues></ResultMetadata>";
        using (var service = new SoapService((m, c) => metadata))
        {
            // With false, the constructor sends no sign-in, so the metadata call is the only
            // request.
            var client = new WebAccessClientLib(new CommonRepository { Name = "R", WAURL = service.Url }, false);

            CommonMetadataValue value = client.GetEntryMetadata(12);

            Assert.Equal("Contract", value.TemplateName);
            Assert.False(value.EmptyTemplate);
            Assert.Equal(new object[] { "2024-03-05T00:00:00.0000000" }, value.FieldValues["Signed"]);
            Assert.Equal(new object[] { "1250.50" }, value.FieldValues["Amount"]);
            Assert.Equal(new object[] { "" }, value.FieldValues["Pages"]);
            Assert.Equal(new object[] { "ACME" }, value.FieldValues["Party"]);
            Assert.Equal("legal only", value.TagValues["Confidential"]);
        }
    }

    [Fact]
    public void WrittenMetadataCarriesOnlyThePartsItsOptionsName()
    {
        using (var service = new SoapService((m, c) => "<Success>true</Success>"))
        {
            var client = new WebAccessClientLib(new CommonRepository { Name = "R", WAURL = service.Url }, false);
            // Only Fields is named in Options, so TemplateName and TagValues are set here yet must
            // not be sent.
            var value = new CommonMetadataValue
            {
                Options = CommonMetadataOptions.Fields,
                TemplateName = "Contract",
                FieldValues = new Dictionary<string, object[]> { { "Party", new object[] { "ACME" } } },
                TagValues = new Dictionary<string, string> { { "Confidential", "" } }
            };

            client.SetEntryMetadata(12, value);

            XNamespace ns = SoapService.Ns;
            var request = service.Requests.Single();
            Assert.Equal(SoapService.Ns + "SetEntryMetadata", request.Key);
            var sent = request.Value.Element(ns + "metadata");
            Assert.Equal("Fields", (string)sent.Element(ns + "Options"));
            Assert.Null(sent.Element(ns + "TemplateName"));
            Assert.Null(sent.Element(ns + "TagValues"));
            var field = sent.Element(ns + "FieldValues").Elements().Single();
            Assert.Equal("Party", (string)field.Element(ns + "FieldName"));
            Assert.Equal("ACME", field.Element(ns + "FieldValue").Elements().Single().Value);
        }
    }

    [Fact]
    public void ListValuesTakeASequenceDrawnFromTheirOwnValues()
    {
        var field = new CommonField(1, "Status") { ListValues = new[] { "Open", "Paid", "Closed" } };

        // The new value is a deferred query over the property's own current value. The assert
        // holds only if the setter keeps a snapshot rather than a query that reads the property
        // back.
        field.ListValues = field.ListValues.Where(v => v != "Closed");

        Assert.Equal(new[] { "Open", "Paid" }, field.ListValues);
    }
}
