/*
 * Reads bytes and 16-bit values from an IBriefcaseStream through a small reusable buffer, and
 * passes seeking, position, closing and bulk reads straight to that stream.
 */
using System;
using System.IO;


namespace Obnevio.RepositoryAccess
{
  [Serializable]
  internal sealed class BriefcaseStreamReader : IDisposable
  {
    private const int BASIC_BUFFER_SIZE = 16;
    /// <summary>
    /// ReadByte and ReadInt16 share this buffer, and each call overwrites its first bytes.
    /// </summary>
    private byte[] cacheBuffer;

    public IBriefcaseStream BaseStream { get; private set; }

    public long Position
    {
      get
      {
        return this.BaseStream.TellPosition();
      }
    }

    public BriefcaseStreamReader(IBriefcaseStream stream)
    {
      this.cacheBuffer = new byte[BASIC_BUFFER_SIZE];
      this.BaseStream = stream;
    }

    public int Seek(long offset, SeekOrigin origin)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      return this.BaseStream.Seek(offset, origin);
    }

    public void Close()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      this.BaseStream.Close();
    }

    /// <summary>
    /// This closes the stream just as Close does, but without tracing the call.
    /// </summary>
    void IDisposable.Dispose()
    {
      this.BaseStream.Close();
    }

    public short ReadInt16()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // A short read, such as only one byte left before the end of the stream, is reported as
      // malformed data and never yields a partial value.
      if (this.BaseStream.Read(cacheBuffer, 0, 2) != 2)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      // Byte order follows BitConverter, which uses the machine's endianness.
      return BitConverter.ToInt16(cacheBuffer, 0);
    }

    public byte ReadByte()
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      if (this.BaseStream.Read(cacheBuffer, 0, 1) != 1)
      {
        throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);
      }
      return cacheBuffer[0];
    }

    public int Read(byte[] data, int index, int count)
    {
      MethodTracer.GetMethodTracer().TraceMethod();

      // Unlike the fixed-size reads, this returns the stream's count as is, so a short read is not
      // an error here.
      return this.BaseStream.Read(data, index, count);
    }
  }
}
