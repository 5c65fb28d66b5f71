using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Obnevio.BatchProcessor.ComponentModel;

namespace Obnevio.BatchProcessor.Runtime
{
    /// <summary>
    /// A log file writer that also handles drawing the log file data on screen
    /// </summary>
    public class OutputLogWriter : FileStream, IOutputView, IOutputMessageView
    {
        private string path;
        private MessageWrittenCallback callback;
        private Encoding encoding = Encoding.UTF8;

        protected OutputLogWriter(string logFilePath, MessageWrittenCallback callback)
            : base(logFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite, 8192, true)
        {
            path = logFilePath;
            this.callback = callback;
        }

        /// <summary>
        /// Get or sets a file path.
        /// </summary>
        /// <value>System returned path.</value>
        public string FilePath
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Creates an instance of the OutputLogWriter class.
        /// </summary>
        /// <param name="file">A full file path</param>
        /// <param name="callback">Callback invoked when a message is written.</param>
        /// <returns>A new instance of the OutputLogWriter class with the specified
        /// <see cref="OutputLogWriter.FilePath"/>.</returns>
        public static OutputLogWriter Create(string file, MessageWrittenCallback callback)
        {
            // For a bare file name the directory is empty, and Directory.Exists returns false for
            // it, so CreateDirectory would then throw.
            string dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return new OutputLogWriter(file, callback);
        }

        /// <inheritdoc/>
        public void AddMessage(OutputMessage message)
        {
            if (message != null)
            {
                InternalWriteMessage(message.Message, message.Type);
            }
        }

        /// <inheritdoc/>
        public void AddMessages(IEnumerable<OutputMessage> messages)
        {
            // Unlike AddMessage, null entries are not skipped here and will throw.
            foreach (OutputMessage message in messages)
            {
                InternalWriteMessage(message.Message, message.Type);
            }
        }

        /// <inheritdoc/>
        public void Write(string message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        /// <inheritdoc/>
        public void Write(IEnumerable<string> message)
        {
            InternalWriteMessage(message, OutputMessageType.Information);
        }

        /// <inheritdoc/>
        public bool ContainsText
        {
            // The file writer keeps no text in memory, so the view members below report nothing
            // and do nothing.
            get { return false; }
        }

        /// <inheritdoc/>
        public bool AutoShowEnabled
        {
            get { return false; }
            set { }
        }

        /// <inheritdoc/>
        public bool SaveToText()
        {
            return false;
        }

        /// <inheritdoc/>
        public void Clear()
        {
        }

        /// <inheritdoc/>
        public void Save(string filename)
        {
        }

        /// <inheritdoc/>
        public void Load(string filename)
        {
        }

        #region IBackendItem Members (a log file has no window)

        public string Title { get; set; }

        public string Description { get; set; }

        public System.Drawing.Image Image
        {
            get { return null; }
        }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        public bool Visible
        {
            get { return false; }
            set { }
        }

        public System.Windows.Forms.Control Control
        {
            get { return null; }
        }

        public string Key
        {
            get { return path; }
        }

        public event Obnevio.UI.TitleChangedEventHandler TitleChanged { add { } remove { } }

        public event Obnevio.UI.DescriptionChangedEventHandler DescriptionChanged { add { } remove { } }

        public event EventHandler VisibleChanged { add { } remove { } }

        #endregion

        /// <summary>
        /// Writes a message to the output log.
        /// </summary>
        /// <param name="message">Message to write.</param>
        /// <param name="type">The output message type</param>
        private void InternalWriteMessage(string message, OutputMessageType type)
        {
            // Appends exactly one newline unless the message already ends with one, so "a" is
            // written as "a\r\n" and "a\r\n" is left as is; a null message throws here.
            byte[] bytes = encoding.GetBytes(message.EndsWith(Environment.NewLine) ? message : message + Environment.NewLine);
            // Synchronous write, so the callback below sees the message only after it reached the
            // stream buffer.
            Write(bytes, 0, bytes.Length);
            if (callback != null)
            {
                // The callback receives the message without the added newline.
                callback.Invoke(message, type);
            }
        }

        /// <summary>
        /// Writes a message to the output log.
        /// </summary>
        /// <param name="message">Message to write.</param>
        /// <param name="type">The output message type</param>
        private void InternalWriteMessage(IEnumerable<string> message, OutputMessageType type)
        {
            foreach (string msg in message)
            {
                InternalWriteMessage(msg, type);
            }
        }

        /// <summary>
        /// Expects AsyncState to be the nested AsyncCallback carrying the message, which is
        /// reported before EndWrite completes the write.
        /// </summary>
        private void EndLogWrite(IAsyncResult result)
        {
            AsyncCallback callback = (AsyncCallback)result.AsyncState;
            if (callback != null && this.callback != null)
            {
                this.callback.Invoke(callback.Message, callback.Type);
            }
            this.EndWrite(result);
        }

        private class AsyncCallback
        {
            public AsyncCallback(string message, OutputMessageType type)
            {
                Message = message;
                Type = type;
            }

            public OutputMessageType Type { get; set; }

            public string Message { get; set; }
        }
    }
}
