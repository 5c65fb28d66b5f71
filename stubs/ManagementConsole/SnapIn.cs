// Plain stand-in for MMC 3.0 (Microsoft.ManagementConsole): the snap-in base class, its image lists, the console
// it shows dialogs through, and its installer. Written from the Agent console snap-in's use; MMC is a Windows host program, not served.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.ManagementConsole.Advanced;
using Microsoft.ManagementConsole.Internal;
using Microsoft.Win32;

namespace Microsoft.ManagementConsole
{
    /// <summary>
    /// A snap-in: its console tree (RootNode), its images, and the callbacks the console host makes at start
    /// (OnInitialize) and at the end (OnShutdown).
    /// </summary>
    public abstract class SnapIn
    {
        private readonly SnapInImageList smallImages = new SnapInImageList();
        private readonly SnapInImageList largeImages = new SnapInImageList();
        private readonly ConsoleDialogHost console;
        private ScopeNode rootNode;

        protected SnapIn()
        {
            this.console = new ConsoleDialogHost(this);
        }

        public SnapInImageList SmallImages
        {
            get { return this.smallImages; }
        }

        public SnapInImageList LargeImages
        {
            get { return this.largeImages; }
        }

        public ScopeNode RootNode
        {
            get { return this.rootNode; }
            set
            {
                if (this.rootNode != null)
                    this.rootNode.OwnerSnapIn = null;
                this.rootNode = value;
                if (value != null)
                    value.OwnerSnapIn = this;
            }
        }

        /// <summary>Gets the console, which shows the snap-in's dialogs and message boxes.</summary>
        public ConsoleDialogHost Console
        {
            get { return this.console; }
        }

        /// <summary>The console platform that carries out commands; set by the host.</summary>
        internal ISnapInPlatform SnapInPlatform { get; set; }

        /// <summary>The window the console shows the snap-in in; set by the host.</summary>
        internal Control HostWindow { get; set; }

        /// <summary>Runs the method on the console's thread, later.</summary>
        public IAsyncResult BeginInvoke(Delegate method, object[] args)
        {
            Control window = this.HostWindow;
            if (window != null && window.IsHandleCreated)
                return window.BeginInvoke(method, args);
            method.DynamicInvoke(args);
            return null;
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnShutdown(AsyncStatus status)
        {
        }

        internal void DoInitialize()
        {
            this.OnInitialize();
        }

        internal void DoShutdown(AsyncStatus status)
        {
            this.OnShutdown(status);
        }
    }

    /// <summary>The images of a snap-in, added as strips of square images side by side.</summary>
    public sealed class SnapInImageList
    {
        private readonly List<Image> images = new List<Image>();

        internal SnapInImageList()
        {
        }

        public Color TransparentColor { get; set; }

        /// <summary>Cuts the strip into squares as high as the strip and adds them in order.</summary>
        public void AddStrip(Image strip)
        {
            int size = strip.Height;
            if (size <= 0)
                return;
            for (int x = 0; x + size <= strip.Width; x += size)
            {
                Bitmap image = new Bitmap(size, size);
                using (Graphics g = Graphics.FromImage(image))
                    g.DrawImage(strip, new Rectangle(0, 0, size, size), new Rectangle(x, 0, size, size), GraphicsUnit.Pixel);
                this.images.Add(image);
            }
        }

        internal ImageList ToImageList(int size)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            list.ImageSize = new Size(size, size);
            list.TransparentColor = this.TransparentColor;
            foreach (Image image in this.images)
                list.Images.Add(image);
            return list;
        }
    }

    /// <summary>The console's side of a snap-in's dialogs: each is shown modal over the console window.</summary>
    public sealed class ConsoleDialogHost
    {
        private readonly SnapIn snapIn;
        private readonly Stack<Form> openDialogs = new Stack<Form>();

        internal ConsoleDialogHost(SnapIn snapIn)
        {
            this.snapIn = snapIn;
        }

        private IWin32Window Owner
        {
            get { return this.snapIn.HostWindow; }
        }

        public DialogResult ShowDialog(Form form)
        {
            this.openDialogs.Push(form);
            try
            {
                return this.Owner != null ? form.ShowDialog(this.Owner) : form.ShowDialog();
            }
            finally
            {
                this.openDialogs.Pop();
            }
        }

        public DialogResult ShowDialog(CommonDialog dialog)
        {
            return this.Owner != null ? dialog.ShowDialog(this.Owner) : dialog.ShowDialog();
        }

        public DialogResult ShowDialog(MessageBoxParameters parameters)
        {
            string caption = parameters.Caption ?? (this.snapIn.HostWindow != null ? this.snapIn.HostWindow.Text : string.Empty);
            return MessageBox.Show(this.Owner, parameters.Text, caption, parameters.Buttons, parameters.Icon, parameters.DefaultButton, parameters.Options);
        }

        /// <summary>Cancels the dialogs that are still open (the end of a modal loop).</summary>
        internal void EndModalLoop()
        {
            foreach (Form form in this.openDialogs.ToArray())
            {
                if (form.Visible)
                    form.DialogResult = DialogResult.Cancel;
            }
        }
    }

    /// <summary>
    /// Registers the snap-ins of its assembly with the console: each class with SnapInSettings gets a key under
    /// SOFTWARE\Microsoft\MMC\SnapIns\FX:{id} naming its type, file and texts; uninstall removes it.
    /// </summary>
    public class SnapInInstaller : Installer
    {
        private const string SnapInsKey = @"SOFTWARE\Microsoft\MMC\SnapIns";

        public override void Install(IDictionary stateSaver)
        {
            base.Install(stateSaver);
            foreach (KeyValuePair<Type, SnapInSettingsAttribute> snapIn in this.SnapIns())
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SnapInsKey + @"\FX:" + snapIn.Value.SnapInId))
                {
                    key.SetValue("Type", snapIn.Key.AssemblyQualifiedName);
                    key.SetValue("ApplicationBase", Path.GetDirectoryName(snapIn.Key.Assembly.Location));
                    key.SetValue("AssemblyName", snapIn.Key.Assembly.GetName().Name);
                    key.SetValue("NameString", snapIn.Value.DisplayName ?? snapIn.Key.Name);
                    key.SetValue("Description", snapIn.Value.Description ?? string.Empty);
                    key.SetValue("Provider", snapIn.Value.Vendor ?? string.Empty);
                }
            }
        }

        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            foreach (KeyValuePair<Type, SnapInSettingsAttribute> snapIn in this.SnapIns())
                Registry.LocalMachine.DeleteSubKeyTree(SnapInsKey + @"\FX:" + snapIn.Value.SnapInId, false);
        }

        private IEnumerable<KeyValuePair<Type, SnapInSettingsAttribute>> SnapIns()
        {
            foreach (Type type in this.GetType().Assembly.GetTypes())
            {
                if (!typeof(SnapIn).IsAssignableFrom(type))
                    continue;
                object[] settings = type.GetCustomAttributes(typeof(SnapInSettingsAttribute), false);
                if (settings.Length > 0)
                    yield return new KeyValuePair<Type, SnapInSettingsAttribute>(type, (SnapInSettingsAttribute)settings[0]);
            }
        }
    }
}
