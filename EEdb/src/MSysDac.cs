/*
 * Reads and updates M_System settings, rows of Code and Info, and runs two maintenance jobs, each
 * in one transaction on one connection. MasterUpadate may purge retired rows, then switches
 * pending rows whose Validate_Date has arrived in the tables listed in M_MasterTable for MenteType
 * 1; YearUpadate may purge former employees. Settings are read by code through GetSysDataOne,
 * which reuses an open connection so the reads stay inside the job's transaction. A failing step
 * logs, rolls back and returns false.
 */
using System;

using System.Data;
using EELib;

namespace EEdb
{
	/// <summary>
	/// システム情報テーブルアクセス
	/// </summary>
	public class MSysDac:DacBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public MSysDac(EELib.Enviroment env):base(env)
		{
		}

		/// <summary>
		/// システム情報リストの取得
		/// </summary>
		/// <returns></returns>
		public System.Data.DataTable GetSysData()
		{
			// A non-empty ErrPoint makes OutputLog print this label instead of the SQL; it stays
			// set on this instance for later calls.
			ErrPoint = "廃止データ削除処理";
			try
			{
				Connect();

				QuearyString = "SELECT COALESCE(Code,0),COALESCE(Info,'')   From M_System";
				System.Data.DataTable table = Execute();
				Disconnect();
				return table;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Disconnect();
				return null;
			}
		}

		/// <summary>
		/// システム情報のセット
		/// </summary>
		/// <returns></returns>
		public bool SetSysData(System.Data.DataTable ds,string UpEmp)
		{
			bool ret = false;

			try
			{

				Connect();
				BeginTransaction() ;

				SetParamSQL("UPDATE M_System SET " +
					"Info=?,Update_Emp_Name=?,Update_Date=datetime('now', 'localtime') " +
					" WHERE Code=?");

				// Column 0 of each row is the Code and column 1 the new Info; parameters follow
				// placeholder order Info, Update_Emp_Name, Code. All rows share one transaction,
				// so one failure undoes them all.
				foreach (DataRow dr in ds.Rows)
				{
					// SetParamEach appends, so without this the second row would carry six
					// parameters.
					ClearParam();
					SetParamEach(dr[1]);
					SetParamEach(UpEmp);
					SetParamEach(dr[0]);
					ParamExecuteNonQuery() ;
				}
				Commit();
				ret = true;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Rollback() ;
				ret = false;
			}
			finally
			{
				Disconnect();
			}
			return ret;
		}

		/// <summary>
		/// システム情報のセット
		/// </summary>
		/// <returns></returns>
		public bool SetSysDataOne(string code, string info, string UpEmp)
		{
			bool ret = false;

			try
			{

				Connect();
				BeginTransaction() ;

				SetParamSQL("UPDATE M_System SET " +
					"Info=?,Update_Emp_Name=?,Update_Date=datetime('now', 'localtime') " +
					" WHERE Code=?");

				SetParamEach(info);
				SetParamEach(UpEmp);
				SetParamEach(code);
				ParamExecuteNonQuery() ;
				Commit();
				ret = true;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Rollback() ;
				ret = false;
			}
			finally
			{
				Disconnect();
			}
			return ret;
		}

		/// <summary>
		/// システム情報1件の取得
		/// </summary>
		/// <returns></returns>
		public string GetSysDataOne(int code)
		{
			ErrPoint = "廃止データ削除処理";
			bool flgOpenStatus=false;
			try
			{
				// Reusing an open connection keeps these reads on the caller's connection and
				// transaction; it disconnects only if it connected itself.
				if (IsOpen)
				{
					flgOpenStatus = true;
				}
				else
				{
					Connect();
				}

				// This replaces _cmd, so a caller must read settings before preparing its own
				// command, as the removal methods do.
				SetParamSQL("SELECT COALESCE(Info,'')  From M_System" +
					"  WHERE Code=?");

				SetParamEach(code);
				DataTable ds = ExecuteParam();
				string ret="";
				if (ds != null && ds.Rows.Count > 0 && ds.Rows[0][0] != DBNull.Value)
				{
					ret = ds.Rows[0][0].ToString();
				}
				if (!flgOpenStatus)
				{
					Disconnect();
				}
				return ret;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				if (!flgOpenStatus)
				{
					Disconnect();
				}
				return "";
			}
		}

		/// <summary>
		/// マスタ情報の取得
		/// </summary>
		/// <returns></returns>
		private System.Data.DataSet GetMastData(int code)
		{
			// MenteType chooses the table list: 1 for validity switching and invalid-row purge, 2
			// for old-row purge, 3 for employee purge. Column 0 is the table name, column 1 the
			// key columns.
			QuearyString = "SELECT COALESCE(TableName,'') ,COALESCE(KeyCol,'') " +
				" FROM M_MasterTable"+
				" WHERE MenteType=" + code.ToString();
			return Execute2();
		}

