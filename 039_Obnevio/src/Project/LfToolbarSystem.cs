using System;
using System.Collections.Generic;
using System.Threading;
using Obnevio.ComponentModel;

namespace Obnevio.Project
{
    /// <summary>
    /// The toolbars of the application's frames by id, and the idle update: while running, a
    /// background thread brings the state of every toolbar and update item up to date a few
    /// times a second.
    /// </summary>
    public class LfToolbarSystem
    {
        private const int UpdateInterval = 250;

        private static Thread idleUpdateThread;
        private readonly Dictionary<string, LfToolbar> frameToolbars = new Dictionary<string, LfToolbar>();
        private readonly List<IAsyncUpdate> updateItems = new List<IAsyncUpdate>();
        private readonly object sync = new object();
        private volatile bool running;

        /// <summary>
        /// The thread that runs the idle updates; null while none runs.
        /// </summary>
        public static Thread IdleUpdateThread
        {
            get { return idleUpdateThread; }
        }

        public bool IsRunning
        {
            get { return running; }
        }

        public void AddFrameToolbar(string id, LfToolbar toolbar)
        {
            lock (sync)
            {
                frameToolbars[id] = toolbar;
            }
        }

        public LfToolbar GetFrameToolbar(string id)
        {
            lock (sync)
            {
                LfToolbar toolbar;
                frameToolbars.TryGetValue(id, out toolbar);
                return toolbar;
            }
        }

        public List<string> GetFrameToolbarIDs()
        {
            lock (sync)
            {
                return new List<string>(frameToolbars.Keys);
            }
        }

        public void RemoveFrameToolbar(string id)
        {
            lock (sync)
            {
                frameToolbars.Remove(id);
            }
        }

        /// <summary>
        /// Adds an item that is updated with the toolbars.
        /// </summary>
        public void AddUpdateItem(IAsyncUpdate item)
        {
            lock (sync)
            {
                if (!updateItems.Contains(item))
                {
                    updateItems.Add(item);
                }
            }
        }

        public void RemoveUpdateItem(IAsyncUpdate item)
        {
            lock (sync)
            {
                updateItems.Remove(item);
            }
        }

        /// <summary>
        /// Disables every item of every toolbar, until the next update enables them again.
        /// </summary>
        public void DisableAll()
        {
            foreach (LfToolbar toolbar in Toolbars())
            {
                foreach (LfToolbarItem item in toolbar.Items)
                {
                    if (item.InterfaceItem != null)
                    {
                        item.InterfaceItem.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Starts the idle update thread.
        /// </summary>
        public void Start()
        {
            if (running)
            {
                return;
            }
            running = true;
            idleUpdateThread = new Thread(new ThreadStart(Run));
            idleUpdateThread.IsBackground = true;
            idleUpdateThread.Name = "Toolbar idle update";
            idleUpdateThread.Start();
        }

        /// <summary>
        /// Stops the idle update thread.
        /// </summary>
        public void Stop()
        {
            running = false;
            Thread thread = idleUpdateThread;
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join(2 * UpdateInterval);
            }
            idleUpdateThread = null;
        }

        private List<LfToolbar> Toolbars()
        {
            lock (sync)
            {
                return new List<LfToolbar>(frameToolbars.Values);
            }
        }

        private void Run()
        {
            while (running)
            {
                try
                {
                    foreach (LfToolbar toolbar in Toolbars())
                    {
                        toolbar.IdleUpdateToolbar();
                    }
                    List<IAsyncUpdate> items;
                    lock (sync)
                    {
                        items = new List<IAsyncUpdate>(updateItems);
                    }
                    foreach (IAsyncUpdate item in items)
                    {
                        item.IdleUpdate();
                    }
                }
                catch (Exception ex)
                {
                    BaseProject.TraceDebugError(ex);
                }
                Thread.Sleep(UpdateInterval);
            }
        }
    }
}
