/*
 * Decompresses a byte array through a native library. It initializes the decoder and pins the
 * input so native code can read it in place. It then copies the decoded bytes from native memory
 * into a new managed array.
 */
namespace Talvetix.IPS.Droid.Services
{
    using System;
    using System.Runtime.InteropServices;

    using Talvetix.IPS.Core.Services;
    using Talvetix.IPS.Droid.Native;

    public class CompressionService : BaseCompressionService
    {
        public CompressionService()
        {
        }

        public override byte[] Decompress(byte[] compressed)
        {
            CompressionLib.InitializeDecoder();

            GCHandle pinnedArray = default(GCHandle);
            byte[] managedArray = null;

            try
            {
                // Pinning stops the garbage collector from moving the array while native code
                // holds its address, and the finally block frees the handle even if the native
                // call throws.
                pinnedArray = GCHandle.Alloc(compressed, GCHandleType.Pinned);

                int length = 0, lastError = 0;
                IntPtr pnt = CompressionLib.DecompressData(pinnedArray.AddrOfPinnedObject(), compressed.Length, ref length, ref lastError);

                // A nonzero error code skips the copy, so the result is an empty array rather than
                // null. For example, input the decoder rejects yields byte[0].
                if (lastError == 0)
                {
                    managedArray = new byte[length];
                    Marshal.Copy(pnt, managedArray, 0, length);
                }
            }
            finally
            {
                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }

            CompressionLib.ReleaseDecoder();

            return managedArray ?? new byte[0];
        }
    }
}
