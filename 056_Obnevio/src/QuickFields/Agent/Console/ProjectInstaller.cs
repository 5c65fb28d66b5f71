/*
 * Lets installer tools find and run this SnapInInstaller, which registers the snap-in.
 */
using System;
using Microsoft.ManagementConsole;
using System.ComponentModel;

namespace Obnevio.QuickFields.Agent.Console
{
    [RunInstaller(true)]
    public class ProjectInstaller : SnapInInstaller
    {
        public ProjectInstaller()
            : base()
        {
        }
    }
}
