using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using Interop.BPINTERFACES10Lib;
using Obnevio.BatchProcessor.ComponentModel;
using Obnevio.Project;
using Obnevio.Project.Data;
using Obnevio.QuickFields.Processes.Runtime;
using Xunit;

namespace Obnevio.QuickFields.Processes.Runtime.Tests
{
    public class ProcessesRuntimeTests
    {
        [Fact]
        public void TokenAssignerAddsTheTokensTheProxyConfiguredWithTheirTokensResolved()
        {
            TokenManager tokens = new TokenManager("Batch");
            tokens.GetToken("Batch").TokenValueEx = "7";
            IBPProcessEx assigner = (IBPProcessEx)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAssigner.BPProcessEx.1"));

            // as the proxy publishes it
            assigner.LoadProperties(Markup("<Process Name=\"Assign\"><AssignedTokens>"
                + "<CreateToken IsMultivalued=\"False\" UpdateExistingTokens=\"False\" AppendValues=\"False\"><Name>Invoice</Name><ProcessName>Assign</ProcessName>"
                + "<TokenValues><TokenValue>INV-%(Batch)</TokenValue></TokenValues></CreateToken>"
                + "<CreateToken IsMultivalued=\"False\" UpdateExistingTokens=\"True\" AppendValues=\"False\"><Name>Batch</Name><ProcessName>Assign</ProcessName>"
                + "<TokenValues><TokenValue>8</TokenValue></TokenValues></CreateToken>"
                + "</AssignedTokens></Process>"));
            Assert.True(assigner.Process(new Context(tokens)));

            Assert.Equal("INV-7", tokens.GetToken("Invoice").TokenValue);
            Assert.Equal("8", tokens.GetToken("Batch").TokenValue);
            // Batch was updated in place
            Assert.Single(tokens.Added);
        }

        [Fact]
        public void TokenAggregatorCollectsEachPagesValueIntoOneMultivalueToken()
        {
            TokenManager tokens = new TokenManager("Amount");
            IBPProcessEx aggregator = (IBPProcessEx)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAggregator.BPProcessEx.1"));
            aggregator.LoadProperties(Markup("<Process Name=\"Amounts\"><TokenCapture>%(Amount)</TokenCapture></Process>"));

            tokens.GetToken("Amount").TokenValueEx = "10";
            // Each Process call stands for one page; Context has no page set, and
            // PageRange.InRange always returns true.
            Assert.True(aggregator.Process(new Context(tokens)));
            tokens.GetToken("Amount").TokenValueEx = "20";
            Assert.True(aggregator.Process(new Context(tokens)));

            Assert.Equal(new object[] { "10", "20" }, (object[])tokens.GetToken("Amounts").TokenValueEx);
            // the second page adds to the token the first created
            Assert.Single(tokens.Added);
        }

        [Fact]
        public void TokenAssignerReloadsTheAssignmentsItSaved()
        {
            TokenManager tokens = new TokenManager();
            IBPProcessEx assigner = (IBPProcessEx)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAssigner.BPProcessEx.1"));
            assigner.LoadProperties(Markup("<Process Name=\"Assign\"><AssignedTokens>"
                + "<CreateToken IsMultivalued=\"False\" UpdateExistingTokens=\"False\" AppendValues=\"False\"><Name>Invoice</Name><ProcessName>Assign</ProcessName>"
                + "<TokenValues><TokenValue>INV-1</TokenValue></TokenValues></CreateToken>"
                + "</AssignedTokens></Process>"));

            IBPProcessEx reloaded = (IBPProcessEx)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAssigner.BPProcessEx.1"));
            reloaded.LoadProperties(Saved(assigner, "Assign"));
            Assert.True(reloaded.Process(new Context(tokens)));

            Assert.Equal("INV-1", tokens.GetToken("Invoice").TokenValue);
        }

        [Fact]
        public void TokenAggregatorReloadsTheTokenItCapturesAndItsPageRange()
        {
            TokenManager tokens = new TokenManager("Amount");
            IBPProcessEx aggregator = (IBPProcessEx)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAggregator.BPProcessEx.1"));
            // The range is only checked as kept after reload. InRange here accepts every page, so
            // the capture still runs.
            aggregator.LoadProperties(Markup("<Process Name=\"Amounts\"><PageRange Range=\"2-3\" /><TokenCapture>%(Amount)</TokenCapture></Process>"));

            // Cast to BPProcess to reach GetPageRange, which IBPProcessEx does not expose.
            BPProcess reloaded = (BPProcess)Activator.CreateInstance(LicensedCOMBuilder.GetTypeFromProgID("TokenAggregator.BPProcessEx.1"));
            ((IBPProcessEx)reloaded).LoadProperties(Saved(aggregator, "Amounts"));
            tokens.GetToken("Amount").TokenValueEx = "10";
            Assert.True(((IBPProcessEx)reloaded).Process(new Context(tokens)));

            Assert.Equal("2-3", reloaded.GetPageRange().Range);
            Assert.Equal(new object[] { "10" }, (object[])tokens.GetToken("Amounts").TokenValueEx);
        }

        private static IBPXMLMarkup Markup(string xml)
        {
            BPXMLMarkup markup = new BPXMLMarkup();
            markup.SetDocument(xml);
            return markup;
        }

        // the settings a process saves, in the Process element the engine keeps them in
        private static IBPXMLMarkup Saved(IBPProcessEx process, string name)
        {
            BPXMLMarkup markup = new BPXMLMarkup();
            markup.WriteStartElement("Process", null);
            markup.WriteAttribute("Name", name);
            process.SaveProperties(markup);
            markup.WriteEndElement();
            return Markup(markup.GetDocument());
        }

