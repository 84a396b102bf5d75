/*
 * Declares decompression of a byte array, along with a test hook for the decompression path.
 */
namespace Talvetix.IPS.Core.Services
{
	public interface ICompressionService
	{
		byte[] Decompress(byte[] compressed);

		void TestDecompression();
	}
}
