/*
 * Checks the decompression service in two ways. A subclass records what the base Decompress
 * returns while the service's built-in test vector runs, and that output must equal the expected
 * block repeated three times. A direct call with a block that runs past its input must give an
 * empty result.
 */
using System;
using System.Linq;
using Talvetix.IPS.Droid.Services;
using Xunit;

namespace Talvetix.IPS.Tests
{
    /// <summary>
    /// 002's CompressionService over the native decompression library, on the vector of
    /// BaseCompressionService.TestDecompression.
    /// </summary>
    public class CompressionTests
    {
        /// <summary>
        /// The block that the vector's expected output repeats three times.
        /// </summary>
        private const string ExpectedBlock =
            "0151125BC8012001572E0151125CF4022001572E0151125F4C030001572E0151126078040101572E015112705D050001572E01511224F1060001572E015112262D070001572E01511261C8080001572E015112634D090001572E015112655F0A0001572E01511267620B0001572E015112691D0C0001572E0151126B250D0001572E0151126C550E0001572E0151126D780F0001572E0151126F82110001572E01511272B6120001572E01511275D9130001572E01511279E1140001572E0151127A44150001572E0151127D75160001572E0151128122170001572E0151128384180001572E0151128562190001572E01511287C81A0001572E01511289C801";

        [Fact]
        public void TestVectorDecompressesToItsExpectedBytes()
        {
            // The subclass sees the output only if TestDecompression goes through the overridable
            // Decompress. Otherwise Decompressed stays null and the comparison below fails.
            var service = new RecordingCompressionService();

            service.TestDecompression();

            var block = Convert.FromHexString(ExpectedBlock);
            // Concat yields block, block, block in that order, and the result is compared byte for
            // byte with the recorded array.
            Assert.Equal(block.Concat(block).Concat(block).ToArray(), service.Decompressed);
        }

        [Fact]
        public void BlockRunningPastTheEndGivesNothing()
        {
            // The test's name says these three bytes describe a block longer than the input. The
            // call must return an empty array rather than throw or return partial bytes.
            Assert.Empty(new CompressionService().Decompress(new byte[] { 5, 0xFF, 0x80 }));
        }

        private class RecordingCompressionService : CompressionService
        {
            public byte[] Decompressed { get; private set; }

            public override byte[] Decompress(byte[] compressed)
            {
                // The output is stored before it is returned, so the assertion sees exactly what
                // the caller received.
                Decompressed = base.Decompress(compressed);
                return Decompressed;
            }
        }
    }
}
