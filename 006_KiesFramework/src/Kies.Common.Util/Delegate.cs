/*
 * Declares the delegates of WebDownloader's events.
 */
namespace Kies.Common.Util
{
    public delegate void DownloadFileProgressChangedHandler(object sender, long bytesReceived, long totalBytesToReceive);

    public delegate void DownloadFileCompletedHandler(object sender, bool isSuccess);
}
