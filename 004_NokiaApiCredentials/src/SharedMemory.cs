/*
 * Stores one serializable object in a named 4096-byte memory mapped area that other processes open
 * under the same name. ReadObject and WriteObject each hold a system-wide named mutex while they
 * touch the area, and the Synchronized attribute also serializes calls on one instance. A write
 * serializes the object to a buffer, wipes the whole view and copies the buffer in raw, with no
 * length prefix. A read therefore starts at offset zero and relies on the object's own format to
 * find its end. After Dispose, reads and writes throw ObjectDisposedException.
 */
using System;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

namespace Nokia.Api.Credentials
{
    internal sealed class SharedMemory<T> : IDisposable where T : IBinarySerializable, new()
    {
        /// <summary>
        /// Every instance uses this one mutex name whatever T is, so the versioned and legacy areas
        /// share a lock, and a write to one waits while the other is in use.
        /// </summary>
        private const string MutexId = "2C9F0F2A-D154-4975-9E10-8FD6AB14A6DF";
        private const int MemorySize = 4096;

        /// <summary>
        /// Initializes a new instance of the <see cref="SharedMemory&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="memoryId">The memory id.</param>
        public SharedMemory(string memoryId)
        {
            // The mutex is opened without initial ownership, and each read or write waits for it
            // and releases it before returning.
            memoryMutex = new Mutex(false, MutexId);

            // CreateOrOpen attaches to an existing area with this name or creates one, so later
            // callers share the area the first caller made.
            memoryMappedFile = MemoryMappedFile.CreateOrOpen(
                memoryId,
                MemorySize,
                MemoryMappedFileAccess.ReadWrite);
        }

        /// <summary>
        /// Reads object from the shared memory.
        /// </summary>
        /// <returns>Object read from the shared memory.</returns>        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public T ReadObject()
        {
            CheckDisposed();
            bool acquired = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                AcquireMutex(ref acquired);
                T obj;

                // For the credential bags, a view holding only zeros reads as an empty bag,
                // because its leading count is 0.
                using (BinaryReader reader = new BinaryReader(memoryMappedFile.CreateViewStream()))
                {
                    // For a value-type T, default(T) is already a usable instance. For a reference
                    // type it is null, so a new T is made through the new() constraint.
                    obj = default(T) != null ? default(T) : new T();
                    obj.Read(reader);
                }

                return obj;
            }
            finally
            {
                // The mutex is released only when the wait succeeded, because releasing a mutex
                // this thread does not own throws.
                if (acquired)
                {
                    ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Writes the specified object to the shared memory.
        /// </summary>
        /// <param name="obj">The object to write.</param>        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void WriteObject(T obj)
        {
            CheckDisposed();

            bool acquired = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                AcquireMutex(ref acquired);

                // The object is serialized first, so one too large for the memory throws before
                // the stored contents are erased.
                byte[] data;
                using (MemoryStream buffer = new MemoryStream())
                using (BinaryWriter bufferWriter = new BinaryWriter(buffer))
                {
                    obj.Write(bufferWriter);
                    data = buffer.ToArray();
                }

                // A 4096-byte payload still fits, while 4097 bytes throws with the previous
                // contents intact.
                if (data.Length > MemorySize)
                {
                    throw new NotSupportedException("The object does not fit in the shared memory.");
                }

                // Wiping the whole view, not just the new length, leaves no bytes of a longer
                // earlier payload behind a shorter one.
                ZeroMemoryMappedFile();

                using (BinaryWriter writer = new BinaryWriter(memoryMappedFile.CreateViewStream()))
                {
                    writer.Write(data);
                }
            }
            finally
            {
                if (acquired)
                {
                    ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Clears the resources held by an instance of SharedMemory.
        /// </summary>        
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            memoryMutex.Dispose();
            memoryMappedFile.Dispose();
            disposed = true;
        }

        /// <summary>
        /// Zero out a memory mapped file, erasing all of its contents.
        /// </summary>        
        private unsafe void ZeroMemoryMappedFile()
        {
            using (MemoryMappedViewStream stream = memoryMappedFile.CreateViewStream())
            {
                SafeBuffer safeBuffer = stream.SafeMemoryMappedViewHandle;
                byte* safeBufferPointer = null;
                int length = (int)safeBuffer.ByteLength;

                RuntimeHelpers.PrepareConstrainedRegions();

                try
                {
                    // The pointer is taken in the try and used in the finally of a constrained
                    // region, so a pointer that was acquired is wiped and released even if the
                    // thread is aborted.
                    safeBuffer.AcquirePointer(ref safeBufferPointer);
                }
                finally
                {
                    if (safeBufferPointer != null)
                    {
                        NativeMethods.ZeroMemory(new IntPtr(safeBufferPointer), length);
                        safeBuffer.ReleasePointer();
                    }
                }
            }
        }

        private void AcquireMutex(ref bool acquired)
        {
            try
            {
                acquired = memoryMutex.WaitOne();
            }
            catch (AbandonedMutexException)
            {
                // AbandonedMutexException means the previous owner ended without releasing. The
                // wait still gives ownership to this thread, so the mutex counts as acquired.
                acquired = true;
            }
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        [SecuritySafeCritical]
        private void ReleaseMutex()
        {
            RuntimeHelpers.PrepareConstrainedRegions();

            // With an empty try and the work in finally, the release runs as a constrained region
            // that a thread abort cannot interrupt.
            try
            {
            }

            finally
            {
                memoryMutex.ReleaseMutex();
            }
        }

        private void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }
        
        private readonly MemoryMappedFile memoryMappedFile;
        private readonly Mutex memoryMutex;
        private bool disposed;
    }
}
