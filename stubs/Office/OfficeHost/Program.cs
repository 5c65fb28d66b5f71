// Stand-in for the Office host: plays Office's part for one add-in, with the stand-in applications of the interop
// projects (a document is a file on disk). It creates the add-in class as Office would, connects it, asks for its
// ribbon, loads the ribbon (onLoad), opens the document, asks every ribbon callback about each control, clicks the
// controls named on the command line, stays running as Office does while the windows the add-in opened are open,
// saves and closes the document, and disconnects the add-in. No rendering.
//
//   OfficeHost <Word|Excel|PowerPoint|Outlook> <add-in.dll> <add-in class> [document] [control id to click ...]
//
// An add-in is either a COM add-in (Extensibility.IDTExtensibility2, ribbon through IRibbonExtensibility) or a bridge
// with the same calls taking the host alone (OnConnection(object), GetCustomUI(string), ...), called by name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Threading;
using System.Xml.Linq;
using Extensibility;
using Microsoft.Office.Core;
using Excel = Microsoft.Office.Interop.Excel;
using Outlook = Microsoft.Office.Interop.Outlook;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Word = Microsoft.Office.Interop.Word;

// The host's version, as Office's own program file carries it (16.0: Office 2016 and later); add-ins read it from the process.
[assembly: AssemblyFileVersion("16.0.0.0")]

namespace OfficeHost
{
    public static class Program
    {
        private static readonly string[] QueryCallbacks = { "getLabel", "getEnabled", "getVisible", "getSupertip", "getDescription", "getContent", "getImage" };

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: OfficeHost <Word|Excel|PowerPoint|Outlook> <add-in.dll> <add-in class> [document] [control id to click ...]");
                return 2;
            }
            HostApplication host = HostApplication.Create(args[0]);
            // Office's setup registers the path of its program (App Paths); add-ins find Office there
            using (Microsoft.Win32.RegistryKey appPath = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\" + host.ProgramFile))
                appPath.SetValue("", Assembly.GetEntryAssembly().Location);
            string document = args.Length > 3 ? args[3] : null;

            Assembly assembly = Assembly.LoadFrom(Path.GetFullPath(args[1]));
            Type type = assembly.GetType(args[2], true);
            object addIn = Activator.CreateInstance(type);
            AddIn connected = new AddIn(addIn, type.FullName);

            connected.Connect(host.Application);
            Console.WriteLine("connected: " + type.FullName + " in " + host.Name);

            string ribbonXml = connected.GetCustomUI(host.RibbonId);
            Console.WriteLine("ribbon: " + (ribbonXml == null ? "none" : ribbonXml.Length + " characters"));
            OfficeRibbonUI ribbonUI = new OfficeRibbonUI();
            XElement ribbon = string.IsNullOrEmpty(ribbonXml) ? null : XElement.Parse(ribbonXml);
            string onLoad = (string)ribbon?.Attribute("onLoad");
            if (onLoad != null)
                connected.Call(onLoad, ribbonUI);

            object context = document == null ? null : host.Open(document);
            Console.WriteLine("document: " + (context == null ? "none" : host.FullName(context)));
            object window = host.Active(context);

            List<XElement> controls = ribbon == null ? new List<XElement>()
                : ribbon.Descendants().Where(e => e.Attribute("id") != null).ToList();
            for (int c = 0; c < controls.Count; c++)
            {
                XElement control = controls[c];
                OfficeRibbonControl ribbonControl = new OfficeRibbonControl((string)control.Attribute("id"), window, (string)control.Attribute("tag"));
                foreach (string callback in QueryCallbacks)
                {
                    string method = (string)control.Attribute(callback);
                    if (method == null)
                        continue;
                    object value;
                    try
                    {
                        value = connected.Call(method, ribbonControl);
                    }
                    catch (TargetInvocationException e)
                    {
                        // Office leaves a control whose callback fails as it is and goes on with the others
                        Console.WriteLine("  " + ribbonControl.Id + " " + callback + ": error " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                        continue;
                    }
                    Console.WriteLine("  " + ribbonControl.Id + " " + callback + ": " + Show(value));
                    // a dynamic menu's content is ribbon XML of its own: its controls join the ribbon's
                    if (callback == "getContent" && value is string content && content.Length > 0)
                        controls.AddRange(XElement.Parse(content).DescendantsAndSelf().Where(e => e.Attribute("id") != null));
                }
            }

            for (int i = 4; i < args.Length; i++)
            {
                XElement control = controls.FirstOrDefault(c => (string)c.Attribute("id") == args[i]);
                string method = (string)control?.Attribute("onAction");
                if (method == null)
                {
                    Console.WriteLine("click " + args[i] + ": no such control with onAction");
                    continue;
                }
                connected.Call(method, new OfficeRibbonControl(args[i], window, (string)control.Attribute("tag")));
                Console.WriteLine("click " + args[i] + ": done");
            }
            if (args.Length > 4)
                RunWhileAddInWindowsOpen();
            Console.WriteLine("ribbon invalidated " + ribbonUI.InvalidateCount + " time(s)");

            if (context != null)
            {
                foreach (string line in host.Properties(context))
                    Console.WriteLine("  property " + line);
                host.Close(context);
            }
            connected.Disconnect();
            host.Quit();
            Console.WriteLine("disconnected");
            return 0;
        }

        /// <summary>
        /// Office's thread goes on running its message loop, here the dispatcher, through which the add-ins hand work
        /// from their own threads to Office's; until none of the add-ins' windows has been open for two seconds.
        /// </summary>
        private static void RunWhileAddInWindowsOpen()
        {
            Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
            int closed = 0;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
            timer.Tick += delegate
            {
                closed = System.Windows.Forms.Application.OpenForms.Count == 0 ? closed + 1 : 0;
                if (closed == 8)
                    dispatcher.InvokeShutdown();
            };
            timer.Start();
            Dispatcher.Run();
        }

        private static string Show(object value)
        {
            return value == null ? "(null)" : value is string || value is bool ? value.ToString() : value.GetType().Name;
        }
    }

