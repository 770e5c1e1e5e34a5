/*
 * Wraps the data layer's MSysDac for the single-record system master. Every method creates a new
 * data-layer instance with this object's environment, makes one call, disposes the instance and
 * returns the call's result unchanged. No state is kept between calls, so the methods can be
 * called in any order.
 */
using System.Data;
using EELib;
using EEMess;

namespace EEMess
{
    /// <summary>
    /// 各システムに設定される１レコードだけのマスタを処理する
    /// </summary>
    public class MSysDac : DacBase
    {
        public MSysDac(Enviroment env)
            : base(env)
        { }

        /// <summary>
        /// システムマスタの読込み
        /// </summary>
        /// <returns></returns>
        public DataTable GetSysData()
        {
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            DataTable dtm;
            // The table comes straight from the data layer; nothing here checks it for null or for
            // its row count.
            dtm = msys.GetSysData();
            msys.Dispose();
            return dtm;
        }

        /// <summary>
        /// システムマスターのアップデート
        /// </summary>
        /// <param name="ds"></param>
        /// <returns></returns>
        public bool SetSysData(DataTable ds, string UpEmp)
        {
            bool ret = false;
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            // UpEmp is passed on unchanged alongside the table, in the same argument order.
            ret = msys.SetSysData(ds, UpEmp);
            msys.Dispose();
            return ret;
        }

        /// <summary>
        /// システムマスタの１レコードのアップデート
        /// </summary>
        /// <param name="code"></param>
        /// <param name="inf"></param>
        /// <returns></returns>
        public bool SetSysDataOne(string code, string inf, string UpEmp)
        {
            bool ret = false;
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            ret = msys.SetSysDataOne(code, inf, UpEmp);
            msys.Dispose();
            return ret;
        }

        /// <summary>
        /// システムマスタの１レコードの読込み
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string GetSysDataOne(int code)
        {
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            // The record is chosen by an integer code here, while SetSysDataOne takes its code as
            // a string.
            string ret = msys.GetSysDataOne(code);
            msys.Dispose();
            return ret;
        }

        /// <summary>
        ///  システムマスタの本体アップデート
        /// </summary>
        /// <returns></returns>
        public bool MasterUpadate()
        {
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            // Success or failure is whatever the data layer reports, and no exception is caught
            // here.
            bool ret = msys.MasterUpadate();
            msys.Dispose();
            return ret;
        }

        /// <summary>
        /// システムマスタの年次更新
        /// </summary>
        /// <returns></returns>
        public bool YearUpadate()
        {
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            bool ret = msys.YearUpadate();
            msys.Dispose();
            return ret;
        }

        /// <summary>
        /// 登録情報の読取（ライセンス用）
        /// </summary>
        /// <returns></returns>
        public bool GetRegInfo()
        {
            EEdb.MSysDac msys = new EEdb.MSysDac(_EnvCls);
            bool ret = msys.YearUpadate();
            msys.Dispose();
            return ret;
        }
    }
}