		/// <summary>
		/// 廃止データの削除
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		private bool RemoveOldData(System.Data.DataSet ds)
		{
			string rmv = GetSysDataOne(51);
			string unitS = GetSysDataOne(52);

			DateTime dt;
			// The base is tomorrow at midnight, moved back by setting 51 in units from setting
			// 52: 0 means days, 1 months, anything else years. For example, 3 with unit 1 on 10
			// Apr gives 11 Jan; rows retired before that are removed.
			dt=DateTime.Today.Date.AddDays(1);

			int i;
			// Setting 51 must be an integer; otherwise nothing is deleted and false is returned.
			if (int.TryParse(rmv,out i) == false)
			{
				OutputLog("基本情報の過去データ削除間隔が正しくありません。","廃止データ削除処理");
				return false;
			}
			else if (unitS == "0")
			{
				dt=dt.AddDays(-i);
			} 
			else if (unitS == "1")
			{
				dt=dt.AddMonths(-i);
			}
			else
			{
				dt=dt.AddYears(-i);
			}

			try
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					SetParamSQL("DELETE FROM " + dr[0].ToString() +
						" WHERE Status_Flg=2 AND Last_Validate_Date < ?");
					SetParamEach(dt);
					ParamExecuteNonQuery();
				}
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"廃止データ削除処理");
				return false;
			}
			return true;
		}


		/// <summary>
		/// 無効データの削除
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		private bool RemoveInvalidData(System.Data.DataSet ds)
		{
			try
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					// Removes retired rows with no Last_Validate_Date, NULL or empty, whatever
					// their age.
					SetParamSQL("DELETE FROM " + dr[0].ToString() +
						" WHERE Status_Flg=2 AND (Last_Validate_Date IS NULL OR Last_Validate_Date='') ");
					ParamExecuteNonQuery();
				}
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"無効データ削除処理");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 社員データの削除
		/// </summary>
		/// <param name="ds"></param>
		/// <returns></returns>
		private bool RemoveEmpData(System.Data.DataSet ds)
		{
			// Setting 102 is the interval and setting 6 a month, which must parse to 1 through 12;
			// both are checked before any delete.
			string rmv = GetSysDataOne(102);
			string month = GetSysDataOne(6);

			if (month == "")
			{
				OutputLog("基本情報の事業開始月が正しくありません。","社員データ削除処理");
				return false;
			}
			else
			{	
				int imon;
				if (int.TryParse(month,out imon) == false)
				{
					OutputLog("基本情報の事業開始月が正しくありません。","社員データ削除処理");
					return false;
				}
				else if (imon < 1 || imon > 12)
				{
					OutputLog("基本情報の事業開始月が正しくありません。","社員データ削除処理");
					return false;
				}
			}

			int i;
			if (rmv == "")
			{
				OutputLog("基本情報の削除間隔が正しくありません。","社員データ削除処理");
				return false;
			}
			else
			{
				if (int.TryParse(rmv,out i) == false)
				{
					OutputLog("基本情報の削除間隔が正しくありません。","社員データ削除処理");
					return false;
				}
			}


			DateTime dt;
			// The cutoff is the first day of that month in the current year, moved back interval
			// plus one years; e.g. month 4 with interval 2 gives the first of month 4 three years
			// before the current year.
			dt=DateTime.Parse(DateTime.Today.Year.ToString() + "/" + month + "/1").AddYears(-(i + 1));

			try
			{
				foreach (DataRow dr in ds.Tables[0].Rows)
				{
					// Dependent rows go first because their subquery reads M_Emp; deleting from
					// M_Emp first would leave them unmatched.
					SetParamSQL("DELETE FROM " + dr[0].ToString() +
						" WHERE Emp_Code IN (Select Emp_Code FROM M_Emp WHERE Stat=1 AND Taisyoku<?)");
					SetParamEach(dt);
					ParamExecuteNonQuery();
				}
				SetParamSQL("DELETE FROM M_Emp WHERE  Stat=1 AND Taisyoku<?");
				SetParamEach(dt);
				ParamExecuteNonQuery();
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"社員データ削除処理");
				return false;
			}

			return true;
		}

		/// <summary>
		/// マスタ情報の更新
		/// </summary>
		/// <returns></returns>
		public bool MasterUpadate()
		{
			string kind = "";
			System.Data.DataSet ds = null;
			bool ret = false;

			ErrPoint = "マスタ更新";
			try
			{
				Connect();
				BeginTransaction() ;
				// Setting 50 equal to "1" turns on the old-row purge over the MenteType 2 list.
				kind = GetSysDataOne(50);

				if (kind == "1")
				{
					ds = GetMastData(2);
					if (ds != null)
					{
						ret = RemoveOldData(ds);
						if (ret == false)
						{
							Rollback();
							Disconnect();
							return false;
						}
					}
				}
				kind = GetSysDataOne(53);
				if (kind == "1")
				{
					// When the old-row purge already loaded a list, the invalid-row purge reuses
					// that MenteType 2 list instead of loading MenteType 1.
					if (ds == null)
					{
						ds = GetMastData(1);
					}
					if (ds != null)
					{
						ret = RemoveInvalidData(ds);
						if (ret == false)
						{
							Rollback();
							Disconnect();
							return false;
						}
					}
				}
				ds = GetMastData(1);
				if (ds != null)
				{
					foreach (DataRow dr in ds.Tables[0].Rows)
					{
						ret = MasterUpadateEach(dr[0].ToString(), dr[1].ToString());
						if (ret == false)
						{
							Rollback();
							Disconnect();
							return false;
						}
					}
				}
				// With no MenteType 1 tables and both purges off, ret is still false here, so the
				// work is rolled back yet true is returned.
				if (ret == true)
				{
					Commit();
				}
				else
				{
					Rollback();
				}
				Disconnect();
				return true;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Rollback();
				Disconnect();
				return false;
			}

		}

		/// <summary>
		/// 年度更新
		/// </summary>
		/// <returns></returns>
		public bool YearUpadate()
		{
			string kind = "";
			System.Data.DataSet ds;
			bool ret = false;

			ErrPoint = "年度更新処理";
			try
			{
				Connect();
				BeginTransaction() ;
				kind = GetSysDataOne(100);

				// Settings 100 and 101 must both be "1"; kind then holds setting 101's value,
				// which the return uses, so 100 "1" with 101 "0" returns true.
				if (kind == "1")
				{
					kind = GetSysDataOne(101);
					if (kind == "1")
					{
						ds = GetMastData(3);
						if (ds != null)
						{
							ret = RemoveEmpData(ds);
						}
					}
				}

				// Returns true when the purge was switched off or done; false when it failed and
				// was rolled back, or on an exception.
				if (ret == true)
				{
					Commit();
				}
				else
				{
					Rollback();
				}
				Disconnect();
				return ret || kind != "1";
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"");
				Rollback();
				Disconnect();
				return false;
			}
		}



		/// <summary>
		/// マスタ情報の更新
		/// </summary>
		/// <returns></returns>
		public bool MasterUpadateEach(string Tablename, string keycol)
		{
			// keycol is a comma-separated list of key columns; an empty one makes the whole
			// MasterUpadate fail.
			if (keycol == "")
			{
				OutputLog(Tablename + "のキーコード列名が正しくありません。","マスタ更新処理");
				return false;
			}

			string[] col;	
			DateTime dt;
			string strkeycon;
			DataTable ds;
			col = keycol.Split(',');
			try
			{
				dt=(DateTime.Today.Date.AddDays(1)).AddSeconds(-1);		//	1秒前にして処理
				strkeycon = "";
				// This rebuilds keycol itself; the SELECT lists key columns in col order, so row
				// column i matches col[i].
				for (int i = 0; i < col.Length; i++)
				{
					if (strkeycon != "")
					{
						strkeycon += ",";
					}
					strkeycon += col[i];
				}
				// Validate_Date is compared as text against the end of today in yyyy-MM-dd
				// HH:mm:ss form, so stored values in that form dated today or earlier qualify.
				QuearyString ="SELECT " + strkeycon + " FROM " + Tablename + 
					" WHERE Status_Flg=0 AND Validate_Date <='" + 
					dt.ToString("yyyy-MM-dd HH:mm:ss") + "'";
				
					ds = Execute();
				if (ds != null)
				{
					string strkeycond = "";
					for (int i = 0; i < col.Length; i++)
					{
						// One placeholder per key; e.g. keycol "A,B" gives " AND A=? AND B=?".
						strkeycond += " AND " + col[i] + "=?";
					}
					ClearParam();
					// First retire the current row (Status_Flg 1) sharing a key with each due
					// pending row, then promote the pending row (0) to 1; the reverse order would
					// retire the rows just promoted.
					string sql ="UPDATE " + Tablename + 
							" SET Status_Flg=2, Last_Validate_Date=datetime('now', 'localtime'), Update_Date=datetime('now', 'localtime'),Update_Emp_Name='システム'" +
							" WHERE Status_Flg=1  " + strkeycond ;
					SetParamSQL(sql);

					foreach (DataRow dr in ds.Rows)
					{
						ClearParam();
						for (int i = 0; i < col.Length ; i++)
						{
							SetParamEach(dr[i]);
						}
						ParamExecuteNonQuery();
					}
					ClearParam();
					sql ="UPDATE " + Tablename +
						" SET Status_Flg=1, Update_Date=datetime('now', 'localtime'),Update_Emp_Name='システム'" +
						" WHERE Status_Flg=0  " + strkeycond ;
					SetParamSQL(sql);

					foreach (DataRow dr in ds.Rows)
					{
						ClearParam();
						for (int i = 0; i < col.Length ; i++)
						{
							SetParamEach(dr[i]);
						}
						ParamExecuteNonQuery();
					}
				}
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"有効データの切り替え");
				return false;
			}
			return true;
		}

		/// <summary>
		/// 年度更新の登録処理
		/// </summary>
		/// <returns></returns>
		public bool GetRegInfo()
		{
			// Runs the year update on a new instance so its connection and command do not replace
			// this one's, then disposes it.
			MSysDac dac = new MSysDac(_EnvCls);
			bool ret = dac.YearUpadate();
			dac.Dispose();
			return ret;
		}

	}
}
