/*
 * Writes log entries to text files in a "log" folder under the path FilePathHelper.GetBasePath
 * returns. Entries go to one file per day and calling type or caller-given name, or to a file the
 * caller names. The public methods capture the calling method from the stack, build the file name
 * and hand the entry to WriteFile, which writes it on a new thread. There, a lock object per file
 * path keeps appends to the same file from overlapping, while writes to different files do not
 * wait for each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EVDANO.Common
{
    /// <summary>
    /// 日志来源，不需用类可以继承本类，再方便格式化书写信息.
    /// </summary>
    public class Logger
    {
        #region 构造

        /// <summary>
        /// Logger
        /// </summary>
        public Logger()
        {

        }

        #endregion

        #region 静态方法
        /// <summary>
        /// 定义一个用线程操作日志的同步字典类型.
        /// </summary>
        static Dictionary<string, object> synLogFile = new Dictionary<string, object>();

        /// <summary>
        /// 写日志.
        /// </summary>
        /// <param name="title">标题.</param>
        /// <param name="ex">记录错误.</param>
        public static void LogException(string title, Exception ex)
        {
            // GetModuleInfo must be called directly from here, because it reads the stack frame
            // two levels up, which is this method's caller.
            Log.LogModuleInfo module_info = Logger.GetModuleInfo();

            string error = ex.ToString();
            if (ex.InnerException != null)
            {
                error += "\r\n来自异常(InnerException)：\r\n" + ex.InnerException.ToString();
            }

            // The date part starts a new file each day, named after the type that declares the
            // calling method.
            string fileName = string.Format("{0}_{1}_Exception.log", DateTime.Now.ToString("yyyy_MM_dd"), module_info.ModuleName);

            Logger.WriteFile(true, fileName, module_info, title, error);
        }

        public static void LogException(string name, string title, Exception ex)
        {
            Log.LogModuleInfo module_info = Logger.GetModuleInfo();

            string error = ex.ToString();
            if (ex.InnerException != null)
            {
                error += "\r\n来自异常(InnerException)：\r\n" + ex.InnerException.ToString();
            }

            // Same as the other overload, except that the given name replaces the type name in the
            // file name; the module details in the entry still come from the stack.
            string fileName = string.Format("{0}_{1}_Exception.log", DateTime.Now.ToString("yyyy_MM_dd"), name);

            Logger.WriteFile(true, fileName, module_info, title, error);
        }

        /// <summary>
        /// 记录消息
        /// </summary>
        /// <param name="title">标题</param>
        public static void LogInfo(string title, string text)
        {
            Log.LogModuleInfo module_info = Logger.GetModuleInfo();

            string fileName = string.Format("{0}_{1}.log", DateTime.Now.ToString("yyyy_MM_dd"), module_info.ModuleName);

            Logger.WriteFile(true, fileName, module_info, title, text);
        }

        public static void LogInfo(string name, string title, string text)
        {
            Log.LogModuleInfo module_info = Logger.GetModuleInfo();

            string fileName = string.Format("{0}_{1}.log", DateTime.Now.ToString("yyyy_MM_dd"), name);

            Logger.WriteFile(true, fileName, module_info, title, text);
        }

        public static void LogCustom(string fileName, string text)
        {
            // No template is used, so the title and module details are left out and only the text
            // is written, to fileName with ".log" added.
            Logger.WriteFile(false, fileName + ".log", null, string.Empty, text);
        }

        private static void WriteFile(bool useTemplate, string fileName, Log.LogModuleInfo info, string title, string text)
        {
            Log.WriteFileInfo fileInfo = new Log.WriteFileInfo(fileName, info, title, text);
            fileInfo.UseTemplate = useTemplate;
            // Each entry gets its own thread and the caller does not wait, so entries can reach
            // the file out of call order and may be lost if the process ends first. An entry that
            // cannot be written (a locked file, a folder without rights) is dropped, so that its
            // exception does not end the process.
            Thread thread = new Thread(new ParameterizedThreadStart(o => { try { AsynWriteFile(o); } catch (Exception) { } }));
            thread.Start(fileInfo);
        }

        private static void AsynWriteFile(object objInfo)
        {
            Log.WriteFileInfo fileInfo = objInfo as Log.WriteFileInfo;

            // The folder is created on the first write that finds it absent.
            string logPath = Path.Combine(FilePathHelper.GetBasePath(), "log");
            if (!Directory.Exists(logPath))
            {
                Directory.CreateDirectory(logPath);
            }

            string filePath = Path.Combine(logPath, fileInfo.FileName);

            //线程同步
            object fileLock;
            // The dictionary gains one lock object per distinct file path, and no entry is ever
            // removed.
            lock (synLogFile)
            {
                // Looked up and added under the lock only, as other threads add to the dictionary.
                if (!synLogFile.ContainsKey(filePath))
                    synLogFile.Add(filePath, new object());
                fileLock = synLogFile[filePath];
            }

            string text = null;
            
            // The time in the template is taken when the thread writes, not when the entry was
            // logged.
            if (fileInfo.UseTemplate)
            {
                text = string.Format(@"
时间：{0}
进程：{1}
模块：{2}   方法：{3}   行数：{4}
标题：{5}
消息：
{6}
",
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                FilePathHelper.GetApplicationName(),
                fileInfo.MInfo.ModuleName,
                fileInfo.MInfo.MethodName,
                fileInfo.MInfo.LineNo.ToString(),
                fileInfo.Title,
                fileInfo.Text);
            }
            else
            {
                text = fileInfo.Text;
            }
            
            // Only writes to the same path wait for each other here; AppendText creates the file
            // if it does not exist.
            lock (fileLock)
            {
               
                using (StreamWriter outfile = System.IO.File.AppendText(filePath))
                {
                    
                    outfile.WriteLine(text);
                }
            }
        }

        private static Log.LogModuleInfo GetModuleInfo()
        {
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace(true);

            // Frame 0 is this method and frame 1 the public Logger method, so frame 2 is the code
            // that called Logger. The line number is 0 when the build carries no line information.
            Type type = stackTrace.GetFrame(2).GetMethod().DeclaringType;


            int iLineNo = stackTrace.GetFrame(2).GetFileLineNumber();
            string strMethod = stackTrace.GetFrame(2).GetMethod().Name;

            Log.LogModuleInfo module =
                new Log.LogModuleInfo()
                {
                    LineNo = iLineNo,
                    AssemblyPath = type.Assembly.Location,
                    MethodName = strMethod,
                    ModuleName = type.Name
                };

            return module;
        }

        #endregion
    }
}
