/*
 * Carries one pipe command: its name and request parameters, which are set at construction, plus a
 * Response dictionary that stays null until something assigns it.
 */
using Obnevio.WebtoolsAgent.CommonUtil;
using System;
using System.Collections.Generic;
using Win32 = Microsoft.Win32;

namespace Obnevio.WebtoolsAgent
{
    public class PipeMsgEventArgs : EventArgs
    {
        public string CommandName { get; set; }
        public Dictionary<string, string> RequestParams { get; set; }
        public Dictionary<string, string> Response { get; set; }

        public PipeMsgEventArgs(string commandName, Dictionary<string, string> requestParams)
        {
            this.CommandName = commandName;
            this.RequestParams = requestParams;
        }
    }
}