    /// <summary>The add-in as Office sees it: a COM add-in, or a bridge whose calls are made by name.</summary>
    internal class AddIn
    {
        private readonly object instance;
        private readonly string progId;
        private Array custom = new object[0];

        public AddIn(object instance, string progId)
        {
            this.instance = instance;
            this.progId = progId;
        }

        public void Connect(object application)
        {
            if (instance is IDTExtensibility2 addIn)
            {
                addIn.OnConnection(application, ext_ConnectMode.ext_cm_Startup, new OfficeCOMAddIn(progId) { Connect = true }, ref custom);
                addIn.OnAddInsUpdate(ref custom);
                addIn.OnStartupComplete(ref custom);
            }
            else
            {
                Call("OnConnection", application);
                Call("OnStartupComplete");
            }
        }

        public string GetCustomUI(string ribbonId)
        {
            if (instance is IRibbonExtensibility ribbon)
                return ribbon.GetCustomUI(ribbonId);
            return Find("GetCustomUI") == null ? null : (string)Call("GetCustomUI", ribbonId);
        }

        public void Disconnect()
        {
            if (instance is IDTExtensibility2 addIn)
            {
                addIn.OnBeginShutdown(ref custom);
                addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            }
            else
            {
                Call("OnBeginShutdown");
                Call("OnDisconnection");
            }
        }

        /// <summary>Calls a public method by name; a ribbon onAction taking (control, pressed) gets pressed = true.</summary>
        public object Call(string name, params object[] args)
        {
            MethodInfo method = Find(name) ?? throw new MissingMethodException(instance.GetType().FullName, name);
            object[] values = method.GetParameters().Length == args.Length + 1 ? args.Concat(new object[] { true }).ToArray() : args;
            return method.Invoke(instance, values);
        }

