using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.InteropServices;
using System.Threading;

namespace Obnevio.DocumentServices
{
    /// <summary>
    /// Represents a driver class that may be used to programmatically capture documents with the Obnevio Snapshot printer.
    /// </summary>
    public sealed class SnapshotDriver : IDisposable
    {
        /// <summary>
        /// Retrieves a collection of information on all Snapshot profiles configured on the current local machine.
        /// </summary>
        /// <returns>A collection of <see cref="SnapshotProfile"/> instances.</returns>
        public static IEnumerable<SnapshotProfile> GetLocalMachineProfiles()
        {
            return SnapshotProfile.GetProfiles(SnapshotProfileLocation.LocalMachine);
        }

        /// <summary>
        /// Retrieves a collection of information on all Snapshot profiles configured for the current user.
        /// </summary>
        /// <returns>A collection of <see cref="SnapshotProfile"/> instances.</returns>
        public static IEnumerable<SnapshotProfile> GetCurrentUserProfiles()
        {
            return SnapshotProfile.GetProfiles(SnapshotProfileLocation.CurrentUser);
        }


        /// <summary>
        /// These names are shared with the capture process, so both sides must agree on them; the
        /// Local prefix confines them to the current session.
        /// </summary>
        private const string SNAPSHOT_MUTEX = @"Local\LfSnapshotGPMutex";
        private const string SNAPSHOT_GPMAP = @"Local\LfSnapshotGPMap";
        private const string SNAPSHOT_DONE_EVENT = @"Local\LfSnapshotGPDoneEvt";

        private const string SNAPSHOT_KEY = @"SOFTWARE\Obnevio\Snapshot8";
        private const string SNAPSHOT_REG_PRINTER_NAME = "PrinterName";


        private Mutex mutex;
        private AutoResetEvent doneEvent;
        private MemoryMappedFile fileMap;
        private IntPtr printerHandle = IntPtr.Zero;
        private PRINTER_INFO_2 printerInfo2 = new PRINTER_INFO_2();
        private IntPtr pointerOfPrinterInfo = IntPtr.Zero;

        /// <summary>
        /// Gets the name of the printer that the driver is attached to.
        /// </summary>
        public string PrinterName
        {
            get;
            private set;
        }

        /// <summary>
        /// Attaches the driver to the first available Snapshot printer found on the system for its jobs using its current printer configuration.
        /// </summary>
        /// <exception cref="System.ComponentModel.Win32Exception">An instance of Snapshot is already running, so another printer instance cannot be attached to the driver.</exception>
        public void AttachToPrinter()
        {
            AttachToPrinter(null);
        }

        /// <summary>
        /// Attaches the driver to a specified Snapshot printer on the system for its jobs using its current printer configuration.
        /// </summary>
        /// <param name="printerName">Name of the printer to attach the driver to.</param>
        /// <exception cref="System.ComponentModel.Win32Exception">An instance of Snapshot is already running, so another printer instance cannot be attached to the driver.</exception>
        public void AttachToPrinter(string printerName)
        {
            if (string.IsNullOrEmpty(printerName))
            {
                // A null or empty name means search the local printers, then fall back to the
                // registry.
                printerName = FindLocalSnapshotPrinter();
            }
            if (string.IsNullOrEmpty(printerName))
                throw new Win32Exception(WIN32_ERROR.ERROR_UNKNOWN_PRINTER_DRIVER);
            OpenSnapshotPrinter(printerName);
        }

