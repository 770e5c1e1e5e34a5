/*
 * Base for the data-access classes: one SQLite connection, one transaction and one prepared
 * parameter command live in instance fields that derived classes share. A caller runs Connect,
 * which opens the file named by the environment's DbFileName, then either sets QuearyString and
 * calls Execute, Execute2 or ExecuteNonQuery, or calls SetParamSQL, adds one SetParamEach per '?'
 * in order and runs a parameter method. BeginTransaction with Commit or Rollback can bracket the
 * work, and Disconnect or Dispose closes the connection.
 */
using System;

using System.Data;
using EELib;

namespace EEdb
{
	public class DacBase : IDisposable
	{
		private System.Data.SQLite.SQLiteConnection connection;
		private System.Data.SQLite.SQLiteTransaction transaction;
		private bool openflg=false;
		/// <summary>
		/// Must be set, by the env constructor or EnvCls, before Connect or OutputLog, which read
		/// DbFileName and LogFileName from it; the parameterless constructor leaves it null.
		/// </summary>
		public EELib.Enviroment _EnvCls=null;

		public EELib.Enviroment EnvCls
		{
			set	{_EnvCls= value;}
		}

		public string ConDir="";
		public string ConnectionString
		{	set	{ConDir = value;}
				get	{return ConDir;} 
		}

		public System.Data.SQLite.SQLiteConnection Connection
		{	get {return connection;} }

		string connectionString=string.Empty;
		private string quearyString = string.Empty;
		public string QuearyString
		{	set	{quearyString = value;}
			get	{return quearyString ;} 
		}
		/// <summary>
		/// When non-empty, OutputLog writes this label and the detail position instead of the
		/// connection string and SQL; it keeps its value for later calls.
		/// </summary>
		public string ErrPoint="";

		public bool IsOpen
		{
			get {return openflg;}
		}
		public DacBase(EELib.Enviroment env)
		{
			_EnvCls = env;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DacBase()
		{
		}

		/// <summary>
		/// ログ出力
		/// </summary>
		/// <param name="txt"></param>
		/// <param name="detailPos"></param>
		public void OutputLog(string txt,string detailPos)
		{
			LogOut log = new LogOut();
			log.LogFileName = _EnvCls.LogFileName;

			if (ErrPoint == "")
			{
				log.DebugLogWrite(txt + "\nConnection=" + connectionString + "\nSQL=" + quearyString); 
			}
			else
			{
				log.DebugLogWrite(txt + "\n" + ErrPoint+" "+ detailPos +"\n");
			}
		}


		/// <summary>
		/// 接続
		/// </summary>
		public void Connect()
		{
			this.connectionString = GetConnectionString();
			// Each call makes a new connection object and replaces the field; if Open throws,
			// openflg is not set.
			this.connection = new System.Data.SQLite.SQLiteConnection() ;
			this.connection.ConnectionString=this.connectionString;
			this.connection.Open();
			openflg=true;
		}

		/// <summary>
		/// 接続文字列の取得
		/// </summary>
		/// <returns></returns>
		private string GetConnectionString() 
		{
			return "Data Source=" + _EnvCls.DbFileName  ;
		}

		/// <summary>
		/// 切断
		/// </summary>
		public void Disconnect()
		{
			// Closes only an open connection, but openflg is cleared in every case, so IsOpen
			// reads false after any call.
			if (this.connection != null && this.connection.State == System.Data.ConnectionState.Open)
			{
				this.connection.Close() ;
				this.connection.Dispose() ;
				this.connection = null;
			}
			openflg=false;
		}

		/// <summary>
		/// データリード処理
		/// </summary>
		/// <returns></returns>
		public System.Data.SQLite.SQLiteDataReader ExecuteReader()
		{
			using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(quearyString,connection))
			{
				return cmd.ExecuteReader() ;
			}
		}

		/// <summary>
		/// Excuteの実行
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable Execute()
		{
			using (System.Data.SQLite.SQLiteDataAdapter da = new System.Data.SQLite.SQLiteDataAdapter (quearyString, connection))
			{
				System.Data.DataTable	ds = new System.Data.DataTable();
				// A query with no rows yields an empty table, not null; errors propagate to the
				// caller.
				da.Fill(ds);
				return ds	;
			}
		}

		/// <summary>
		/// Excuteの実行
		/// </summary>
		/// <returns></returns>
		public System.Data.DataSet Execute2()
		{
			using (System.Data.SQLite.SQLiteDataAdapter da = new System.Data.SQLite.SQLiteDataAdapter (quearyString, connection))
			{
				System.Data.DataSet	ds = new System.Data.DataSet();
				da.Fill(ds);
				return ds;
			}
		}

		/// <summary>
		/// 補足してExcuteの実行
		/// </summary>
		/// <returns></returns>
		public System.Data.DataSet Execute3(DataSet ds,string tablename)
		{
			// Uses the prepared _cmd rather than QuearyString, so SetParamSQL and its parameters
			// must come first; rows are added to tablename in the given DataSet.
			using (System.Data.SQLite.SQLiteDataAdapter da = new System.Data.SQLite.SQLiteDataAdapter(_cmd))
			{
				da.Fill(ds,tablename);
				return ds;
			}
		}

