/*
 * P/Invoke declarations for three entry points of the native Compression library. DecompressData
 * takes a pointer to the input and its size, returns a native pointer, and writes the output size
 * and a status code into its ref arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace Talvetix.IPS.Droid.Native
{
	public static class CompressionLib
	{
		[DllImport ("Compression", EntryPoint = "initialize_decoder")]
		public static extern void InitializeDecoder ();

		[DllImport ("Compression", EntryPoint = "decompress_data")]
		public static extern IntPtr DecompressData (IntPtr compressedData, Int32 compressedDataSize, ref Int32 decompressedDataSize, ref Int32 result);

		[DllImport ("Compression", EntryPoint = "release_decoder")]
		public static extern void ReleaseDecoder ();
	}
}
