/*
 * Checks a login ID and password against the login table, joined to the employee table for the
 * name, using query and connection helpers inherited from FormDefCls; the caller gets a DataSet or
 * null.
 */
using System;
using System.Data;
using System.Data.SQLite;

using EELib;

namespace EEdb {
    public class MLoginDac : FormDefCls {
        #region コンストラクタ

        /// <summary>
		///  コンストラクタ
		/// </summary>
		public MLoginDac(Enviroment env)
            : base(env) {
        }

        #endregion

        #region 内部関数

               
        #region public DataSet LoginAuth(string loginId, string passwd)
        /// <summary>
        /// ユーザ認証を行います
        /// </summary>
        /// <param name="loginId">
        ///  ログインID
        /// </param>
        /// <param name="passwd">
        ///  パスワード
        /// </param>
		///  <returns>
		///  		ログイン情報のＤＳ（該当なし・エラー時は　ＮＵＬＬ）
		///  </returns>
		public DataSet LoginAuth(string loginId, string passwd) {
			try {
				ErrPoint = "LoginAuth START";
				
				// Single quotes are doubled to keep each value inside its literal, e.g. O'Neil
				// becomes O''Neil; a null argument becomes an empty string.
				QuearyString = "SELECT e.Emp_Code,e2.Emp_Name, e.Authority "
						+ " From M_Login e "
						+ " LEFT OUTER JOIN M_Emp e2 ON e2.Emp_Code=e.Emp_Code"
						+ " WHERE e.Status_Flg=1"
						+ " AND e.Delete_Flg=0"
						+ " AND e.Login_ID='" + (loginId ?? "").Replace("'", "''") + "'"
						+ " AND e.Password='" + (passwd ?? "").Replace("'", "''") + "'";
				
				Connect();
                DataSet myDataSet = Execute2();
				Disconnect();
				
				//該当レコードなし
				if (myDataSet != null && myDataSet.Tables[ 0 ].Rows.Count == 0) {
					// An empty result is disposed and replaced by null, so callers see null both
					// for no match and for an error.
					myDataSet.Dispose();
					myDataSet = null;
				}
				
				return myDataSet;
			
			} catch (Exception e) {
				// On any exception the message is logged, the connection closed and null returned.
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}
		
		#endregion
        #endregion
    }
}
