/*
 * Common base for the wrapper classes: it holds the environment object they pass to data-layer
 * classes and writes error text to the log file that environment names.
 */
using System;
using EELib;
using EEdb;

namespace EEMess
{
    /// <summary>
    /// 全てのDACは本クラスを継承します。
    /// </summary>
    public class DacBase : IDisposable
    {
        public Enviroment _EnvCls;
        public Enviroment EnvCls
        {
            set { _EnvCls = value; }
        }

        public string ErrPoint = "";

        public DacBase(Enviroment env)
        {
            _EnvCls = env;
        }

        public DacBase()
        { }

        /// <summary>
        /// ログを出力する
        /// </summary>
        /// <param name="txt"></param>
        /// <param name="DetailPoint"></param>
        public void OutputLog(String txt, string DetailPoint)
        {
            LogOut lo = new LogOut();
            // With the parameterless constructor _EnvCls stays null until EnvCls is set, and this
            // line then throws.
            lo.LogFileName = _EnvCls.LogFileName;
            // Each log entry is the message, a line break, the current ErrPoint marker, a space
            // and the caller's detail text.
            lo.DebugLogWrite(txt + "\n" + ErrPoint + " " + DetailPoint);
        }

        public void Dispose()
        {
            // Only removes the object from finalization, so on a FormDefCls it also stops the
            // finalizer that disposes oFdc.
            GC.SuppressFinalize(this);
        }
    }
}