        /// <summary>
        /// Applies data preparation settings to the Snapshot driver.
        /// </summary>
        /// <param name="settings">Settings to be applied to the driver prior to printing.</param>
        /// <exception cref="System.InvalidOperationException">AttachToPrinter method has not been called prior to this method.</exception>
        public void PrepareBatch(SnapshotDriverSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException("settings");

            if (settings.Mode == SnapshotDriverWorkMode.BatchAndRepository ||
                settings.Mode == SnapshotDriverWorkMode.UIAndRepository)
            {
                // Repository modes need a folder path of 1 to 259 characters; the output directory
                // is not checked.
                if (settings.FolderPath == null || settings.FolderPath.Length < 1 || settings.FolderPath.Length > 259)
                    throw new ArgumentException("SnapshotDriverSettings.FolderPath must be set to a valid folder path with a length not to exceed 259 characters.", "settings");
            }
            else
            {
                // Directory modes need at least two characters, such as a drive letter and colon.
                if (settings.OutputDirectory == null || settings.OutputDirectory.Length < 2 || settings.OutputDirectory.Length > 259)    //2 for "C:"
                    throw new ArgumentException("SnapshotDriverSettings.OutputDirectory must be set to a valid path.", "settings");
            }

            if (settings.ProfileName != null && settings.ProfileName.Length > 259)
                throw new ArgumentException("The SnapshotDriverSettings.ProfileName property does not specify a valid Snapshot profile.", "settings");
            if (settings.DocumentName != null && settings.DocumentName.Length > 259)
                throw new ArgumentException("The SnapshotDriverSettings.DocumentName property must not exceed 259 characters in length.", "settings");

            // Checked after the settings so argument errors are reported even before attachment.
            if (printerHandle == IntPtr.Zero)
                throw new InvalidOperationException("SnapshotDriver must be attached to a valid Snapshot printer instance using AttachToPrinter before calling PrepareBatch.");
            // Releases handles left by a previous job before new ones are created for this job.
            CompleteBatch();

            LoadPrinterInfo2();

            // The first call with mode 0 only returns the size needed for the DEVMODE buffer.
            int buffSize = PrinterNativeMethods.DocumentProperties(IntPtr.Zero, printerHandle, printerInfo2.pPrinterName, IntPtr.Zero, IntPtr.Zero, 0);
            if (buffSize <= 0)
                throw new Win32Exception(Marshal.GetLastWin32Error());
            IntPtr buffer = Marshal.AllocHGlobal(buffSize);
            if (PrinterNativeMethods.DocumentProperties(IntPtr.Zero, printerHandle, printerInfo2.pPrinterName, buffer, IntPtr.Zero, 2) < 0) // 2 = DM_OUT_BUFFER
            {
                Marshal.FreeHGlobal(buffer);
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
            // The output buffer is freed unused; only the call's success is needed before editing
            // the DEVMODE held in printerInfo2.
            Marshal.FreeHGlobal(buffer);

            // The printer's DEVMODE is edited in place inside the PRINTER_INFO_2 buffer, then
            // written back with SetPrinter.
            BLACKICE_DEVMODE tempMode = (BLACKICE_DEVMODE)Marshal.PtrToStructure(printerInfo2.pDevMode, typeof(BLACKICE_DEVMODE));
            tempMode.BliceMode |= 128;  //basic blice engine
            tempMode.BliceMode &= 0xffe3d7ff;
            tempMode.LaunchFlags |= 13;
            // Zero leaves file names to automatic generation.
            tempMode.FileNameGenerationFlags = 0;  //automatic filename generation
            Marshal.StructureToPtr(tempMode, printerInfo2.pDevMode, false);

            // The descriptor is blanked only for the SetPrinter call and restored afterwards so
            // the stored copy stays intact.
            IntPtr _pSecD = printerInfo2.pSecurityDescriptor;
            printerInfo2.pSecurityDescriptor = IntPtr.Zero;     // since DocumentProperties sets the DEVMODE, the pSecurityDescriptor must not be set or else it will set the DEVMODE again
            Marshal.StructureToPtr(printerInfo2, pointerOfPrinterInfo, false);
            // The return value is not checked, so a failed update goes unnoticed here.
            PrinterNativeMethods.SetPrinter(printerHandle, 2, pointerOfPrinterInfo, 0);
            printerInfo2.pSecurityDescriptor = _pSecD;

            // Must run after SetPrinter so the shared area is ready before any print starts.
            AllocateArea(settings);
        }

        /// <summary>
        /// Ensures that any open mutex and event handles are closed between each print job.
        /// </summary>
        public void CompleteBatch()
        {
            // Safe to call repeatedly; each handle is disposed once and then nulled.
            if (mutex != null)
            {
                mutex.Close();
                mutex = null;
            }
            if (doneEvent != null)
            {
                // The native event handle was attached by hand, so it is disposed explicitly as
                // well as the event.
                if (doneEvent.SafeWaitHandle != null)
                    doneEvent.SafeWaitHandle.Dispose();
                doneEvent.Dispose();
                doneEvent = null;
            }
            if (fileMap != null)
            {
                fileMap.Dispose();
                fileMap = null;
            }
        }

        /// <summary>
        /// Blocks the main thread until a job is complete, or until a specified time-out interval elapses.
        /// </summary>
        /// <param name="timeout">The TimeSpan representing the number of milliseconds to wait, or 0 to wait indefinitely.</param>
        /// <returns>The exit status from the job. If the return message indicates an error, it was not thrown as an exception.</returns>
        /// <exception cref="System.ComponentModel.Win32Exception">The specified time-out interval elapsed without the job being completed.</exception>
        public SnapshotResult WaitForJob(TimeSpan timeout)
        {
            // No shared area means PrepareBatch was not called or CompleteBatch already ran.
            if (fileMap == null)
                throw new Win32Exception(WIN32_ERROR.ERROR_NO_DATA);  // batch context not valid
            // A TimeSpan of zero waits indefinitely, as the parameter text describes.
            if (!doneEvent.WaitOne(timeout == TimeSpan.Zero ? TimeSpan.FromMilliseconds(-1) : timeout))
                throw new Win32Exception(WIN32_ERROR.ERROR_TIMEOUT);
            // The event is manual-reset, so it must be reset here or the next wait would return at
            // once.
            doneEvent.Reset();
            // The mutex keeps the capture process from writing while the area is read and cleared.
            mutex.WaitOne();
            try
            {
                // The struct is copied through unmanaged memory because the view holds raw bytes,
                // not a marshaled struct.
                using (MemoryMappedViewAccessor view = fileMap.CreateViewAccessor())
                {
                    int size = Marshal.SizeOf(typeof(SnapshotDriverArea));
                    byte[] buffer = new byte[size];
                    view.ReadArray(0, buffer, 0, size);

                    IntPtr ptrToStructure = Marshal.AllocHGlobal(size);
                    Marshal.Copy(buffer, 0, ptrToStructure, size);
                    SnapshotDriverArea area = (SnapshotDriverArea)Marshal.PtrToStructure(ptrToStructure, typeof(SnapshotDriverArea));
                    Marshal.FreeHGlobal(ptrToStructure);
                    SnapshotResult result = new SnapshotResult();
                    result.EntryId = area.EntryId;
                    result.ErrorCode = area.ErrorCode;
                    result.ErrorMessage = area.ErrorMessage;
                    result.OutputListFile = area.ListFile;

                    // NULL-out return message fields so that future attempts to access them do not return the old message.
                    area.ErrorCode = 0;
                    area.ErrorMessage = "";
                    area.SnapshotProcessId = 0;
                    area.EntryId = 0;
                    area.ListFile = "";
                    ptrToStructure = Marshal.AllocHGlobal(size);
                    Marshal.StructureToPtr(area, ptrToStructure, false);
                    Marshal.Copy(ptrToStructure, buffer, 0, size);
                    Marshal.FreeHGlobal(ptrToStructure);
                    view.WriteArray(0, buffer, 0, size);
                    return result;
                }
            }
            finally
            {
                mutex.ReleaseMutex();
            }
        }

        private void AllocateArea(SnapshotDriverSettings settings)
        {
            if (doneEvent == null)
            {
                // Created manual-reset and non-signaled; the capture process signals it by name
                // when the job ends.
                IntPtr pEventDone = PrinterNativeMethods.CreateEvent(IntPtr.Zero, true, false, SNAPSHOT_DONE_EVENT);
                if (pEventDone == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                doneEvent = new AutoResetEvent(false);
                doneEvent.SafeWaitHandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(pEventDone, true);
            }

            if (mutex == null)
            {
                bool newCreated;
                // The mutex is created owned; if it already exists another instance is active, so
                // error 3001 is raised.
                mutex = new Mutex(true, SNAPSHOT_MUTEX, out newCreated);
                if (!newCreated)
                    throw new Win32Exception(WIN32_ERROR.ERROR_PRINTER_DRIVER_IN_USE);
            }

            int size = Marshal.SizeOf(typeof(SnapshotDriverArea));
            int totalMemorySize = size;
            int flags = 0;

            // Without metadata the area holds only the struct and flags stays 0.
            byte[] metadataBytes = new byte[0];
            // Write Metadata to byte array
            if (settings.Metadata != null)
            {
                MemoryStream stream = new MemoryStream();
                settings.Metadata.WriteToStream(stream, settings.Mode, out flags);
                metadataBytes = stream.ToArray();
            }
            // Area size is the struct followed by the metadata bytes.
            totalMemorySize += metadataBytes.Length;

            // Load meta data and criteria byte arrays into structure
            if (fileMap == null)
                fileMap = MemoryMappedFile.CreateNew(SNAPSHOT_GPMAP, totalMemorySize, MemoryMappedFileAccess.ReadWrite);

            using (MemoryMappedViewAccessor view = fileMap.CreateViewAccessor())
            {
                SnapshotDriverArea saData = new SnapshotDriverArea();
                saData.SnapshotMode = 1;
                saData.SnapshotProcessId = 0;

                // Internal driver fields
                saData.ErrorMessage = "";
                saData.ListFile = "";

                saData.SnapshotWorkMode = (uint)settings.Mode;

                // Profile Information
                saData.ProfileRegistry = (uint)settings.ProfileLocation;
                saData.ProfileName = settings.ProfileName ?? "";

                saData.DocumentName = settings.DocumentName ?? "";
                saData.FolderName = "";
                saData.OutputDirectory = "";
                // Only the field for the current mode is filled; the other stays empty.
                if (settings.Mode == SnapshotDriverWorkMode.BatchAndRepository ||
                    settings.Mode == SnapshotDriverWorkMode.UIAndRepository)
                {
                    saData.FolderName = settings.FolderPath;
                }
                else if (settings.Mode == SnapshotDriverWorkMode.BatchAndDirectory ||
                    settings.Mode == SnapshotDriverWorkMode.UIAndDirectory)
                {
                    saData.OutputDirectory = settings.OutputDirectory;
                }

                // Reserved carries the metadata property flags so the reader knows which sections
                // follow the struct.
                saData.Reserved = flags;
                byte[] bytesStruct = new byte[size];
                IntPtr ptrToStructure = Marshal.AllocHGlobal(size);
                Marshal.StructureToPtr(saData, ptrToStructure, false);
                Marshal.Copy(ptrToStructure, bytesStruct, 0, size);
                Marshal.FreeHGlobal(ptrToStructure);
                view.WriteArray(0, bytesStruct, 0, size);
                // Metadata starts right after the struct, at offset size.
                view.WriteArray(size, metadataBytes, 0, metadataBytes.Length);
            }

            // Releasing the initial ownership lets the capture process lock the area.
            mutex.ReleaseMutex();
        }

        private string FindLocalSnapshotPrinter()
        {
            string printerName = null;

            uint pcbNeeded = 0, cReturned = 0;
            // The first call with no buffer only reports the size needed;
            // ERROR_INSUFFICIENT_BUFFER is the expected result.
            PrinterNativeMethods.EnumPrinters(PrinterEnumFlags.PRINTER_ENUM_LOCAL, null, 2, IntPtr.Zero, 0, ref pcbNeeded, ref cReturned);
            int lastError = Marshal.GetLastWin32Error();
            if (lastError == WIN32_ERROR.ERROR_INSUFFICIENT_BUFFER)
            {
                PRINTER_INFO_2[] printers;
                IntPtr _pSecD = Marshal.AllocHGlobal((int)pcbNeeded);
                if (PrinterNativeMethods.EnumPrinters(PrinterEnumFlags.PRINTER_ENUM_LOCAL, null, 2, _pSecD, pcbNeeded, ref pcbNeeded, ref cReturned))
                {
                    printers = new PRINTER_INFO_2[cReturned];
                    long offset = _pSecD.ToInt64();
                    Type type = typeof(PRINTER_INFO_2);
                    int incr = Marshal.SizeOf(type);
                    for (int i = 0; i < cReturned; i++)
                    {
                        // Entries are contiguous structs; their strings point elsewhere in the
                        // same buffer, so they are read before the buffer is freed.
                        printers[i] = (PRINTER_INFO_2)Marshal.PtrToStructure(new IntPtr(offset), type);
                        offset += incr;
                    }
                    Marshal.FreeHGlobal(_pSecD);

                    foreach (PRINTER_INFO_2 printer in printers)
                    {
                        // Attribute 64 is local and 32768 is work offline; the printer must be
                        // local, online, and on an LFSnapshot port.
                        if ((printer.Attributes & 64) == 64 && (printer.Attributes & 32768) == 0 && printer.pPortName.StartsWith("LFSnapshot"))
                        {
                            printerName = printer.pPrinterName;
                            break;
                        }
                    }
                }
                lastError = Marshal.GetLastWin32Error();

                if (string.IsNullOrEmpty(printerName))
                {
                    // Falls back to the printer name stored in the registry, checking the 32-bit
                    // view before the 64-bit view.
                    printerName = RegistryWOW6432.GetRegKey32(RegHive.HKEY_LOCAL_MACHINE, SNAPSHOT_KEY, SNAPSHOT_REG_PRINTER_NAME);
                    if (string.IsNullOrEmpty(printerName))
                    {
                        printerName = RegistryWOW6432.GetRegKey64(RegHive.HKEY_LOCAL_MACHINE, SNAPSHOT_KEY, SNAPSHOT_REG_PRINTER_NAME);
                    }
                }
            }
            // An error is raised only when no name was found and a Win32 error is pending;
            // otherwise null is returned.
            if (string.IsNullOrEmpty(printerName) && lastError != 0)
                throw new Win32Exception(lastError);
            return printerName;
        }

        /// <summary>
        /// Refreshes the cached PRINTER_INFO_2 and keeps its buffer alive, since pDevMode points
        /// into it.
        /// </summary>
        private void LoadPrinterInfo2()
        {
            uint sizeNeeded = 0;
            Type type = typeof(PRINTER_INFO_2);
            PrinterNativeMethods.GetPrinter(printerHandle, 2, IntPtr.Zero, 0, ref sizeNeeded);
            // The size query is expected to fail; a size too small for the struct means a real
            // error.
            if (sizeNeeded < Marshal.SizeOf(type))
            {
                int error = Marshal.GetLastWin32Error();
                // On failure the handle is closed and printerHandle is cleared.
                PrinterNativeMethods.ClosePrinter(printerHandle);
                printerHandle = IntPtr.Zero;
                throw new Win32Exception(error);
            }
            IntPtr _pSecD = Marshal.AllocHGlobal((int)sizeNeeded);
            if (!PrinterNativeMethods.GetPrinter(printerHandle, 2, _pSecD, sizeNeeded, ref sizeNeeded))
            {
                int cch = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(_pSecD);
                PrinterNativeMethods.ClosePrinter(printerHandle);
                printerHandle = IntPtr.Zero;
                throw new Win32Exception(cch);
            }
            PRINTER_INFO_2 t = (PRINTER_INFO_2)Marshal.PtrToStructure(_pSecD, type);
            if ((t.Attributes & 64) != 64 || (t.Attributes & 32768) != 0)
            {
                Marshal.FreeHGlobal(_pSecD);
                PrinterNativeMethods.ClosePrinter(printerHandle);
                printerHandle = IntPtr.Zero;
                throw new Win32Exception(1797);
            }
            // Pending jobs mean the printer is busy, so preparing a new batch stops with error
            // 3001.
            if (t.cJobs != 0)
            {
                Marshal.FreeHGlobal(_pSecD);
                //printer status could be busy due to other apps/drivers or driver crash, throw exception
                throw new Win32Exception(0x0BB9);
            }

            // The previous buffer is freed only after the new one is read, so a failure keeps the
            // old data.
            if (pointerOfPrinterInfo != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pointerOfPrinterInfo);
                pointerOfPrinterInfo = IntPtr.Zero;
            }

            pointerOfPrinterInfo = _pSecD;
            printerInfo2 = t;
        }

        private void OpenSnapshotPrinter(string printerName)
        {
            int error = 0;
            IntPtr pPrinter;
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
            defaults.DesiredAccess = (int)PRINTER_ACCESS.ALL;
            defaults.pDatatype = IntPtr.Zero;
            defaults.pDevMode = IntPtr.Zero;
            IntPtr defaultPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(PRINTER_DEFAULTS)));
            Marshal.StructureToPtr(defaults, defaultPtr, true);
            // Full access is tried first because SetPrinter needs it; on access denied, use access
            // is tried instead.
            if (!PrinterNativeMethods.OpenPrinter(printerName, out pPrinter, defaultPtr))
            {
                error = Marshal.GetLastWin32Error();
                if (error == WIN32_ERROR.ERROR_ACCESS_DENIED)
                {
                    defaults.DesiredAccess = (int)PRINTER_ACCESS.USE;
                    Marshal.StructureToPtr(defaults, defaultPtr, true);
                    if (!PrinterNativeMethods.OpenPrinter(printerName, out pPrinter, defaultPtr))
                    {
                        error = Marshal.GetLastWin32Error();
                        throw new Win32Exception(error);
                    }
                }
                else
                {
                    throw new Win32Exception(error);
                }
            }

