/*
 * Checks a login ID and password through the data layer's MLoginDac. When a matching row comes
 * back, it keeps the employee code, employee name and authorization name in this object for later
 * reads through its properties. LoginAuth must succeed before those properties hold values for the
 * current user. GetAuthList just passes the call on to the data layer's AuthDac.
 */
using System;
using System.Data;
using EELib;
using EEdb;

namespace EEMess
{
    /// <summary>
    /// 認証管理用クラス
    /// </summary>
    public class AuthDac : DacBase
    {
        public AuthDac(Enviroment env) : base(env) { }

        /* メンバー取得用変数 */
        /// <summary>
        /// 認証名
        /// </summary>
        private string _AuthName;
        /// <summary>
        /// 認証名
        /// </summary>
        public string AuthName
        {
            get { return _AuthName; }
            set { _AuthName = value; }
        }
        /// <summary>
        /// 教職員コード
        /// </summary>
        private string _EmpCode;
        /// <summary>
        /// 教職員コード
        /// </summary>
        public string EmpCode
        {
            get { return _EmpCode; }
            set { _EmpCode = value; }
        }
        /// <summary>
        /// 教職員名
        /// </summary>
        private string _EmpName;
        /// <summary>
        /// 教職員名
        /// </summary>
        public string EmpName
        {
            get { return _EmpName; }
            set { _EmpName = value; }
        }

        /// <summary>
        /// ログイン許可判定とシステム設定
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="passwd"></param>
        /// <returns></returns>
        public bool LoginAuth(string loginId, string passwd)
        {
            DataSet rt;
            int idx = 0;
            bool ret = false;

            try
            {
                ErrPoint = "LoginAuth START";

                //ユーザ認証情報抽出
                EEdb.MLoginDac mld = new EEdb.MLoginDac(_EnvCls);
                // The data layer returns a DataSet, and only the first row of its first table is
                // read. A null set, a set with no tables or a table with no rows all count as a
                // failed login.
                rt = mld.LoginAuth(loginId, passwd);

                if (rt != null && rt.Tables.Count > 0 && rt.Tables[0].Rows.Count > 0)
                {
                    // Columns are read by position: 0 is the employee code, 1 the name and 2 the
                    // authorization name, so the query's column order must stay fixed. On a failed
                    // login these fields keep whatever an earlier call left in them.
                    _EmpCode = rt.Tables[0].Rows[0][idx].ToString(); idx++;
                    _EmpName = rt.Tables[0].Rows[0][idx].ToString(); idx++;
                    _AuthName = rt.Tables[0].Rows[0][idx].ToString();
                    ret = true;
                }
                return ret;
            }
            catch (Exception ex)
            {
                // Exceptions are logged with ErrPoint still set to the start marker and are
                // reported as a failed login instead of being thrown.
                this.OutputLog(ex.Message, "");
                return false;
            }
        }

        /// <summary>
        /// 認証リスト
        /// </summary>
        /// <returns></returns>
        public DataTable GetAuthList()
        {
            EEdb.AuthDac auth = new EEdb.AuthDac(_EnvCls);
            return auth.GetAuthList();
        }
    }
}
