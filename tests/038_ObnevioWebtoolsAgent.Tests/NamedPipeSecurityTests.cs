using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Obnevio.WebtoolsAgent.Tests
{
    public class NamedPipeSecurityTests
    {
        private static readonly string OwnExe = Process.GetCurrentProcess().MainModule.FileName;

        [Fact]
        public void ProcessIdZero_IsRefused_UnlessClientSecurityIsDisabled()
        {
            var security = new NamedPipeSecurity();
            // Process id 0 is refused when client security is on, even with an empty list. With
            // security disabled, it passes.
            Assert.False(security.CheckValidClientProcess(0, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string>() }));
            Assert.True(security.CheckValidClientProcess(0, new NamedPipeSecuritySettings { DisableClientSecurity = true }));
        }

        [Fact]
        public void AllowList_AllowsOnlyTheListedExecutable()
        {
            var security = new NamedPipeSecurity();
            int pid = Process.GetCurrentProcess().Id;
            // A folder of the executable does not match, only its full path. Spaces and quotes
            // around a list entry are ignored.
            Assert.False(security.CheckValidClientProcess(pid, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string> { Path.GetDirectoryName(OwnExe) } }));
            Assert.True(security.CheckValidClientProcess(pid, new NamedPipeSecuritySettings { ClientApplicationAllowList = new List<string> { " \"" + OwnExe + "\" " } }));
        }
    }
}