            // Check to make sure it is a Snapshot printer
            uint bufferSize = 0;
            Type type = typeof(PRINTER_INFO_2);
            PrinterNativeMethods.GetPrinter(pPrinter, 2, IntPtr.Zero, 0, ref bufferSize);
            if (bufferSize < Marshal.SizeOf(type))
            {
                error = Marshal.GetLastWin32Error();
                PrinterNativeMethods.ClosePrinter(pPrinter);
                throw new Win32Exception(error);
            }
            IntPtr newBuffer = Marshal.AllocHGlobal((int)bufferSize);
            if (!PrinterNativeMethods.GetPrinter(pPrinter, 2, newBuffer, bufferSize, ref bufferSize))
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(newBuffer);
                PrinterNativeMethods.ClosePrinter(pPrinter);
                throw new Win32Exception(error);
            }
            // The attribute check runs before the old handle is replaced, so a wrong printer
            // leaves the current attachment in place.
            PRINTER_INFO_2 t = (PRINTER_INFO_2)Marshal.PtrToStructure(newBuffer, type);
            Marshal.FreeHGlobal(newBuffer);
            if ((t.Attributes & 64) != 64 || (t.Attributes & 32768) != 0)
            {
                PrinterNativeMethods.ClosePrinter(pPrinter);
                throw new Win32Exception(1797);
            }

            PrinterName = t.pPrinterName;
            // Reattaching closes the previous handle so only one stays open.
            if (printerHandle != IntPtr.Zero)
                PrinterNativeMethods.ClosePrinter(printerHandle);
            printerHandle = pPrinter;
        }

        /// <summary>
        /// Releases all resources used by this <see cref="SnapshotDriver"/> instance.
        /// </summary>
        public void Dispose()
        {
            // Shared handles are released before the printer buffer and handle.
            CompleteBatch();
            if (pointerOfPrinterInfo != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pointerOfPrinterInfo);
                pointerOfPrinterInfo = IntPtr.Zero;
            }
            if (printerHandle != IntPtr.Zero)
            {
                PrinterNativeMethods.ClosePrinter(printerHandle);
                printerHandle = IntPtr.Zero;
            }
        }
    }
}