        /// <summary>The licensed ProgIDs the design-time proxies (and the session's identifications) create;
        /// the token aggregator and assigner carry no licence check (the jobs below create them).</summary>
        [Theory]
        [InlineData("AutoAnnotate.BPProcessEx.1", typeof(AutoAnnotate))]
        [InlineData("Conditional.BPProcessEx.1", typeof(ConditionalProcess))]
        [InlineData("CustomProcess.BPProcessEx.1", typeof(CustomProcess))]
        [InlineData("FixedAnnotation.BPProcessEx.1", typeof(FixedAnnotation))]
        [InlineData("Lookup.BPProcessEx.1", typeof(LookupProcess))]
        [InlineData("PatternMatching.BPProcessEx.1", typeof(PatternMatchingProcess))]
        [InlineData("TextIdentification.BPProcessEx.1", typeof(TextIdentificationProcess))]
        [InlineData("TokenSubstitution.BPProcessEx.1", typeof(TextSubstitutionProcess))]
        [InlineData("TokenIdentifier.BPProcessEx.1", typeof(TokenIdentifier))]
        [InlineData("TokenVerification.BPProcessEx.1", typeof(TokenVerificationProcess))]
        public void ProxyProgIdFindsItsProcessAndTheLicenceRefusesAHostThatIsNotObnevios(string progId, Type process)
        {
            // GetTypeFromProgID only finds the type; nothing is created, so no licence check runs
            // at this point.
            Type found = LicensedCOMBuilder.GetTypeFromProgID(progId);

            Assert.NotNull(found);
            Assert.True(process.IsAssignableFrom(found));
            // The test host is not published by Obnevio and has no BPDev.lic beside it.
            TargetInvocationException refused = Assert.Throws<TargetInvocationException>(() => Activator.CreateInstance(found));
            Assert.IsType<LicenseException>(refused.InnerException);
        }

        [Fact]
        public void LookupRunsOnlyOnceEveryTokenOfItsCriteriaExists()
        {
            Criteria criteria = new Criteria();
            criteria.Table = new Table("people");
            criteria.Add(new Criterion(new Column("city"), "%(City)"));
            criteria.Add(new Criterion(new Column("name"), "%(First) %(Last)"));
            LookupAdapter adapter = new LookupAdapter(criteria, new SourceInformation());

            // Last is missing, so the criterion built from First and Last cannot be resolved yet.
            Assert.False(adapter.ShouldExecute(new TokenManager("City", "First")));
            Assert.True(adapter.ShouldExecute(new TokenManager("City", "First", "Last")));
        }

        // The engine's side of a run, as far as the processes use it: its token class (found by
        // its ProgID, as the engine's would be), page range, token list, document and context.

        [ProgId("BPObjects10.BPToken.1")]
        public class Token : IBPToken
        {
            public string XML { get { return string.Empty; } }
            public string Name { get; set; }
            public int TokenType { get; set; }
            public BPTokenDataType DataType { get; set; }
            public object TokenValueEx { get; set; }
            public BPTokenVerificationStatus VerificationStatus { get; set; }

            public string TokenValue
            {
                // A null value reads as an empty string.
                get { return Convert.ToString(TokenValueEx); }
                set { TokenValueEx = value; }
            }
        }

        [ProgId("BPObjects10.BPPageRange.1")]
        public class PageRange : IBPPageRange
        {
            public string XML { get { return string.Empty; } }
            public string Range { get; set; }

            public bool InRange(int lPageNumber)
            {
                return true;
            }
        }

        private class TokenManager : IBPTokenManager
        {
            // token names are matched without regard to case, as the resolver asks with upper-case names
            private readonly Dictionary<string, IBPToken> tokens = new Dictionary<string, IBPToken>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Holds only tokens the process adds, not the ones made by the constructor. Tests
            /// count it to tell an update in place from a new token.
            /// </summary>
            public readonly List<IBPToken> Added = new List<IBPToken>();

            public TokenManager(params string[] names)
            {
                foreach (string name in names)
                {
                    tokens[name] = new Token { Name = name, TokenValueEx = string.Empty };
                }
            }

            public string XML { get { return string.Empty; } }

            public bool IsToken(string Name)
            {
                return tokens.ContainsKey(Name);
            }

            public IBPToken GetToken(object varIndexorName)
            {
                // An unknown name throws KeyNotFoundException instead of returning null.
                return tokens[(string)varIndexorName];
            }

            public void AddToken(IBPToken pToken)
            {
                // Adding under an existing name replaces that token and is still recorded in
                // Added.
                tokens[pToken.Name] = pToken;
                Added.Add(pToken);
            }

            public void AddTokenFast(IBPToken pToken)
            {
                AddToken(pToken);
            }
        }

        private class Document : IBPDocumentEx
        {
            private readonly IBPTokenManager tokens;

            public Document(IBPTokenManager tokens)
            {
                this.tokens = tokens;
            }

            public string XML { get { return string.Empty; } }

            public IBPTokenManager GetTokenManager()
            {
                return tokens;
            }

            public IBPStatusMessages GetStatusMessages()
            {
                return null;
            }
        }

        private class Context : IBPContext
        {
            private readonly IBPTokenManager tokens;

            public Context(IBPTokenManager tokens)
            {
                this.tokens = tokens;
                Document = new Document(tokens);
            }

            public string XML { get { return string.Empty; } }
            public IBPPageEx Page { get; set; }
            public IBPDocumentEx Document { get; set; }
            public string DocumentID { get; set; }

            public string this[string Name]
            {
                get { return string.Empty; }
                set { }
            }

            public IBPTokenManager GetTokenManager()
            {
                return tokens;
            }
        }
    }
}
