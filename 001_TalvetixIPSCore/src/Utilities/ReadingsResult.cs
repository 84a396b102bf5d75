namespace Talvetix.IPS.Core.Utilities
{
    public class ReadingsResult
    {
        /// <summary>
        /// Defaults to Failure, so success must be set explicitly by the caller.
        /// </summary>
        public ReadingsResult()
        {
            this.Result = ResultEnum.Failure;
        }

        public ReadingsResult(ResultEnum result)
        {
            this.Result = result;
        }

        public ResultEnum Result { get; set; }
        public float SecondsToDownload { get; set; }
        public int BytesDownloaded { get; set; }
        public int TotalReadings { get; set; }
        public int NewReadings { get; set; }

        /// <summary>
        /// The download time in seconds, to one decimal.
        /// </summary>
        public string ToDownloadTime()
        {
            return SecondsToDownload.ToString("0.0");
        }

        /// <summary>
        /// The transfer rate in bytes per second.
        /// </summary>
        public string ToTransferRate()
        {
            return (BytesDownloaded / SecondsToDownload).ToString("0");
        }
    }
}
