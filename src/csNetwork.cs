/*
 * Checks whether the update server can be reached and downloads single files over HTTP, showing
 * progress by resizing PictureBox controls. Callers share state through static fields:
 * iSelectButton set to -1 cancels a download at its next check, bDone is raised when a download
 * ends either way, and User_Download_ErrStr keeps the last exception message. download first asks
 * Get_URL_Size for the length in a separate request, then re-creates the target file and streams
 * the body into it, so an unfinished run leaves a partial or empty file. The result of the
 * reachability check goes into csInfo.ConnectServer for callers to read.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

using vb = Microsoft.VisualBasic;

namespace MediaFuntasiaUpdate
{
    public class csNetwork
    {
        private const int BUFFERSIZE = 7000;
        /// <summary>
        /// Start index in the read buffer for both Read and Write, so each chunk is used from its
        /// first byte.
        /// </summary>
        private const int OFFSET = 0;

        public bool g_lsStopDownload = false;
        /// <summary>
        /// -1 is the cancel value; download checks it before each stage and after each pass of the
        /// read loop.
        /// </summary>
        public static int iSelectButton;
        /// <summary>
        /// Set to true whenever download returns, including on failure, so it marks "finished"
        /// rather than "succeeded".
        /// </summary>
        public static bool bDone = false;
        /// <summary>
        /// Cleared at the start of each download and filled by download or Get_URL_Size when an
        /// exception is caught; any non-empty value makes download return false.
        /// </summary>
        public static string User_Download_ErrStr;

        /// <summary>
        /// Sets csInfo.ConnectServer to true only when the machine reports a network and a GET of
        /// check.dat under csInfo.ServerName answers 200. GetResponse throws on error statuses, so
        /// those and every other failure end in the catch and leave it false.
        /// </summary>
        public static void g_CHK_SiteConnect()
        {
            bool retCheck = false;  

            try
            {
                string url = csInfo.ServerName + "/check.dat";

                vb.Devices.Network accessenv = new vb.Devices.Network();

                if (accessenv.IsAvailable)
                {
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();

                    if (res.StatusCode == HttpStatusCode.OK)
                    {
                        retCheck = true;
                    }
                    res.Close();

                    csInfo.ConnectServer = retCheck;
                }
                else
                {
                    csInfo.ConnectServer = false;
                }
            }
            catch (Exception)
            {
                csInfo.ConnectServer = false;
            }
        }

        /// <summary>
        /// Returns true only when the body was read to its end, the byte count matched the
        /// response's ContentLength and no exception was recorded.
        /// </summary>
        public static bool download(String sURL, String sTarget, PictureBox picProgress, PictureBox picTotalProgress)
        {
            HttpWebRequest req;
            HttpWebResponse resp = null;
            Stream respStr = Stream.Null;
            bool bComplete = false;

            User_Download_ErrStr = "";
            try
            {
                double dStatus = 0;
                double dFileSize = 0;

                dStatus = 0;
                if (iSelectButton != -1)
                {
                    // A size of 0 (failed lookup) or -1 (length unknown) skips the transfer and
                    // takes the else branch, which reports completion with an empty file; after a
                    // failed lookup the stored error message still makes the call return false.
                    dFileSize = Get_URL_Size(sURL);

                    // The attributes are reset first because File.Delete fails on a read-only
                    // file.
                    if (File.Exists(sTarget))
                    {
                        File.SetAttributes(sTarget, FileAttributes.Normal);
                        File.Delete(sTarget);
                    }

                    // An empty file is created so that the FileMode.Open stream opened below finds
                    // it.
                    FileStream fs = File.Create(sTarget);
                    fs.Close();

                    long LocalFileSize = 0;
                    dStatus = 0;

                    if (iSelectButton != -1)
                    {
                        if (dFileSize > dStatus)
                        {
                            req = (HttpWebRequest)WebRequest.Create(sURL);
                            // LocalFileSize stays 0, so the range request asks for the whole file.
                            req.AddRange(LocalFileSize);
                            resp = (HttpWebResponse)req.GetResponse();

                            if (iSelectButton != -1)
                            {
                                respStr = resp.GetResponseStream();

                                using (FileStream stream = new FileStream(sTarget, FileMode.Open))
                                {
                                    stream.Seek(LocalFileSize, SeekOrigin.Begin);

                                    int fileSize = (int)resp.ContentLength;

                                    if (iSelectButton != -1)
                                    {
                                        int bytesSize;

                                        do
                                        {
                                            bytesSize = 0;
                                            byte[] downBuffer = new byte[7168];
                                            bytesSize = respStr.Read(downBuffer, OFFSET, downBuffer.Length);
                                            if (bytesSize > 0)
                                            {
                                                stream.Write(downBuffer, OFFSET, bytesSize);
                                                // dStatus counts the bytes written; it sets the
                                                // progress width and is used in the completeness
                                                // check.
                                                dStatus += bytesSize;
                                                stream.Flush();
                                            }
                                            else
                                            {
                                                // a connection closed early ends the stream short of its length
                                                bComplete = (dStatus == fileSize);
                                                break;
                                            }

                                            if (picProgress != null)
                                            {
                                                // The width is the downloaded fraction of 246
                                                // pixels: 3500 of 7000 bytes gives 0.5 * 246 = 123.
                                                // Both bars use the same fraction.
                                                picProgress.Width = Convert.ToInt32((dStatus / dFileSize) * 246);
                                            }

                                            if (picTotalProgress != null)
                                            {
                                                picTotalProgress.Width = Convert.ToInt32((dStatus / dFileSize) * 246);
                                            }

                                        } while (iSelectButton != -1);

                                        stream.Close();

                                        // A cancel ends the loop with bComplete still false, so
                                        // here bDone is set only by the final assignment below.
                                        if (bComplete)
                                        {
                                            bDone = true;
                                        }
                                    }
                                    else
                                    {
                                        stream.Close();
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When there is nothing to transfer, the download counts as done and
                            // complete.
                            bDone = true;
                            bComplete = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                bDone = true;
                User_Download_ErrStr = ex.Message;
            }

            // respStr starts as Stream.Null, so closing it does no harm when no response stream
            // was opened.
            respStr.Close();
            if (resp != null)
            {
                resp.Close();
            }
            bDone = true;

            return bComplete && (User_Download_ErrStr == "");
            
        }

        /// <summary>
        /// Sends a full GET but reads only ContentLength before closing. Returns 0 and records the
        /// message on failure; -1 passes through unchanged when the server sends no length.
        /// </summary>
        public static double Get_URL_Size(String sURL)
        {
            long size = 0;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(sURL);
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                size = resp.ContentLength; // Content Length found here  
                resp.Close();
            }
            catch (Exception ex)
            {
                size = 0;
                User_Download_ErrStr = ex.Message;
            }
            return size;
        }
    }
}