        private MethodInfo Find(string name)
        {
            return instance.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name);
        }
    }

    /// <summary>One stand-in Office application, with the document calls the host makes on it.</summary>
    internal abstract class HostApplication
    {
        public abstract object Application { get; }
        public abstract string Name { get; }
        public abstract string RibbonId { get; }
        public abstract string ProgramFile { get; }
        public abstract object Open(string path);
        public abstract string FullName(object document);
        public abstract object Properties(object document, bool custom);
        public abstract void Close(object document);
        public virtual object Active(object document) { return document; }
        public virtual void Quit() { }

        public IEnumerable<string> Properties(object document)
        {
            foreach (DocumentProperty p in (DocumentProperties)Properties(document, true))
                yield return p.Name + " = " + p.Value;
        }

        public static HostApplication Create(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "word": return new WordHost();
                case "excel": return new ExcelHost();
                case "powerpoint": return new PowerPointHost();
                case "outlook": return new OutlookHost();
                default: throw new ArgumentException("Unknown Office application: " + name);
            }
        }
    }

    internal class WordHost : HostApplication
    {
        private readonly Word.ApplicationClass app = new Word.ApplicationClass { Visible = true };
        public override object Application { get { return app; } }
        public override string Name { get { return app.Name; } }
        public override string RibbonId { get { return "Microsoft.Word.Document"; } }
        public override string ProgramFile { get { return "winword.exe"; } }

        public override object Open(string path)
        {
            object file = path;
            return app.Documents.Open(ref file);
        }

        public override string FullName(object document) { return ((Word.Document)document).FullName; }
        public override object Properties(object document, bool custom) { return ((Word.Document)document).CustomDocumentProperties; }
        public override object Active(object document) { return document == null ? null : app.ActiveWindow; }

        public override void Close(object document)
        {
            Word.Document doc = (Word.Document)document;
            if (app.Documents.Cast<object>().Contains(doc))
            {
                object save = false;
                doc.Close(ref save);
            }
        }

        public override void Quit()
        {
            ((Word._Application)app).Quit();
        }
    }

    internal class ExcelHost : HostApplication
    {
        private readonly Excel.ApplicationClass app = new Excel.ApplicationClass { Visible = true };
        public override object Application { get { return app; } }
        public override string Name { get { return app.Name; } }
        public override string RibbonId { get { return "Microsoft.Excel.Workbook"; } }
        public override string ProgramFile { get { return "excel.exe"; } }
        public override object Open(string path) { return app.Workbooks.Open(path); }
        public override string FullName(object document) { return ((Excel.Workbook)document).FullName; }
        public override object Properties(object document, bool custom) { return ((Excel.Workbook)document).CustomDocumentProperties; }

        public override void Close(object document)
        {
            if (app.Workbooks.Cast<object>().Contains(document))
                ((Excel.Workbook)document).Close(false);
        }
    }

    internal class PowerPointHost : HostApplication
    {
        private readonly PowerPoint.ApplicationClass app = new PowerPoint.ApplicationClass { Visible = MsoTriState.msoTrue };
        public override object Application { get { return app; } }
        public override string Name { get { return app.Name; } }
        public override string RibbonId { get { return "Microsoft.PowerPoint.Presentation"; } }
        public override string ProgramFile { get { return "powerpnt.exe"; } }
        public override object Open(string path) { return app.Presentations.Open(path); }
        public override string FullName(object document) { return ((PowerPoint.Presentation)document).FullName; }
        public override object Properties(object document, bool custom) { return ((PowerPoint.Presentation)document).CustomDocumentProperties; }

        public override void Close(object document)
        {
            if (app.Presentations.Cast<object>().Contains(document))
                ((PowerPoint.Presentation)document).Close();
        }
    }

    /// <summary>Outlook: the document is a saved e-mail (.msg), or a text file whose first line is the subject and the rest the body; the e-mail is selected in the explorer.</summary>
    internal class OutlookHost : HostApplication
    {
        private readonly Outlook.ApplicationClass app = new Outlook.ApplicationClass();
        public override object Application { get { return app; } }
        public override string Name { get { return app.Name; } }
        public override string RibbonId { get { return "Microsoft.Outlook.Explorer"; } }
        public override string ProgramFile { get { return "outlook.exe"; } }

        public override object Open(string path)
        {
            Outlook.MailItemClass mail;
            if (path.EndsWith(".msg", StringComparison.OrdinalIgnoreCase))
                mail = new Outlook.MailItemClass(app, path);
            else
            {
                string[] lines = File.ReadAllLines(path);
                mail = new Outlook.MailItemClass(app)
                {
                    Subject = lines.FirstOrDefault(),
                    Body = string.Join(Environment.NewLine, lines.Skip(1)),
                    SenderName = Environment.UserName,
                    To = Environment.UserName
                };
            }
            app.Inbox.Add(mail);
            app.Selected.Add(mail);
            return mail;
        }

        public override string FullName(object document) { return ((Outlook.MailItem)document).Subject; }
        public override object Properties(object document, bool custom) { return new OfficeDocumentProperties(); }
        public override object Active(object document) { return document == null ? null : app.ActiveExplorer(); }
        public override void Close(object document) { }
        public override void Quit() { app.Exit(); }
    }
}
