using System;
using System.IO;
using System.Threading;
using CommandHandler;
using CommandHandler_1_1;
using NormenexLicensing;
using Xunit;

/// <summary>
/// Plays the licence-manager service: loads the handler in a domain of its own that reads the host's
/// config (CommandHandler_1_1.dll.config), and passes the program's commands to it.
/// </summary>
public class LicenseManagerHost : MarshalByRefObject
{
    /// <summary>
    /// The handler lives in the host domain. Calls from the test domain reach it through the
    /// MarshalByRefObject proxy.
    /// </summary>
    private IHandler handler;

    public void Load(string dataHome, bool restricted, bool oem)
    {
        // Environment variables belong to the whole process, not to one domain, so Stop has to put
        // the old value back.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHome);
        handler = new Handler_1_1(new Mutex(), restricted, oem);
    }

    public string Send(string command)
    {
        // Commands end with "<EOF>". The tests expect ErrnoIpc when it is missing.
        return handler.HandleCommand(command);
    }

    private static readonly string dataHomeBefore = Environment.GetEnvironmentVariable("XDG_DATA_HOME");

    /// <summary>Ends the host domain, removes its data and gives the process its own per-user data folder back.</summary>
    public static void Stop(AppDomain domain)
    {
        // The data folder is read before the unload, because a domain's data can't be read once it
        // is unloaded.
        string dataHome = (string)domain.GetData("dataHome");
        // Unloading first ends the handler's domain before its data folder is deleted.
        AppDomain.Unload(domain);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataHomeBefore);
        Directory.Delete(dataHome, true);
    }

    public static LicenseManagerHost Start(bool restricted, bool oem, out AppDomain domain)
    {
        string bin = Path.GetDirectoryName(typeof(LicenseManagerHost).Assembly.Location);
        // ConfigurationFile makes the new domain read the handler's config instead of the test
        // runner's.
        domain = AppDomain.CreateDomain("LicenseManagerService", null, new AppDomainSetup
        {
            ApplicationBase = bin,
            ConfigurationFile = Path.Combine(bin, "CommandHandler_1_1.dll.config"),
        });
        var host = (LicenseManagerHost)domain.CreateInstanceAndUnwrap(typeof(LicenseManagerHost).Assembly.FullName, typeof(LicenseManagerHost).FullName);
        // Keeping the folder in the domain's data lets Stop find it from the domain alone.
        domain.SetData("dataHome", Path.Combine(Path.GetTempPath(), "lm-" + Guid.NewGuid().ToString("N")));
        host.Load((string)domain.GetData("dataHome"), restricted, oem);
        return host;
    }
}

public class LicenseManagerHostTests
{
    [Fact]
    public void HostSendsCommands_LicenceIsRefused()
    {
        string licence = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".lcx");
        // The signature is not a valid one, so SL must answer INVALID_LICENSE_SIGNATURE.
        File.WriteAllText(licence, "<License serial=\"QF-0001\" product=\"QuickFields\" version=\"11\" type=\"Full\">"
            + "<Feature>DontCall</Feature><Feature>OCR</Feature><Signature>AAAA</Signature></License>");
        AppDomain domain;
        var host = LicenseManagerHost.Start(true, false, out domain);
        try
        {
            using (new LicenseServer("http://localhost:18731/"))
            {
                Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.INVALID_LICENSE_SIGNATURE), host.Send("SL " + licence + "<EOF>"));
                Assert.Equal("1.1<EOF>", host.Send("GV<EOF>"));
                Assert.StartsWith("0", host.Send("SP P=QuickFields,V=11.0<EOF>"));
                // GF takes a feature's CRC32 in hex. OCR comes only from the refused licence, so
                // the answer is invalid.
                Assert.Equal("invalid<EOF>", host.Send("GF " + LicenseHelper.GetCRC32Value("OCR").ToString("X") + "<EOF>"));
                Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.NltestConnectFail), host.Send("TC false:AA==:0:false:AA==:AA==:<EOF>"));
                // The EK reply is 12 characters once the terminator is removed.
                Assert.Equal(12, host.Send("EK oem-key<EOF>").Replace("<EOF>", "").Length);
                Assert.Equal("EXIST<EOF>", host.Send("GL check<EOF>"));
                Assert.Contains("signature", host.Send("GL<EOF>"));
            }
        }
        finally
        {
            LicenseManagerHost.Stop(domain);
            File.Delete(licence);
        }
    }

    [Fact]
    public void CommandRules_RefuseOutOfTurnAndMalformedCommands()
    {
        AppDomain domain;
        var restricted = LicenseManagerHost.Start(true, false, out domain);
        try
        {
            // A restricted host refuses IL with ErrnoPermission.
            Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoPermission), restricted.Send("IL <License/><EOF>"));
            Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoReceive), restricted.Send("ZZ<EOF>"));
            Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoProductInvalid), restricted.Send("SP V=11<EOF>"));
            Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoIpc), restricted.Send("GV"));

        }
        finally
        {
            // The first domain is stopped before the second starts, so the variable is restored
            // before the next Load sets it again.
            LicenseManagerHost.Stop(domain);
        }
        var oem = LicenseManagerHost.Start(true, true, out domain);
        try
        {
            // With oem set and no licence, GV answers ErrnoNoLicense instead of the version.
            Assert.Equal(ErrorCodeExtension.ToErrorString(ErrorCode.ErrnoNoLicense), oem.Send("GV<EOF>"));
        }
        finally
        {
            LicenseManagerHost.Stop(domain);
        }
    }
}