		private System.Data.SQLite.SQLiteCommand _cmd=null;
		/// <summary>
		/// メソッド名：パラメータ付きのSQLを実行（データセット取得）
		/// 機　　能：パラメータ付きのSQLを実行し、データセットを返す
		/// 注　　意：なし
		/// 引　　数：なし
		/// 戻 り 値：データセット型
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable ExecuteParam()
		{
			try
			{
				System.Data.SQLite.SQLiteDataAdapter	da = new System.Data.SQLite.SQLiteDataAdapter(_cmd);
				System.Data.DataSet	ds = new System.Data.DataSet();
				// Unlike ExecuteParam2, this catches errors, logs them and returns null, so
				// callers must check for null.
				da.Fill(ds);
				return ds.Tables[0];
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				return null;
			}
		}

		/// <summary>
		/// パラメータ付きのSQLを設定
		/// </summary>
		/// <param name="sql"></param>
		public void SetParamSQL(string sql)
		{
			// Binds to the current connection, so call it after Connect; it replaces any earlier
			// command with its parameters. Placeholders are positional '?', filled in SetParamEach
			// order.
			_cmd =  new System.Data.SQLite.SQLiteCommand(connection) ;
			_cmd.CommandText = sql;
			_cmd.Prepare();
		}
		public void SetParam(System.Data.DataTable dt, int idx, bool[] blset)
		{
			_cmd.Parameters.Clear() ;
			// Adds row idx's columns in column order, skipping those flagged true; blset needs an
			// entry per column. E.g. three columns flagged false, true, false bind columns 0 and
			// 2.
			for (int i = 0; i < dt.Columns.Count; i++)
			{
				if (blset[i] == false)
				{
					SetParamEach(dt.Rows[idx][i]);
				}
			}
		}

		/// <summary>
		/// メソッド名：パラメータ付きの値のセット
		/// 機　　能：パラメータ付きのSQLをクリアパラメータのセットを行う
		/// 注　　意：ClearParamと違いこちらはSetParamSQLのSQLをクリアしない
		/// 引　　数：object:値
		/// 戻 り 値：
		/// </summary>
		/// <param name="ival"></param>
		public void SetParamEach(object ival)
		{
			// Appends an unnamed parameter, so each call fills the next '?'; reusing one command
			// needs ClearParam between executions.
			System.Data.SQLite.SQLiteParameter p = _cmd.CreateParameter() ;
			p.Value = ival ;
			_cmd.Parameters.Add(p) ;
		}
		/// <summary>
		/// メソッド名：パラメータ付きのSQLをクリア
		/// 機　　能：パラメータ付きのSQLをクリアする
		/// 注　　意：なし
		/// 引　　数：
		/// 戻 り 値：
		/// </summary>
		public void ClearParam()
		{
			if(_cmd != null && _cmd.Parameters != null)
			{
				_cmd.Parameters.Clear();
			}
		}

		/// <summary>
		/// メソッド名：パラメータ付きのSQLの実行（更新用）
		/// 機　　能：パラメータ付きのSQLを実行し結果を返す（更新系）
		/// 注　　意：アプリケーションを呼ぶ際に必ず最初にSetされているか確認
		/// 引　　数：なし
		/// 戻 り 値：int:影響を受けた行数
		/// </summary>
		/// <returns></returns>
		public int ParamExecuteNonQuery()
		{
			// Returns the affected row count; exceptions propagate, so callers handle rollback.
			return _cmd.ExecuteNonQuery() ;
		}

		/// <summary>
		/// ExecuteNonQueryの実行
		/// </summary>
		/// <returns></returns>
		public int ExecuteNonQuery()
		{
			using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(quearyString,connection))
			{
				return cmd.ExecuteNonQuery() ;
			}
		}

		/// <summary>
		/// メソッド名：パラメータ付きのSQLを実行（データセット取得）
		/// 機　　能：パラメータ付きのSQLを実行し、データセットを返す
		/// 注　　意：なし
		/// 引　　数：なし
		/// 戻 り 値：データセット型
		/// </summary>
		/// <returns></returns>
		public System.Data.DataSet ExecuteParam2()
		{
			using (System.Data.SQLite.SQLiteDataAdapter da = new System.Data.SQLite.SQLiteDataAdapter(_cmd))
			{
				System.Data.DataSet ds = new System.Data.DataSet();
				da.Fill(ds);
				return ds;
			}
		}

		public bool IsTransact()
		{
			bool ret = true;

			if (transaction == null)
			{
				ret = false;
			}
			return ret;
		}

		public void BeginTransaction()
		{
			// Does nothing without a connection object, so Connect must come first.
			if (this.connection != null)
			{
				this.transaction = this.connection.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
			}
		}
		
		public void Commit()
		{
			// Clearing the field makes a second Commit or Rollback do nothing, so a catch block
			// may call Rollback after Commit has run.
			if (transaction != null)
			{
				this.transaction.Commit() ;
				this.transaction = null;
			}
		}

		public void Rollback()
		{
			if (transaction != null)
			{
				this.transaction.Rollback() ;
				this.transaction = null;
			}
		}

		public void Dispose()
		{
			Disconnect() ;
			GC.SuppressFinalize(this) ;
		}

		/// <summary>
		/// テーブル情報取得処理
		/// </summary>
		/// <param name="Table"></param>
		/// <returns></returns>
		public System.Data.DataTable GetPragma(string Table)
		{
			Connect();

			System.Data.DataTable	ds = new System.Data.DataTable();
			try
			{
				using (System.Data.SQLite.SQLiteDataAdapter	da1 = new System.Data.SQLite.SQLiteDataAdapter("PRAGMA table_info(" + Table + ")", connection))
				{
					da1.Fill(ds);
				}
			}
			finally
			{
				Disconnect();
			}
			return ds;
		}


	}
}
