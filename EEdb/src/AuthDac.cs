/*
 * Reads the authority-level list from M_AuthName using the DacBase query helpers; the four string
 * properties only hold values set by callers and are not read by the query.
 */
using System;

using System.Data;
using EELib;

namespace EEdb
{
	/// <summary>
	/// 権限情報アクセスクラス
	/// </summary>
	public class AuthDac:DacBase
	{
		private string _AuthName=null;

		public AuthDac(EELib.Enviroment env):base(env)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public AuthDac()
		{
		}

		/// <summary>
		/// 権限レベル名
		/// </summary>
		public string AuthName
		{
			set {_AuthName = value;}
			get {return(_AuthName);}
		}

		/// <summary>
		/// コメント
		/// </summary>
		private string _Comment=null;
		public string Comment
		{
			set {_Comment = value;}
			get {return(_Comment);}
		}

		/// <summary>
		/// 社員コード
		/// </summary>
		private string _EmpCode=null;
		public string EmpCode
		{
			set {_EmpCode = value;}
			get {return(_EmpCode);}
		}

		/// <summary>
		/// 社員名
		/// </summary>
		private string _EmpName=null;
		public string EmpName
		{
			set {_EmpName = value;}
			get {return(_EmpName);}
		}

		/// <summary>
		/// 認証レベルリストの取得
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable GetAuthList()
		{
			try
			{
				// COALESCE turns a NULL Comment into '' so column 1 is never DBNull. The SQL is
				// set before Connect so that a failed Connect is logged with this text.
				QuearyString = "SELECT Auth_Name, COALESCE(Comment,'')  From M_AuthName  ";
				Connect();
				System.Data.DataTable	ds = Execute();

				// Null means either no rows or a logged error; on success the connection stays
				// open until Disconnect or Dispose.
				if (ds.Rows.Count == 0)
				{
					//該当データなし
					return null;
				}
				return ds;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Disconnect();
				return null;
			}
		}
	}
}
