using System;
using System.Diagnostics;

namespace EVDANO.Common
{
    /// <summary>
    /// File Path Helper
    /// </summary>
    public class FilePathHelper
    {
        /// <summary>
        /// 缓存的程序执行目录
        /// </summary>
        private static String _basePath = null;

        /// <summary>
        /// 返回 Web 应用程序的目录，如果不是 Web 应用程序，则返回执行程序的目录，
        /// 该目录为物理路径，路径最后的字符为\。
        /// </summary>
        /// <returns>返回程序执行目录</returns>
        public static string GetBasePath()
        {
            //这里会话期间，_basePath不会变化，需要记录下来
            if (_basePath == null)
            {
                // BaseDirectory does not change during the app domain's life, so it is looked up
                // once. Two first calls at the same time would both store the same value.
                _basePath = AppDomain.CurrentDomain.BaseDirectory;
            }
            return _basePath;
        }

        static string _appName = null;
        /// <summary>
        /// 获取应用程序绝对路径，如果是Web程序，只返回虚拟目录路径；如果是WinForm程序，最后为文件名
        /// </summary>
        public static string GetApplicationName()
        {
            if (_appName == null)
            {
                // ApplicationBase is preferred. The main module's file name is used only when it
                // is null.
                _appName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
                if (_appName == null)
                {
                    Process process = Process.GetCurrentProcess();
                    _appName = process.MainModule.FileName;
                }
            }
            return _appName;
        }

        /// <summary>
        /// 判断是否Web程序
        /// </summary>
        /// <returns>返回ture 或 false。注意 Asp.net 中的 ashx 文件也识别为 Web 程序。</returns>
        public static bool IsWebApp
        {
            // HttpContext.Current is set only while a request is being handled, so a background
            // thread in a web app also gets false.
            get { return HttpContext.Current != null; }
        }
    }
}
