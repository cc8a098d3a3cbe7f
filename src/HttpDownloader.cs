/*
 * Downloads a URL either to a local file, raising start, progress and end events, or into a byte
 * array returned to the caller. Both paths read ContentLength. When the server gives no length,
 * ReadWholeWithoutLength first buffers the whole body in memory and uses its byte count as the
 * size. The body then goes into one array sized to that length, filled chunk by chunk until a read
 * returns zero. Sizes in the events are whole kilobytes from integer division.
 */
using System;

using System.IO;
using System.Net;

namespace EVDANO.Common
{
    public class HttpDownloader
    {
        public HttpDownloader()
        {
        }

        /// <summary>
        /// 下载文件到本地
        /// </summary>
        public void Download(string sourceURL, string localPath)
        {
            //使用流下载文件
            WebRequest request = WebRequest.Create(sourceURL);
            WebResponse response = null;
            try
            {
                //发送下载文件的请求
                response = request.GetResponse();
            }
            catch
            {
                throw;
            }

            //获取文件的大小
            long filesize = response.ContentLength;

            //开始下载文件
            if (this.BeginDownload != null)//如果注册了文件开始下载，则调用文件开始下载的方法
            {
                // FileSize is in KB by integer division, so a 2500-byte file reports 2 and a
                // 900-byte file reports 0.
                BeginDownload(this, new HttpDownloadEventArgs(sourceURL, localPath, (int)(filesize / 1024), 0));
            }
            Stream sm = response.GetResponseStream();//从Internet站点获取文件流
            StreamReader sr = new StreamReader(sm);
            // If ContentLength was -1, sm is replaced by a MemoryStream and filesize by its
            // length. Closing sr later still closes the original response stream.
            sm = ReadWholeWithoutLength(sm, ref filesize);

            byte[] bt = new byte[filesize];//创建用来存放二进制数据的bt变量，大小是文件实际的大小
            int needRead = bt.Length;
            int startIndex = 0;//用来临时存放从流中读取一部分的索引
            long HasRead = 0;//已经读取的大小
            // filesize never changes inside the loop. It ends when Read returns 0, which happens
            // once needRead reaches 0 and a zero-byte read is requested, or when the stream ends.
            while (filesize > 0)
            {
                int oneStep = sm.Read(bt, startIndex, needRead);//每次向流中读取one字节的数据。从指定索引开始存放bt数组中
                if (oneStep == 0)
                {//如果每次执行读取流输入的数据为0时，则读取完成，则退出循环
                    break;
                }
                startIndex += oneStep;//每次存放流中元素的索引
                needRead -= oneStep;//每次存放后剩余要读取的字节数
                HasRead += oneStep;//每次存放后已经读取的字节数
                float result = (float)startIndex / 1024;//已下载文件大小，用于显示，文本内容（KB）
                float result2 = (float)bt.Length / 1024;//文件的总大小，用于显示，文本内容（KB）
                if (this.DownloadProcess != null)
                {//文件下载是根据bt数组的索引来增长的
                    // Raised after every chunk with the running total in KB.
                    DownloadProcess(this, new HttpDownloadEventArgs(sourceURL, localPath, (int)(filesize / 1024), (int)(HasRead / 1024)));
                }

            }
            // FileMode.Create overwrites any existing file at localPath.
            FileStream fs = new FileStream(localPath, FileMode.Create, FileAccess.Write);
            fs.Write(bt, 0, bt.Length);
            sm.Close();
            sr.Close();
            fs.Close();

            if (this.EndDownload != null)
            {
                EndDownload(this, new HttpDownloadEventArgs(sourceURL, localPath, (int)(filesize / 1024), (int)(filesize / 1024)));
            }
        }
        /// <summary>
        /// 服务器没有给出文件大小（如分块传输）时，先把整个流读到内存，以读到的字节数为文件大小
        /// </summary>
        private static Stream ReadWholeWithoutLength(Stream sm, ref long filesize)
        {
            // A known length, including 0, keeps the response stream as it is; only -1, meaning
            // unknown, triggers buffering.
            if (filesize >= 0)
            {
                return sm;
            }
            MemoryStream ms = new MemoryStream();
            sm.CopyTo(ms);
            ms.Position = 0;
            filesize = ms.Length;
            return ms;
        }
        public delegate void HttpDownloadEventHandler(object sender, HttpDownloadEventArgs e);
        public event HttpDownloadEventHandler BeginDownload;//注册开始下载的事件
        public event HttpDownloadEventHandler DownloadProcess;//注册下载中时的事件
        public event HttpDownloadEventHandler EndDownload;//注册下载结束时的事件

        /// <summary>
        /// Same reading loop as the file version but with no events. new Uri throws
        /// UriFormatException on a malformed address before any request is sent.
        /// </summary>
        public byte[] Download(string sourceURL)
        {
            //使用流下载文件
            WebRequest request = WebRequest.Create(new Uri(sourceURL));
            WebResponse response = null;
            try
            {
                //发送下载文件的请求
                response = request.GetResponse();
            }
            catch
            {
                throw;
            }

            //获取文件的大小
            long filesize = response.ContentLength;

            //开始下载文件
            Stream sm = response.GetResponseStream();//从Internet站点获取文件流
            StreamReader sr = new StreamReader(sm);
            sm = ReadWholeWithoutLength(sm, ref filesize);

            byte[] bt = new byte[filesize];//创建用来存放二进制数据的bt变量，大小是文件实际的大小
            int needRead = bt.Length;
            int startIndex = 0;//用来临时存放从流中读取一部分的索引
            long HasRead = 0;//已经读取的大小
            while (filesize > 0)
            {
                int oneStep = sm.Read(bt, startIndex, needRead);//每次向流中读取one字节的数据。从指定索引开始存放bt数组中
                if (oneStep == 0)
                {//如果每次执行读取流输入的数据为0时，则读取完成，则退出循环
                    break;
                }
                startIndex += oneStep;//每次存放流中元素的索引
                needRead -= oneStep;//每次存放后剩余要读取的字节数
                HasRead += oneStep;//每次存放后已经读取的字节数
                float result = (float)startIndex / 1024;//已下载文件大小，用于显示，文本内容（KB）
                float result2 = (float)bt.Length / 1024;//文件的总大小，用于显示，文本内容（KB）
            }
            sm.Close();
            sr.Close();

            return bt;
        }
    }

    //声明事件的参数
    public class HttpDownloadEventArgs : EventArgs
    {
        /// <summary>
        /// Argument order is remote address, local path, total size, downloaded size; Download
        /// passes both sizes in KB.
        /// </summary>
        public HttpDownloadEventArgs(string rf, string lf, int fs, int ds)
        {
            this.RemoteFilename = rf;
            this.LocalFilename = lf;
            this.FileSize = fs;
            this.DownloadedSize = ds;
        }

        /// <summary>
        /// 文件网络地址
        /// </summary>
        public string RemoteFilename { get; private set; }

        /// <summary>
        /// 下载到本地的路径
        /// </summary>
        public string LocalFilename { get; private set; }

        /// <summary>
        /// 文件大小（KB）
        /// </summary>
        public int FileSize { get; private set; }

        /// <summary>
        /// 已下载的大小（KB）
        /// </summary>
        public int DownloadedSize { get; private set; }
    }
}
