/*
 * Reads screen definitions from the form master tables and turns them into SQL that reads,
 * searches, inserts, updates and deletes rows in the data table each form names. The head row's
 * Read_SQL text is split on semicolons, and callers use part 0 as the code column, part 1 as the
 * grouping column and part 2 as the table name. GetDbInfo loads the per-field storage map into
 * _Detail, which the insert, update and delete builders read, so it must run first on the same
 * instance. Values are bound by position, so each SetParamEach sequence must follow the
 * placeholder order of the SQL set just before it.
 */
using System;
using System.Data;
using System.Text;
using EELib;

namespace EEdb
{
	/// <summary>
	/// データベースアクセスクラス(抽象クラス) フォーム情報検索
	/// </summary>
	public class FormDefCls : DacBase
	{
		/// <summary>
		/// Field storage map, one entry per row returned by GetDbInfo: field ID, save flag, column
		/// name, select expression, table and parent control. It is null until GetDbInfo succeeds,
		/// and each successful call replaces the whole array.
		/// </summary>
		private FormDetailCls[] _Detail;

		/// <summary>
		/// Passes the environment to DacBase and sets nothing else, so _Detail starts out null.
		/// </summary>
		public FormDefCls(Enviroment env)
			: base(env)
		{
		}


		/// <summary>
		/// フォーム定義情報
		/// </summary>
		/// <param name="FormId">フォームID</param>
		/// <param name="AuthType">権限名称</param>
		/// <returns></returns>
		public DataSet GetFormData(int FormId, string AuthType, int opt, string ParentName)
		{
			// Builds a DataSet for one form: the head row in ParentName + "_Head", the field rows
			// in ParentName + "_Detail", and one table of choices per selection-list field, named
			// after that field's ID. With ParentName "" the names are "_Head" and "_Detail".
			DataSet rs;
			string selData;
			DataTable selDt;
			int selId, flgOpt;

			try
			{
				// An empty ParentName means this call opens and closes its own connection; a
				// non-empty one leaves both to the caller, who must already have it open.
				if (ParentName == "")
				{
					// ＤＢコネクション
					Connect();
				}

				// フォーム情報
				QuearyString = "SELECT fm.Form_Name,fm.Form_Object,fm.Form_Title,COALESCE(fm.Form_Width,0),COALESCE(fm.Form_Height,0),COALESCE(fm.Backcolor,'') " +
					   ", COALESCE(fm.Image,''), COALESCE(fm.Read_SQL,'')" +
					   ", fm.Update_Date, emp.Emp_Name Emp_name " +
					   "From M_Form_Head fm " +
						"left outer join M_Emp emp ON emp.Emp_Code=fm.Update_Emp_Name " +
						"WHERE fm.ID=" + FormId;

				rs = Execute2();

				if (rs != null && rs.Tables[0] != null)
				{
					rs.Tables[0].TableName = ParentName + "_Head";

					// 明細情報

					DataTable formDef = GetFormDataDetail(opt, FormId, AuthType);
					// A null detail table, which GetFormDataDetail returns when it throws, leaves
					// the DataSet holding only the head table.
					if (formDef != null)
					{
						formDef.TableName = ParentName + "_Detail";
						// A DataTable can belong to only one DataSet, and formDef still belongs to
						// the set ExecuteParam2 returned, so a copy is added while the loop below
						// keeps reading the original.
						rs.Tables.Add(formDef.Copy());

						for (int i = 0; i < formDef.Rows.Count; i++)
						{
							// Object_Type "1" rows always look for a selection list; "10" and "11"
							// rows do so only when opt is 0.
							if ((formDef.Rows[i]["Object_Type"].ToString() == "1")
								|| (opt == 0 && (formDef.Rows[i]["Object_Type"].ToString() == "10" || formDef.Rows[i]["Object_Type"].ToString() == "11")))
							{
								// Input_Conde1 holds the selection list ID and is coalesced to 0
								// by the detail query. For 0, GetSelData returns "", TryParse of
								// that fails, and no list table is added.
								if (int.TryParse(formDef.Rows[i]["Input_Conde1"].ToString(), out selId))
								{
									// データ項目取得
									selData = GetSelData(selId);

									selDt = null;

									// Sel_Num picks the list source: a positive value reads fixed
									// choices from M_Form_List_Detail, while zero or negative,
									// only when opt is 0, runs the list's Sel_Text as a query
									// through GetSQL and DetailData. Example: Sel_Num "0" with opt
									// 1 leaves selDt null and adds nothing.
									if (int.TryParse(selData, out flgOpt))
									{
										if (flgOpt > 0)
										{
											selDt = GetSelDataDetail(selId);
										}
										else if (opt == 0)
										{
											selDt = DetailData(GetSQL(selId));
										}

										if (selDt != null)
										{
											// Column 0 of the detail row is fm.ID in every detail
											// query, so each list table carries the ID of the
											// field it fills.
											selDt.TableName = formDef.Rows[i][0].ToString();
											rs.Tables.Add(selDt.Copy());
										}
									}
								}
							}
						}
					}
				}

				if (ParentName == "")
				{
					// ＤＢコネクション
					Disconnect();
				}
				return rs;

			}
			catch (Exception e)
			{
				// Any failure is logged and followed by Disconnect whatever ParentName was, and
				// null is returned instead of a partial DataSet.
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}

		// 選択データ項目取得
		private string GetSelData(int Sel_Id)
		{
			// Returns Sel_Num of the first matching M_Form_List row as text. IDs of 0 or less
			// return "" without a query; when no row matches, Rows[0] throws and the catch returns
			// "". Either "" makes the caller's TryParse fail.
			string rtn = "";
			DataSet rs;
			string strSql;

			try
			{
				ErrPoint = "GetSelData";

				if (Sel_Id <= 0)
				{
					return "";
				}

				strSql = "SELECT Sel_Num From M_Form_List WHERE Sel_Id=" + Sel_Id.ToString();
				QuearyString = strSql;
				rs = Execute2();
				if (rs != null)
				{
					rtn = rs.Tables[0].Rows[0][0].ToString();
				}

				return rtn;
			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return "";
			}
		}


		/// <summary>
		/// 選択データ項目取得
		/// </summary>
		/// <param name="Sel_Id">選択リストID</param>
		/// <returns></returns>
		public DataTable GetSelDataDetail(int Sel_Id)
		{
			// Returns the choices of a fixed list in Sel_No order, with Sel_Text aliased as Value
			// and Sel_Code as Code, defaulting to '0'. It uses the open connection and never
			// connects itself.
			if (Sel_Id <= 0)
			{
				return null;
			}

			try
			{
				DataTable rtn;
				ErrPoint = "GetSelData Point2";

				string strSql = "SELECT Sel_No ,Sel_Text Value,COALESCE(Sel_Code,'0') Code " +
				   " FROM M_Form_List_Detail WHERE Sel_Id=" + Sel_Id.ToString() + " ORDER BY Sel_No";

				QuearyString = strSql;
				// クエリー実行
				rtn = Execute();
				return rtn;
			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}

		public string GetSQL(int selno)
		{
			// Reads the Sel_Text that GetFormData runs as SQL. Only row 0 is used, because the
			// loop body breaks after its first pass; no rows gives "", and a null result or
			// exception is logged, disconnects and gives "".
			DataSet rs;
			string sql = "";
			string strSql;

			try
			{
				ErrPoint = "GetSQL Start";

				// クエリー実行
				strSql = "SELECT Sel_Text FROM M_Form_List_Detail WHERE Sel_Id=" + selno.ToString();

				QuearyString = strSql;
				// クエリー実行
				rs = Execute2();

				int i = 0;
				while (i < rs.Tables[0].Rows.Count)
				{
					sql = rs.Tables[0].Rows[0][0].ToString();
					break;
				}

				ErrPoint = "GetSQL end";

				return sql;

			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return "";
			}
		}

		public DataTable DetailData(string sql)
		{
			// Runs the given SQL text unchanged on the current connection and returns its first
			// table.
			QuearyString = sql;
			// クエリー実行
			return Execute();
		}

		/// <summary> 
		/// フォーム明細情報
		/// </summary> 
		/// <param name="FormId">フォーム定義ID</param>
		/// <param name="AuthType">権限名称</param>
		/// <returns></returns>
		public DataTable GetFormDataDetail(int opt, int FormID, string AuthType)
		{
			try
			{
				// Returns the displayed field rows of a form. The flag picks whether authority
				// filtering applies and opt picks the column set; it runs on the open connection.
				DataSet frmRs;
				bool flag = false;

				// "*" forces the unfiltered definition; the count below can only set flag to true,
				// so it cannot undo this.
				if (AuthType == "*")
				{
					flag = true;
				}

				SetParamSQL("SELECT Count(*)  From M_Form_Auth " +
				   "  WHERE Form_Id=" + FormID.ToString() + "  AND Authority_Name=?");
				SetParamEach(AuthType);

				// 明細情報
				frmRs = ExecuteParam2();

				// A count of 0 means the role has no per-field settings for this form, so all
				// Validate=1 fields of M_Form_Define are used. Example: 0 authority rows gives
				// flag true; 5 rows keep it false and select the filtered queries.
				if (frmRs.Tables[0].Rows.Count > 0 && int.Parse(frmRs.Tables[0].Rows[0][0].ToString()) == 0) {
					flag = true;
				}

				if (flag)
				{
					// opt 0 returns the M_Form_Define_Sys object ID and save flag; other opt
					// values return the object definition ID, a fixed 0 save flag, and the update
					// date with the updater's name from M_Emp, joined only for Status_Flg 1
					// employees. GetFormData reads Object_Type and Input_Conde1 by name and the ID
					// at index 0.
					if (opt == 0) {
						// 権限定義無し
						SetParamSQL("SELECT fm.ID,fm.Label_Name Label_Name, COALESCE(od.Object_Type,1) Object_Type,fm3.Object_ID," +
						   "fm.Input_Ok,COALESCE(od.Input_Restrict,0),COALESCE(od.Input_Conde1,0) Input_Conde1,COALESCE(od.Input_Conde2,0) Input_Conde2,COALESCE(od.Input_Conde3,0) Input_Conde3,COALESCE(od.Input_Conde4,0) Input_Conde4," +
						   "fm.Input_Ness,COALESCE(fm.Label_X,0) Label_X,COALESCE(fm.Label_Y,0) Label_Y, COALESCE(fm.Label_Width,0) Label_Width, COALESCE(fm.Data_X,0) Data_X,COALESCE(fm.Data_Y,0) Data_Y," +
						   "COALESCE(fm.Data_W,0) Data_W,COALESCE(fm.Data_H,1) Data_H,COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg,  fm.Validate,COALESCE(fm3.Comment,''),COALESCE(fm.Backcolor,'')" +
						   ",COALESCE(fm.Image,''),COALESCE(fm.Parent_Object,''), COALESCE(fm3.Parent_Control,''),COALESCE(fm.Tab_Index,0) " +
						   " From M_Form_Define fm" +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   "  Left Outer Join M_Object_Define od ON od.ID=fm3.Object_Id" +
						   "   WHERE fm.Form_Id=" + FormID.ToString() + "  AND fm.Validate=1 ");
					} else {
						// 権限定義無し
						SetParamSQL("SELECT fm.ID,fm.Label_Name Label_Name,COALESCE(od.Object_Type,1)  Object_Type,od.ID,fm.Input_Ok" +
						   ",COALESCE(od.Input_Restrict,0),COALESCE(od.Input_Conde1,0) Input_Conde1,COALESCE(od.Input_Conde2,0) Input_Conde2,COALESCE(od.Input_Conde3,0) Input_Conde3,COALESCE(od.Input_Conde4,0) Input_Conde4," +
						   "fm.Input_Ness,COALESCE(fm.Label_X,0) Label_X,COALESCE(fm.Label_Y,0) Label_Y, COALESCE(fm.Label_Width,0) Label_Width, COALESCE(fm.Data_X,0) Data_X,COALESCE(fm.Data_Y,0) Data_Y,COALESCE(fm.Data_W,0) Data_W,COALESCE(fm.Data_H,1) Data_H,0 DB_Save_Flg, " +
						   "fm.Validate,COALESCE(od.Comment,''),COALESCE(fm.Backcolor,''),COALESCE(fm.Image,''),COALESCE(fm.Parent_Object,'')," +
						   "COALESCE(fm3.Parent_Control,''),COALESCE(fm.Tab_Index,0), fm.Update_Date, emp.Emp_Name Emp_name " +
						   " From M_Form_Define fm " +
						   "left outer join M_Emp emp ON emp.Emp_Code=fm.Update_Emp_Name and emp.Status_Flg=1 " +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   "  Left Outer Join M_Object_Define od ON od.ID=fm3.Object_Id" +
						   "   WHERE fm.Form_Id=" + FormID.ToString() + "  AND fm.Validate=1 ");
					}
				}
				else
				{
					// The WHERE tests fm2.Authority_Name, so only fields with an M_Form_Auth row
					// for this role come back; the CASE expressions take Input_Ok from the
					// authority row when its Id is set, else from the form definition.
					if (opt == 0) {

						// 権限定義有り
						SetParamSQL("SELECT fm.ID,fm.Label_Name Label_Name, COALESCE(od.Object_Type,1) Object_Type,fm3.Object_ID," +
						   "case when fm2.Id is null then fm.Input_Ok else fm2.Input_Ok end " +
						   " ,COALESCE(od.Input_Restrict,0),COALESCE(od.Input_Conde1,0) Input_Conde1,COALESCE(od.Input_Conde2,0) Input_Conde2,COALESCE(od.Input_Conde3,0) Input_Conde3,COALESCE(od.Input_Conde4,0) Input_Conde4," +
						   "fm.Input_Ness,COALESCE(fm.Label_X,0) Label_X,COALESCE(fm.Label_Y,0) Label_Y, COALESCE(fm.Label_Width,0) Label_Width, COALESCE(fm.Data_X,0) Data_X,COALESCE(fm.Data_Y,0) Data_Y,COALESCE(fm.Data_W,0) Data_W,COALESCE(fm.Data_H,1) Data_H," +
						   "COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg,case when fm2.Id is null then 0 else 1 end validate ,COALESCE(od.Comment,'')" +
						   ",COALESCE(fm.Backcolor,''),COALESCE(fm.Image,''),COALESCE(fm.Parent_Object,''), COALESCE(fm3.Parent_Control,''),COALESCE(fm.Tab_Index,0) " +
						   " From M_Form_Define fm " +
						   "  Left Outer Join M_Form_Auth fm2 ON" +
						   "  fm2.Form_Id=fm.FOrm_Id AND fm2.ID=fm.ID" +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   "  Left Outer Join M_Object_Define od ON" +
						   "  od.ID=fm3.Object_ID" +
						   "   WHERE fm.Form_Id=" + FormID.ToString() +
						   "  AND fm.Validate=1 " +
						   " AND fm2.Authority_Name=?");
						SetParamEach(AuthType);
					} else {
						// 権限定義有り
						SetParamSQL("SELECT fm.ID,fm.Label_Name Label_Name,od.Object_Type Object_Type,od.ID," +
						   "case when fm2.Id is null then fm.Input_Ok else fm2.Input_Ok end" +
						   ",od.Input_Restrict,COALESCE(od.Input_Conde1,0) Input_Conde1,COALESCE(od.Input_Conde2,0) Input_Conde2,COALESCE(od.Input_Conde3,0) Input_Conde3,COALESCE(od.Input_Conde4,0) Input_Conde4," +
						   "fm.Input_Ness,COALESCE(fm.Label_X,0) Label_X,COALESCE(fm.Label_Y,0) Label_Y, COALESCE(fm.Label_Width,0) Label_Width, COALESCE(fm.Data_X,0) Data_X,COALESCE(fm.Data_Y,0) Data_Y,COALESCE(fm.Data_W,0) Data_W,COALESCE(fm.Data_H,1) Data_H," +
						   "0 DB_Save_Flg, case when fm2.Id is null then 0 else 1 end validate ,COALESCE(od.Comment,'')" +
						   ",COALESCE(fm.Backcolor,''),COALESCE(fm.Image,''),COALESCE(fm.Parent_Object,''),COALESCE(fm3.Parent_Control,''),COALESCE(fm.Tab_Index,0)," +
						   " fm.Update_Date, emp.Emp_Name Emp_name " +
						   " From M_Form_Define fm " +
						   "left outer join M_Emp emp ON emp.Emp_Code=fm.Update_Emp_Name and emp.Status_Flg=1 " +
						   "  Left Outer Join M_Form_Auth fm2 ON" +
						   "  fm2.Form_Id=fm.FOrm_Id AND fm2.ID=fm.ID" +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   "  Left Outer Join M_Object_Define od ON" +
						   "  od.ID=fm3.Object_Id" +
						   "   WHERE fm.Form_Id=" + FormID.ToString() +
						   "  AND fm.Validate=1 AND fm2.Authority_Name=?");
						SetParamEach(AuthType);
					}
				}

				frmRs = ExecuteParam2();

				return frmRs.Tables[0];
			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}

		/// <summary>
		/// フォーム定義情報
		/// </summary>
		/// <param name="FormId">フォームID</param>
		/// <param name="AuthType">権限名称</param>
		/// <returns></returns>
		public DataTable GetFormDataStruct(int FormID, string AuthType)
		{
			// Returns the fields that map to columns (DB_Save_Flg not 0) with ID, DB_Save_Flg,
			// SelectSQL, DB_Column_Name and DB_Table, which CreateSelect, CreateCond and
			// SetCondParam read by name.
			DataSet frmRs;
			bool flag = false;
			bool conn = true;

			try
			{
				// conn turns false only when this method opens the connection, and only then is it
				// closed at the end, so a caller's open connection stays open.
				if (!IsOpen)
				{
					Connect();
					conn = false;
				}
				SetParamSQL("SELECT Count(*)  From M_Form_Auth  WHERE Form_Id=" + FormID.ToString() + "  AND Authority_Name=?");
				SetParamEach(AuthType);
				frmRs = ExecuteParam2();

				// The sense is the reverse of GetFormDataDetail: a positive count uses the role's
				// M_Form_Auth rows, and "*" has no special meaning. Example: 3 authority rows give
				// the filtered query; 0 rows fall back to M_Form_Define with Validate=1.
				if (frmRs.Tables[0].Rows.Count > 0 && int.Parse(frmRs.Tables[0].Rows[0][0].ToString()) > 0) {
					flag = true;
				}

				if (flag)
				{
					// When DB_Column_Name is null the field ID is used as the column name.
					SetParamSQL("SELECT fm.ID" +
					  " ,COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg" +
					  ", COALESCE(fm3.Select_SQL,'') SelectSQL" +
					  ",COALESCE(fm3.DB_Column_Name,fm.ID) DB_Column_Name,COALESCE(fm3.DB_Table,'')  DB_Table " +
					  " From M_Form_Auth fm " +
					  "  Left Outer Join M_Form_Define_Sys fm3 ON" +
					  "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
					  " WHERE fm.Form_Id=" + FormID.ToString() + " AND fm3.DB_Save_Flg<>0 AND fm.Authority_Name=?");
					SetParamEach(AuthType);
				}
				else
				{
					SetParamSQL("SELECT fm.ID" +
					   " ,COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg" +
					  ", COALESCE(fm3.Select_SQL,'') SelectSQL" +
					   ",COALESCE(fm3.DB_Column_Name,fm.ID) DB_Column_Name,COALESCE(fm3.DB_Table,'')  DB_Table" +
					   " From M_Form_Define fm " +
					   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
					   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
					   " WHERE fm.Form_Id=" + FormID.ToString() +
					   "  AND fm.Validate=1 AND fm3.DB_Save_Flg<>0");
				}

				frmRs = ExecuteParam2();
				if (!conn)
				{
					Disconnect();
				}
				return frmRs.Tables[0];
			}
			catch (Exception e)
			{
				// After an exception the connection is closed even when the caller opened it; this
				// catch is the only path that returns null.
				OutputLog(e.Message, "");
				Disconnect();
			}
			return null;
		}

		/// <summary>
		/// フォーム拡張制御定義情報
		/// </summary>
		/// <param name="FormId">フォームID</param>
		/// <returns></returns>
		public DataSet GetSysDefine(int FormId)
		{
			// Negative IDs return null, while 0 is queried. It opens and closes its own connection
			// and returns null for an empty result rather than an empty DataSet.
			if (FormId < 0)
			{
				return null;
			}

			try
			{
				DataSet rs;
				ErrPoint = "GetSysDefine Point2";

				string strSql = "SELECT fm.Id,fm.Input_Ok,fm.Validate,fm.Input_Ness,COALESCE(fm.Parent_Object,'') " +
				   "From M_Form_Define_Sys fm" +
				   "  WHERE fm.Form_Id=" + FormId.ToString() +
				   " ";

				QuearyString = strSql;
				// ＤＢコネクション
				Connect();
				// 明細情報
				rs = Execute2();

				if (rs.Tables[0].Rows.Count == 0)
				{
					Disconnect();
					return null;
				}

				// ＤＢコネクション
				Disconnect();
				return rs;
			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}

		/// <summary>
		/// フォーム全件取得
		/// </summary>
		/// <returns></returns>
		public DataSet GetAllForm()
		{
			// Lists ID and Form_Title of head rows with Form_Type 0 on a connection opened and
			// closed here; with no catch, exceptions reach the caller.
			ErrPoint = "GetAllForm";
			QuearyString = "SELECT ID,Form_Title From M_Form_Head" +
			  "  WHERE Form_Type=0";

			// ＤＢコネクション
			Connect();
			DataSet rs = Execute2();

			// ＤＢコネクション
			Disconnect();
			return rs;
		}

		/// <summary>
		/// 受渡履歴画面データ取得
		/// </summary>
		/// <param name="FormId">フォーム番号</param>
		/// <param name="keyCode">顧客コード</param>
		/// <returns></returns>
		public DataTable GetOutHistData(int FormId, string keyCode)
		{
			// Reads all rows of one key value. Example: Read_SQL "Code;Grp;T_Data" and key "K1"
			// give "SELECT T_Data.ID _ID,T_Data.Code _Code,T_Data.Status_Flg _Status_Flg,<fields>
			// FROM T_Data  WHERE T_Data.Code=? ORDER BY T_Data.ID" with "K1" bound.
			Connect();
			string[] tinfo = GetTableInfo(FormId);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}
			string dbTable = tinfo[2];
			StringBuilder sb = new StringBuilder();

			// The field list comes from every M_Form_Define_Sys row with Validate=1, not from an
			// authority-filtered definition.
			DataSet fmRs = GetOutFormData(FormId);

			string sql = CreateSelect2(fmRs.Tables[0], dbTable, tinfo[0]) +
				 " FROM " + dbTable + "  WHERE " + tinfo[2] + "." + tinfo[0] + "=? ORDER BY " + dbTable + ".ID";

			fmRs.Dispose();
			SetParamSQL(sql);

			SetParamEach(keyCode);

			DataTable dt = ExecuteParam();
			Disconnect();

			return dt;

		}

		/// <summary>
		/// フォーム受渡情報
		/// </summary>
		/// <param name="FormId">フォーム番号</param>
		/// <returns></returns>
		private DataSet GetOutFormData(int FormId)
		{
			try
			{
				// Returns field storage rows aliased so CreateSelect can read ID, DB_Save_Flg,
				// DB_Column_Name and SelectSQL by name; it uses the caller's connection.
				DataSet rs;
				ErrPoint = "GetSysDefine Point2";

				string strSql = "SELECT fm.Id ID,fm.Object_Id,fm.DB_Save_Flg,fm.DB_Table,fm.DB_Column_Name,COALESCE(fm.Select_SQL,'') SelectSQL " +
				   "From M_Form_Define_Sys fm" +
				   "  WHERE fm.Form_Id=" + FormId.ToString() +
				   " AND fm.Validate=1";

				QuearyString = strSql;
				rs = Execute2();

				return rs;
			}
			catch (Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return null;
			}
		}

		public virtual DataSet ReadData(int stat, int formid, string AuthType, string codeCol, string grpcode, string TableName)
		{
			// Reads rows by status selector: -2 keeps, per group, the rows at the group's lowest
			// Status_Flg; -1 keeps rows whose status is not 2; other values keep rows with exactly
			// that status. It neither opens nor closes the connection.
			int readStat = stat;
			StringBuilder sb = new StringBuilder();
			string condClause;

			DataTable resDef = GetFormDataStruct(formid, AuthType);

			if (resDef == null)
				return null;

			condClause = "";

			if (readStat == -2)
			{
				if (condClause != "")
				{
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
						 " FROM " + TableName + ",(SELECT " + codeCol + ",min(Status_Flg) st FROM " + TableName + "  WHERE " + condClause + " GROUP BY " + grpcode + ") t1 WHERE " + TableName + ".Status_Flg=t1.st AND " + TableName + "." + codeCol + "=t1." + codeCol);
				}
				else
				{
					// Example with grpcode equal to codeCol: rows (A,1), (A,2), (B,2) give group
					// minimums A=1 and B=2, so (A,1) and (B,2) are returned.
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
					   " FROM " + TableName + ",(SELECT " + codeCol + ",min(Status_Flg) st FROM " + TableName + " GROUP BY " + grpcode + ") t1 WHERE " + TableName + ".Status_Flg=t1.st AND " + TableName + "." + codeCol + "=t1." + codeCol);
				}

			}
			else if (readStat == -1)
			{
				if (condClause != "")
				{
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
						  " FROM " + TableName + " WHERE  Status_Flg<>2 AND " + condClause + " Order by " + codeCol + ",  Status_flg");
				}
				else
				{
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
					  " FROM " + TableName + " WHERE  Status_Flg<>2 Order by " + codeCol + ",  Status_flg");
				}
			}
			else
			{
				if (condClause != "")
				{
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
						" FROM " + TableName + " WHERE " + TableName + ".Status_Flg=? AND " + condClause);
				}
				else
				{
					SetParamSQL(CreateSelect2(resDef, TableName, codeCol) +
						  " FROM " + TableName + " WHERE " + TableName + ".Status_Flg=? ");
				}
				SetParamEach(readStat);
			}
			resDef.Dispose();
			DataSet ds = ExecuteParam2();
			return ds;
		}

		public virtual DataSet ReadDataId(int id, int formid, string AuthType)
		{
			// Reads one row by ID with Delete_Flg 0, putting _ID, _Status_Flg and _Code before the
			// field columns. Because the connection is open here, GetFormDataStruct leaves closing
			// it to this method.
			Connect();
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}
			StringBuilder sb = new StringBuilder();

			DataTable dt = GetFormDataStruct(formid, AuthType);

			if (dt == null)
				return null;

			sb.Append(CreateSelect(dt, tinfo[2]));

			DataSet rs;

			QuearyString = "SELECT " + tinfo[2] + ".ID _ID," + tinfo[2] + ".Status_Flg _Status_Flg" +
					  "," + tinfo[2] + "." + tinfo[0] + " _Code" +
					   ", " + sb.ToString() + " FROM " + tinfo[2] + " WHERE " + tinfo[2] + ".Delete_Flg=0 AND " + tinfo[2] + ".ID=" + id.ToString();

			rs = Execute2();

			Disconnect();
			return rs;
		}

		public virtual DataSet ReadDataCode(int stat, string code, int formid, string AuthType)
		{
			// tmpConn is true only when this method opened the connection, so it can run inside a
			// caller's connection or transaction and closes only what it opened.
			bool tmpConn = false;
			if (!IsOpen)
			{
				Connect();
				tmpConn = true;
			}
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				if (tmpConn)
				{
					Disconnect();
				}
				return null;
			}
			StringBuilder sb = new StringBuilder();

			// A failed lookup returns null after GetFormDataStruct has disconnected.
			DataTable dt = GetFormDataStruct(formid, AuthType);

			if (dt == null)
				return null;

			sb.Append(CreateSelect(dt, tinfo[2]));
			dt.Dispose();
			DataSet rs;

			if (stat == -2)
			{
				// The subquery finds, among undeleted rows with this code, the lowest Status_Flg
				// per tinfo[1] group; the outer query keeps rows of this code at that status. The
				// Delete_Flg test sits only in the subquery.
				SetParamSQL("SELECT " + tinfo[2] + ".ID _ID," + tinfo[2] + ".Status_Flg _Status_Flg" +
					 "," + tinfo[2] + "." + tinfo[0] + " _Code" +
					 ", " + sb.ToString() + " FROM " + tinfo[2] + ",(SELECT " + tinfo[0] +
					 ",min(Status_Flg) st FROM " + tinfo[2] + "  WHERE " + tinfo[2] + ".Delete_Flg=0 AND " + tinfo[2] +
					 "." + tinfo[0] + "=?" +
					 "  GROUP BY " + tinfo[1] + ") t1 WHERE " + tinfo[2] +
					 ".Status_Flg=t1.st AND " + tinfo[2] + "." + tinfo[0] + "=t1." + tinfo[0]);
				SetParamEach(code);
			}
			else if (stat == -1)
			{
				SetParamSQL("SELECT " + tinfo[2] + ".ID _ID," + tinfo[2] + ".Status_Flg _Status_Flg" +
					 "," + tinfo[2] + "." + tinfo[0] + " _Code" +
					 ", " + sb.ToString() + " FROM " + tinfo[2] + " WHERE " + tinfo[2] + ".Delete_Flg=0 AND " +
					 tinfo[2] + "." + tinfo[0] + "=? AND " +
					 tinfo[2] + ".Status_Flg<>2  " +
					" Order by " + tinfo[2] + ".Status_flg");
				SetParamEach(code);
			}
			else
			{
				SetParamSQL("SELECT " + tinfo[2] + ".ID _ID," + tinfo[2] + ".Status_Flg _Status_Flg" +
					 "," + tinfo[2] + "." + tinfo[0] + " _Code" +
					 ", " + sb.ToString() + " FROM " + tinfo[2] + " WHERE " + tinfo[2] + ".Delete_Flg=0 AND " + tinfo[2] + "." + tinfo[0] + "=? AND " +
					 tinfo[2] + ".Status_Flg=?");
				// Code is bound before status because its placeholder comes first.
				SetParamEach(code);
				SetParamEach(stat);
			}

			rs = ExecuteParam2();

			if (tmpConn)
			{
				Disconnect();
			}

			return rs;
		}

		public virtual DataSet ReadData(int stat, int formid, string AuthType)
		{
			// Passes code column tinfo[0], grouping column tinfo[1] and table tinfo[2] to the
			// six-argument ReadData, closing the connection opened here afterwards.
			Connect();
			string[] tinfo = GetTableInfo(formid);
			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}

			DataSet ds = ReadData(stat, formid, AuthType, tinfo[0], tinfo[1], tinfo[2]);
			Disconnect();
			return ds;
		}

		public virtual DataSet ReadDataAll(int stat, int formid, string AuthType)
		{
			Connect();
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}
			// ＤＢコネクション（下のReadDataAllが接続し直す）
			Disconnect();

			// The code column tinfo[0] is passed as the grouping column.
			return ReadDataAll(stat, formid, AuthType, tinfo[0], tinfo[2]);
		}

		/// <summary>
		/// テーブル情報取得
		/// コード+テーブル名+グループ化項目名
		/// </summary>
		/// <param name="formid">フォームID</param>
		/// <returns>テーブル情報</returns>
		public string[] GetTableInfo(int formid)
		{
			// Splits the head's Read_SQL on ';'. Example: "Code;Grp;T_Data" gives { "Code", "Grp",
			// "T_Data" }; an empty Read_SQL gives { "" }, which callers reject for having fewer
			// than three parts. It uses the open connection.
			QuearyString = "SELECT  COALESCE(fm.Read_SQL,'')" +
					   " From M_Form_Head fm" +
					   "  WHERE fm.ID=" + formid.ToString();

			char[] sep = { ';' };

			DataSet rs = Execute2();
			if (rs == null || rs.Tables[0].Rows.Count == 0)
			{
				return null;
			}

			string[] tinfo = rs.Tables[0].Rows[0][0].ToString().Split(sep);

			return tinfo;
		}

		public virtual DataSet ReadDataAll(int stat, int formid, string AuthType, string grpcode, string TableName)
		{
			// SELECT * grouped by grpcode returns one row per group; -2 reads any status, other
			// values bind Status_Flg.
			int readStat = stat;
			StringBuilder sb = new StringBuilder();

			// ＤＢコネクション
			Connect();
			DataTable resDef = GetFormDataStruct(formid, AuthType);

			if (resDef == null)
				return null;

			if (readStat == -2)
			{
				// 全取得
				SetParamSQL("SELECT * FROM " + TableName +
				"  Group by " + grpcode + " Order by Status_flg");
			}
			else
			{
				SetParamSQL("SELECT * FROM " + TableName + " WHERE  " + TableName +
					  ".Status_Flg=?  Group by " + grpcode + " Order by Status_flg");
				SetParamEach(readStat);
			}
			resDef.Dispose();
			DataSet ds = ExecuteParam2();
			// With status -2 and no rows, the status SQL is run with parameter 1.
			if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
			{
				// データ無しの場合、仮登録を取得する。
				if (readStat == -2)
				{
					SetParamSQL("SELECT * FROM " + TableName + " WHERE  " + TableName +
						  ".Status_Flg=?  Group by " + grpcode + " Order by Status_flg");
					SetParamEach(1);
					// SQL実行
					ds = ExecuteParam2();
				}
			}

			// ＤＢコネクション
			Disconnect();
			return ds;
		}

		public virtual String CreateSelect2(DataTable resDef, String TableName, String codeCol)
		{
			// Prefixes the fixed columns every read expects. Example: table T_Data and code column
			// Code give "SELECT T_Data.ID _ID,T_Data.Code _Code,T_Data.Status_Flg _Status_Flg,"
			// followed by CreateSelect's list.
			StringBuilder ret = new StringBuilder();

			ret.Append("SELECT ");
			ret.Append(TableName);
			ret.Append(".ID _ID,");
			ret.Append(TableName);
			ret.Append(".");
			ret.Append(codeCol);
			ret.Append(" _Code,");
			ret.Append(TableName);
			ret.Append(".Status_Flg _Status_Flg,");
			ret.Append(CreateSelect(resDef, TableName));
			return ret.ToString();
		}
		public String CreateSelect(DataTable resDef, String tableName)
		{
			// Builds a comma-separated select list, skipping rows whose DB_Save_Flg text is "0".
			// SelectSQL is used as written; otherwise COALESCE turns null into empty text. Each
			// item takes the field ID as alias. Example: F1 on Name and F2 with SelectSQL
			// "upper(x)" give "COALESCE(T.Name,'') F1,upper(x) F2".
			StringBuilder ret = new StringBuilder();
			bool first = false;
			foreach (DataRow rw in resDef.Rows)
			{
				if (rw["DB_Save_Flg"].ToString() != "0")
				{
					if (first)
					{
						ret.Append(",");
					}
					else
					{
						first = true;
					}
					if (rw["SelectSQL"].ToString() != "")
					{
						ret.Append(rw["SelectSQL"].ToString());
					}
					else
					{
						ret.Append("COALESCE(");
						ret.Append(tableName);
						ret.Append(".");
						ret.Append(rw["DB_Column_Name"].ToString());
						ret.Append(",'')");
					}
					ret.Append(" ");
					ret.Append(rw["ID"].ToString());
				}
			}
			return ret.ToString();
		}

		public String CreateCond(DataTable condTable, DataTable frmInf, string AddWhere)
		{
			// Builds search WHERE text from row 0 of condTable; SetCondParam later binds values in
			// the same frmInf row order.
			StringBuilder ret = new StringBuilder();
			int save_flg;
			string colName;
			string ste = "1";
			string tableName = "";

			foreach (DataRow rw in frmInf.Rows)
			{
				if (int.TryParse(rw["DB_Save_Flg"].ToString(), out save_flg))
				{
					colName = rw["ID"].ToString();
					// A positive flag makes the field a condition when condTable has a non-empty
					// value under the field ID. Operators: 1 "=?", 3 " like ?", 4 ">=?", 5 "<=?".
					// Example: flag 4 on T.Price gives "T.Price>=?".
					if (save_flg > 0) // 条件項目(一般)
					{
						if (condTable.Columns.Contains(colName) && condTable.Rows[0][colName] != null && condTable.Rows[0][colName].ToString() != "")
						{
							if (ret.Length > 0)
							{
								ret.Append(" AND ");
							}
							ret.Append(rw["DB_Table"].ToString());
							ret.Append(".");
							ret.Append(rw["DB_Column_Name"].ToString());
							if (save_flg == 1)
							{
								ret.Append("=?");
							}
							else if (save_flg == 3)
							{
								ret.Append(" like ?");
							}
							else if (save_flg == 4)
							{
								ret.Append(">=?");
							}
							else if (save_flg == 5)
							{
								ret.Append("<=?");
							}
							else if (save_flg != 6)
                            {
								continue;
							}
						}
					}
					else if (save_flg < 0) // 条件項目(権限)
					{
						// Negative flags mark checkboxes widening the status list, which starts at
						// 1: DispPastChk "1" adds 2, DispOnlyChk "1" adds 1. Example: DispPastChk
						// "1" gives "Status_Flg IN (1,2)". The last such row's table qualifies
						// Status_Flg.
						if (condTable.Columns.Contains(colName))
						{
							if (colName == "DispPastChk")
							{
								if (condTable.Rows[0][colName].ToString() == "1")
								{
									ste += ",2";
								}
							}
							else if (colName == "DispOnlyChk")
							{
								if (condTable.Rows[0][colName].ToString() == "1")
								{
									ste += ",1";
								}
							}
						}
						tableName = rw["DB_Table"].ToString();
					}
				}
			}

			// The status clause is always appended, so the text is never empty; AddWhere, when not
			// "", comes last with AND.
			if (ret.Length > 0)
			{
				ret.Append(" AND ");
			}

			if (tableName != "")
			{
				ret.Append(" " + tableName + ".");
			}
			else
			{
				ret.Append(" ");
			}

			ret.Append("Status_Flg IN (" + ste + ")");

			if (AddWhere != "")
			{
				ret.Append(" AND ");
				ret.Append(AddWhere);
			}
			return ret.ToString();
		}

		public void SetCondParam(DataTable condTable, DataTable frmDt)
		{
			// Binds values in CreateCond's order: frmInf rows, positive flags, non-empty condTable
			// values only.
			int save_flg;
			string colName;

			foreach (DataRow rw in frmDt.Rows)
			{
				if (int.TryParse(rw["DB_Save_Flg"].ToString(), out save_flg))
				{
					if (save_flg > 0)
					{
						colName = rw["ID"].ToString();
						if (condTable.Columns.Contains(colName) && condTable.Rows[0][colName] != null && condTable.Rows[0][colName].ToString() != "")
						{
							// Flag 3 wraps the value for a contains match: "abc" is bound as
							// "%abc%".
							if (save_flg == 3)
							{
								SetParamEach("%" + condTable.Rows[0][colName].ToString() + "%");
							}
							else
							{
								SetParamEach(condTable.Rows[0][colName]);
							}
						}
					}
				}
			}
		}
		public DataSet SearchData(DataSet keyDs, int formid, int resid, string AuthType, String addWhere)
		{
			// ＤＢコネクション
			Connect();

			// frmInf is the search form whose values become conditions; resDef is the result form
			// whose fields become the select list.
			DataTable frmInf = GetFormDataStruct(formid, AuthType);
			DataTable resDef = GetFormDataStruct(resid, AuthType);

			// 結果のDB情報
			QuearyString = "SELECT  COALESCE(fm.Read_SQL,'')" +
					   " From M_Form_Head fm" +
					   "  WHERE fm.ID=" + formid.ToString();

			char[] sep = { ';' };

			DataSet  tableInfoRs = Execute2();
			if (frmInf == null || tableInfoRs.Tables[0].Rows.Count == 0)
			{
				Disconnect();
				return null;
			}

			string[] tinfo = tableInfoRs.Tables[0].Rows[0][0].ToString().Split(sep);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}

			string resSql;

			// DBから取得するフィールドを作成
			resSql = CreateSelect(resDef, tinfo[2]);

			// AddSelect's text follows the field list directly, so an override must start with a
			// comma. SetCondParam runs after SetParamSQL so its values fill this statement.
			SetParamSQL("SELECT " + resSql + AddSelect() + "," + tinfo[2] + "." + tinfo[0] + " _Code," + tinfo[2] + ".ID _ID  FROM " + tinfo[2] + " WHERE " +
			 CreateCond(keyDs.Tables[0], frmInf, AddWhere()) + " AND " + addWhere);
			SetCondParam(keyDs.Tables[0], frmInf);

			DataSet rs = ExecuteParam2();
			rs.Tables[0].TableName = "Result";

			Disconnect();
			frmInf.Dispose();
			resDef.Dispose();
			return rs;
		}

		public DataSet SearchData(DataSet keyDs, int formid, int resid, string AuthType)
		{
			// ＤＢコネクション
			Connect();

			// Same search as above without the caller's extra clause.
			DataTable frmInf = GetFormDataStruct(formid, AuthType);
			DataTable resDef = GetFormDataStruct(resid, AuthType);

			// 結果のDB情報
			QuearyString = "SELECT  COALESCE(fm.Read_SQL,'')" +
					   " From M_Form_Head fm" +
					   "  WHERE fm.ID=" + formid.ToString();

			char[] sep = { ';' };
			DataSet  tableInfoRs = Execute2();
			if (frmInf == null || tableInfoRs.Tables[0].Rows.Count == 0)
			{
				Disconnect();
				return null;
			}

			string[] tinfo = tableInfoRs.Tables[0].Rows[0][0].ToString().Split(sep);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return null;
			}

			string resSql;

			// DBから取得するフィールドを作成
			resSql = CreateSelect(resDef, tinfo[2]);

            SetParamSQL("SELECT " + resSql + AddSelect() + "," + tinfo[2] + "." + tinfo[0] + " _Code," + tinfo[2] + ".ID _ID  FROM " + tinfo[2] + " WHERE " +
             CreateCond(keyDs.Tables[0], frmInf, AddWhere()));
            SetCondParam(keyDs.Tables[0], frmInf);

			DataSet rs = ExecuteParam2();
			rs.Tables[0].TableName = "Result";

			Disconnect();
			frmInf.Dispose();
			resDef.Dispose();
			return rs;
		}

		public virtual String AddSelect()
		{
			// Subclass hook; default adds no columns.
			return "";
		}

		public virtual String AddWhere()
		{
			// Subclass hook; default adds no condition.
			return "";
		}
		public virtual Boolean DeleteExec(DataRow dr, String tableName, String updateEmp, params String[] keycol)
		{
			// Retires the current row: rows at status 1 matching the keys get Status_Flg 2 and new
			// stamps. The updater binds first, then one value per key. Example: ("Code") gives
			// "... WHERE Status_Flg=1   AND Code=?".
			string key = GetKeyStr(keycol);

			string strSql = "UPDATE " + tableName + " SET Status_Flg=2, Last_Validate_Date=datetime('now', 'localtime'), "
			   + "Update_Date=datetime('now', 'localtime'),Update_Emp_Name=?"
			   + " WHERE Status_Flg=1  " + key;

			SetParamSQL(strSql);
			SetParamEach(updateEmp);
			// パラメータで指定されたキーの分だけ設定する。
			if (keycol != null)
			{
				for (int i = 0; i < keycol.Length; i++)
				{
					for (int j = 0; j < _Detail.Length; j++)
					{
						// Each key column name is matched case-insensitively to a positive-flag
						// _Detail entry, and the value is read from dr under that field ID, so
						// GetDbInfo must have loaded _Detail.
						if (_Detail[j].SaveFlg > 0 && _Detail[j].DBColumnName.ToUpper() == keycol[i].ToUpper())
						{
							SetParamEach(dr[_Detail[j].Id]);
							break;
						}
					}
				}
			}
			// SQL実行
			ParamExecuteNonQuery();
			return true;
		}

		public virtual string GetKeyStr(params String[] keycol)
		{
			// Example: ("Code","Ver") gives " AND Code=? AND Ver=?"; null or no names give "".
			string rtn = "";
			// パラメータで指定されたキーを設定する。
			if (keycol != null)
			{
				rtn = "";
				for (int i = 0; i < keycol.Length; i++)
				{
					rtn = rtn + " AND " + keycol[i] + "=?";
				}
			}

			return rtn;
		}

		public virtual Boolean DeleteData(DataRow dr, String tableName, int stat, params String[] keycol)
		{
			// Physically deletes rows at status stat matching the keys; unlike DeleteExec, each
			// key name is read directly as a dr column.
			string key = GetKeyStr(keycol);

			string strSql = "DELETE FROM " + tableName
			 + " WHERE  Status_Flg=?  " + key;

			SetParamSQL(strSql);
			SetParamEach(stat);
			// パラメータで指定されたキーの分だけ設定する。
			if (keycol != null)
			{
				for (int i = 0; i < keycol.Length; i++)
				{
					SetParamEach(dr[keycol[i]]);
				}
			}
			// SQL実行
			ParamExecuteNonQuery();
			return true;
		}

		/// <summary>
		/// 主たるテーブルの更新
		/// </summary>
		/// <param name="formid">フォームID</param>
		/// <param name="ds">登録データのデータセット</param>
		/// <param name="UpEmp">更新者</param>
		/// <param name="AuthType">権限名称</param>
		/// <returns>bool</returns>
		public bool UpdateMaster(int formid, DataSet ds, String UpEmp, String AuthType)
		{

			// DBコネクション
			Connect();
			// Loads _Detail through GetDbInfo and replaces only row 0 of the first table inside a
			// transaction, with code column tinfo[0] as key.
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return false;
			}
			if (!GetDbInfo(formid, AuthType))
			{
				Disconnect();
				return false;
			}

			// ----Transaction生成----
			BeginTransaction();

			// 更新実行
			DataTable dt = ds.Tables[0];
			string tableName = tinfo[2];
			bool ret = UpdateDataEach4Mast(dt, tableName, UpEmp, 0, tinfo[0]);

			if (ret)
			{
				// メイン登録成功時
				Commit();	// ---Transaction Commit---
			}
			else
			{
				// メイン登録失敗未時
				Rollback();	// ---Transaction Rollback---
			}
			// ＤＢコネクション
			Disconnect();
			return ret;
		}

		/// <summary>
		/// 管理テーブルの削除
		/// </summary>
		/// <param name="formid">フォームID</param>
		/// <param name="id">削除対象のID</param>
		/// <param name="UpEmp">更新者</param>
		/// <returns>true 成功 falst 失敗</returns>
		public bool DeleteMaster(int formid, int id, String UpEmp)
		{
			// DBコネクション
			Connect();
			// Sets Delete_Flg to 1 for this ID in its own transaction; any result of 0 or more
			// commits.
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return false;
			}

			// ----Transaction生成----
			BeginTransaction();

			String strSql = "UPDATE " + tinfo[2]
			 + " SET Delete_Flg=1, Last_Validate_Date=datetime('now', 'localtime'), Update_Date=datetime('now', 'localtime')" +
			   ",Update_Emp_Name=? WHERE ID=" + id.ToString();

			SetParamSQL(strSql);
			SetParamEach(UpEmp);
			int result = ParamExecuteNonQuery();
			bool ret;
			if (result >= 0)
			{
				// 削除成功
				Commit(); // ---Transaction Commit---
				ret = true;
			}
			else
			{
				// 削除失敗
				Rollback(); // ---Transaction Rollback---
				ret = false;
			}
			Disconnect();
			return ret;
		}

		/// <summary>
		/// 主たるテーブルの登録
		/// </summary>
		/// <param name="formid">フォームID</param>
		/// <param name="ds">登録データのデータセット</param>
		/// <param name="UpEmp">登録者</param>
		/// <param name="AuthType">権限名称</param>
		/// <returns>bool</returns>
		public bool InsertMaster(int formid, DataSet ds, String UpEmp, String AuthType)
		{
			// DBコネクション
			Connect();
			string[] tinfo = GetTableInfo(formid);

			if (tinfo == null || tinfo.Length < 3)
			{
				Disconnect();
				return false;
			}
			// ----Transaction生成----
			BeginTransaction();

			// GetDbInfo runs after BeginTransaction here, so its failure rolls back before
			// disconnecting.
			if (!GetDbInfo(formid, AuthType))
			{
				Rollback();
				Disconnect();
				return false;
			}

			// 登録実行
			bool ret = InsertDataBatch4MastEach(tinfo[2], ds.Tables[0], UpEmp, 0);

			if (ret)
			{
				// メイン登録成功時
				Commit();	// ---Transaction Commit---
			}
			else
			{
				// メイン登録失敗未時
				Rollback();	// ---Transaction Rollback---
			}
			// ＤＢコネクション
			Disconnect();
			return ret;
		}
		/// <summary>
		/// 主たるテーブルの更新
		/// </summary>
		/// <param name="dt">登録データのデータテーブル</param>
		/// <param name="TableName">テーブル名</param>
		/// <param name="UpdateEmp">更新者</param>
		/// <param name="row">対象行</param>
		/// <param name="keystr">キー項目</param>
		/// <returns>bool</returns>
		public bool UpdateDataEach4Mast(DataTable dt, String TableName,
			String UpdateEmp, int row, params String[] keystr)
		{
			bool ret = false;
			// A non-empty Validate_Date sets req 0, physically deleting rows at status 0;
			// otherwise the status 1 row is retired to 2. The row is then inserted again with
			// GetStatus. Example: empty Validate_Date retires row 1→2 and inserts a new status 1
			// row.
			int req = 1;
			try
			{
				if (dt.Columns.Contains("Validate_Date") && dt.Rows[row]["Validate_Date"].ToString() != "")
				{
					req = 0;
				}

				if (req == 0)
				{
					// 物理削除
					if (!DeleteData(dt.Rows[row], TableName, req, keystr))
					{
						return false;
					}
				}
				else
				{
					// 論理削除
					if (!DeleteExec(dt.Rows[row], TableName, UpdateEmp, keystr))
					{
						return false;
					}
				}

				ret = InsertDataBatch4MastEach(TableName, dt, UpdateEmp, row);
			}
			catch (Exception e)
			{
				ErrPoint = "EmpMastDac.UpdateData";
				OutputLog(e.Message, "");
			}
			return ret;
		}
		/// <summary>
		/// 主たるテーブルの更新
		/// </summary>
		/// <param name="dt">登録データのデータテーブル</param>
		/// <param name="codestr">キー定義文字列</param>
		/// <param name="TableName">テーブル名</param>
		/// <param name="UpdateEmp">更新者</param>
		/// <returns>bool</returns>
		public bool UpdateDataEach(DataTable dt, String TableName,
			String UpdateEmp, int row, string codestr, params String[] keystr)
		{
			bool ret = false;
			// codestr names the key columns; keystr holds their values, bound after DataParamSet's
			// values.
			string[] code = codestr.Split(',');
			try
			{
				// Example: F1 on Code (flag 1), F2 on Name (flag 2) and codestr "Ver" give "UPDATE
				// T SET Name=?,Update_Date=datetime('now', 'localtime'),Update_Emp_Name=? WHERE
				// Code=? AND Ver=?".
				string strSql = CreateUpdateDataStr(TableName, dt, UpdateEmp, code);
				SetParamSQL(strSql);
				DataParamSet(TableName, dt, row, UpdateEmp, 1);
				for (int i = 0; i < keystr.Length; i++)
				{
					SetParamEach(keystr[i]);
				}

				int result = ParamExecuteNonQuery();
				if (result >= 0)
					ret = true;
			}
			catch (Exception e)
			{
				ErrPoint = "EmpMastDac.UpdateData";
				OutputLog(e.Message, "");
			}

			return ret;
		}

		public virtual Boolean UpdateDataBatch4Mast(String TableName,
		   DataTable dt, String EmpCode, string[] wk)
		{

			bool ret = false;
			int req = 1;
			try
			{
				// All rows are retired before any insert, so the INSERT set for row 0 stays
				// current while later rows only rebind. With no rows ret stays false.
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					req = 1;
					if (dt.Columns.Contains("Validate_Date") && dt.Rows[i]["Validate_Date"].ToString() != "")
					{
						req = 0;
					}

					if (req == 0)
					{
						if (!DeleteData(dt.Rows[i], TableName, req, wk[0]))
						{
							return false;
						}
					}
					else
					{
						if (!DeleteExec(dt.Rows[i], TableName, EmpCode, wk[0]))
						{
							return false;
						}
					}
				}

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					ret = InsertDataBatch4MastEach(TableName, dt, EmpCode, i);
					if (!ret)
					{
						return false;
					}
				}

			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.UpdateData";
				OutputLog(e.Message, "");
			}

			return ret;
		}

		public virtual Boolean UpdateDataBatch(String TableName,
		   DataTable dt, String EmpCode, string[] wk, params String[] keycol)
		{

			bool ret = false;
			try
			{
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					ret = UpdateDataEach(dt, wk[2], EmpCode, i, wk[0], keycol);
					if (!ret)
					{
						return false;
					}
				}

			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.UpdateData";
				OutputLog(e.Message, "");
			}

			return ret;
		}

		public string CreateUpdateDataStr(string TableName, DataTable dt, string EmpCode, params String[] code)
		{
			// SET takes fields with flag 2 or 7; WHERE takes flag 1 fields non-null in row 0, then
			// the code columns. The table match is exact, not case-insensitive.
			bool first = false, keyfirst = false;

			StringBuilder updStr = new StringBuilder();
			StringBuilder whereStr = new StringBuilder();

			updStr.Append("UPDATE ");
			updStr.Append(TableName);
			updStr.Append(" SET ");

			keyfirst = false;
			for (int i = 0; i < _Detail.Length; i++)
			{
				if (_Detail[i].DbTable != TableName)
				{
					continue;
				}
				if (_Detail[i].SaveFlg == 2 || _Detail[i].SaveFlg == 7)
				{
					if (first)
					{
						updStr.Append(",");
					}
					else
					{
						first = true;
					}
					updStr.Append(_Detail[i].DBColumnName);
					updStr.Append("=");
					updStr.Append("?");
				}
				else if (_Detail[i].SaveFlg == 1)
				{
					// Keys are chosen from row 0 only, and DataParamSet uses the same test,
					// keeping placeholders and values aligned.
					if (dt.Rows[0][_Detail[i].Id] != DBNull.Value)
					{
						if (keyfirst)
						{
							whereStr.Append(" AND ");
						}
						else
						{
							keyfirst = true;
						}
						whereStr.Append(_Detail[i].DBColumnName);
						whereStr.Append("=");
						whereStr.Append("?");
					}
				}
			}

			if (updStr.Length > 0)
			{
				updStr.Append(",Update_Date=datetime('now', 'localtime')");
				updStr.Append(",Update_Emp_Name=");
				updStr.Append("?");
			}

			if (code != null)
			{
				for (int i = 0; i < code.Length; i++)
				{
					if (keyfirst)
					{
						whereStr.Append(" AND ");
					}
					else
					{
						keyfirst = true;
					}
					whereStr.Append(code[i]);
					whereStr.Append("=");
					whereStr.Append("?");
				}
			}

			return updStr.ToString() + " WHERE " + whereStr.ToString();
		}

		public virtual Boolean InsertDataBatch(String TableName,
		   DataTable dt, String EmpCode, string[] wk, params String[] code)
		{
			bool ret = false;
			try
			{

				// Returns true when every row went in, including when there are none.
				for (int i = 0; i < dt.Rows.Count; i++)
				{
					if (!(InsertDataEach(TableName, dt, EmpCode, i, wk[0], code)))
					{
						return false;
					}
				}
				ret = true;

			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.InsertData";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}
		public virtual Boolean InsertDataEach(String TableName,
		   DataTable dt, String EmpCode, int i, string codestr, params String[] code)
		{
			string insSql, setSql;

			bool ret = false;
			// The INSERT is built only for row 0; later rows reuse it, so rows must come in order
			// from 0 with no other statement set between. Example: codestr "Code" gives "INSERT
			// INTO T (Code,<fields>,Update_Date,Update_Emp_Name) VALUES (?,<?s>,datetime('now',
			// 'localtime'),?)". No Status_Flg is written.
			string[] codes = codestr.Split(',');
			try
			{
				string strSql;
				if (i == 0)
				{
					insSql = CreateInsertStr(TableName, out setSql);
					for (int j = 0; j < codes.Length; j++)
					{
						insSql = codes[j] + "," + insSql;
						setSql = "?," + setSql;
					}

					if (insSql.Length > 0)
					{
						strSql = "INSERT INTO ";
						strSql += TableName;
						strSql += " (";
						strSql += insSql;
						strSql += ")";
						SetParamSQL(strSql + " VALUES (" + setSql + ")");
					}
					else
					{
						return false;
					}
				}
				ClearParam();
				// パラメータで指定されたキーのみ設定する。
				for (int j = 0; j < code.Length; j++)
				{
					// Code values bind first, matching the key columns at the front.
					SetParamEach(code[j]);
				}

				DataParamSet(TableName, dt, i, EmpCode, 0);
				ParamExecuteNonQuery();
				ret = true;
			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.InsertDataEach";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}

		public bool InsertDataBatch4Mast(String TableName,
			DataTable dt, String EmpCode)
		{
			bool ret = false;
			try
			{

				for (int i = 0; i < dt.Rows.Count; i++)
				{
					ret = InsertDataBatch4MastEach(TableName, dt, EmpCode, i);
					if (!ret)
					{
						return false;
					}
				}
				ret = true;

			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.InsertDataBatch4Mast";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}
		public bool InsertDataBatch4MastEach(String TableName, DataTable dt, String EmpCode, int row)
		{
			string insSql, setSql;

			bool ret = false;
			try
			{
				// Binds field values, updater, then status, matching
				// "<fields>,Update_Date,Update_Emp_Name,Status_Flg". With no insertable fields
				// nothing runs and true is returned.
				insSql = CreateInsertStr(TableName, out setSql);

				if (insSql.Length > 0)
				{
					if (row == 0)
					{
						string strSql = "INSERT INTO ";
						strSql += TableName;
						strSql += " (";
						strSql += insSql;
						strSql += ",Status_Flg)";
						SetParamSQL(strSql + " VALUES (" + setSql + ",?)");
					}
					else
					{
						ClearParam();
					}

					DataParamSet(TableName, dt, row, EmpCode, 0);
					SetParamEach(GetStatus(dt, row));
					ParamExecuteNonQuery();
				}
				ret = true;
			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.InsertData";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}

		public int GetStatus(DataTable dt, int row)
		{
			// Example: Validate_Date "" gives status 1; any text gives 0.
			int stat = 1;
			if (dt.Columns.Contains("Validate_Date") && dt.Rows[row]["Validate_Date"].ToString() != "")
			{
				stat = 0;
			}
			return stat;
		}
		public string CreateInsertStr(string TableName, out String SetSql)
		{
			StringBuilder insStr = new StringBuilder();
			StringBuilder setStr = new StringBuilder();
	
			bool first = false;
	
			// The field with ID "ID" (any case) is left out; with none, ikeyCol ends at
			// _Detail.Length and nothing is skipped. DataParamSet repeats this search.
			int ikeyCol = -1;
			for (ikeyCol = 0; ikeyCol < _Detail.Length; ikeyCol++)
			{
				if (_Detail[ikeyCol].Id.ToUpper() == "ID")
				{
					break;
				}
			}

			for (int i = 0; i < _Detail.Length; i++)
			{
				// Example: ID, F1 on Code and F2 on Name give
				// "Code,Name,Update_Date,Update_Emp_Name" and SetSql "?,?,datetime('now',
				// 'localtime'),?".
				if (i != ikeyCol && _Detail[i].SaveFlg > 0 && _Detail[i].DBColumnName != "" && TableName.ToUpper() == _Detail[i].DbTable.ToUpper())
				{
					if (first)
					{
						insStr.Append(",");
						setStr.Append(",");
					}
					else
					{
						first = true;
					}

					insStr.Append(_Detail[i].DBColumnName);
					setStr.Append("?");
				}
			}

			if (insStr.Length > 0)
			{
				insStr.Append(",Update_Date,Update_Emp_Name");
				setStr.Append(",datetime('now', 'localtime'),?");
			}

			SetSql = setStr.ToString();

			return insStr.ToString();
		}

		public void DataParamSet(string TableName, DataTable dt, int row, String updateEmp, int req)
		{
			// req 0 binds for CreateInsertStr's INSERT, req 1 for CreateUpdateDataStr's UPDATE.
			DataRow dr = dt.Rows[row];

			int ikeyCol = -1;
			for (ikeyCol = 0; ikeyCol < _Detail.Length; ikeyCol++)
			{
				if (_Detail[ikeyCol].Id.ToUpper() == "ID")
				{
					break;
				}
			}

			for (int i = 0; i < _Detail.Length; i++)
			{
				// The parameter order here must match the column order CreateInsertStr and
				// CreateUpdateDataStr produce: saved columns of this table in _Detail order (for
				// updates only the SET columns, SaveFlg 2 and 7), then the updater, then for updates
				// the key columns of the WHERE.
				if (req != 0 || ikeyCol != i)
				{
					if (req == 0 ? (ikeyCol != i && _Detail[i].SaveFlg > 0) : (_Detail[i].SaveFlg == 2 || _Detail[i].SaveFlg == 7))
					{
						if (_Detail[i].DbTable.ToUpper() == TableName.ToUpper())
						{
							if (dr.Table.Columns.Contains(_Detail[i].Id))
							{
								// Delete_Flg binds 0 when absent or null; other absent columns
								// bind DBNull.
								if ((_Detail[i].DBColumnName == "Delete_Flg") && (dr[_Detail[i].Id] == DBNull.Value))
								{
									SetParamEach(0);
								}
								else
								{
									SetParamEach(dr[_Detail[i].Id]);
								}
							}
							else
							{
								if (_Detail[i].DBColumnName == "Delete_Flg")
								{
									SetParamEach(0);
								}
								else
								{
									SetParamEach(DBNull.Value);
								}
							}
						}
					}
				}
			}
			SetParamEach(updateEmp);

			// The key columns (SaveFlg 1) are bound only when req is 1, in _Detail order and only
			// those set in the first row, as CreateUpdateDataStr puts them in the WHERE; inserts
			// (req 0) never bind them.
			for (int i = 0; req == 1 && i < _Detail.Length; i++)
			{
				if (_Detail[i].SaveFlg == 1 && _Detail[i].DbTable == TableName && dt.Rows[0][_Detail[i].Id] != DBNull.Value)
				{
					SetParamEach(dr[_Detail[i].Id]);
				}
			}
		}

		public virtual Boolean DeleteDataBatch4Mast(String TableName,
			DataTable dt, String EmpCode)
		{
			StringBuilder delStr = new StringBuilder();
			int col;

			bool ret = false;

			// Null or empty input returns true; without an ID column (any case) false returns
			// before SQL.
			if (dt == null || dt.Rows.Count == 0)
			{
				return true;
			}

			for (col = 0; col < dt.Columns.Count; col++)
			{
				if (dt.Columns[col].ColumnName.ToUpper() == "ID")
				{
					break;
				}
			}
			if (col >= dt.Columns.Count)
			{
				return false;
			}

			try
			{

				delStr.Append("UPDATE ");
				delStr.Append(TableName);
				delStr.Append(" SET Delete_Flg=1 ");
				delStr.Append(",Update_Date=datetime('now', 'localtime')");
				delStr.Append(",Update_Emp_Name=?");
				delStr.Append(" WHERE ID=?");

				// Per row, updater then ID fill the two placeholders.
				SetParamSQL(delStr.ToString());

				foreach (DataRow dr in dt.Rows)
				{
					ClearParam();

					SetParamEach(EmpCode);
					SetParamEach(dr[col]);

					ParamExecuteNonQuery();
				}
				ret = true;
			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.DeleteData";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}

		public virtual Boolean DeleteDataBatch(String TableName, DataTable dt,
			string codestr, params String[] keycol)
		{
			StringBuilder delStr = new StringBuilder();
			string strSql;

			bool ret = false;
			// WHERE lists codestr columns, then every flag 1 field of any table. Per row, keycol
			// values bind first, then field values. Example: "Code", ("K1"), F1 on Line give
			// "DELETE FROM T WHERE  Code=? AND Line=?".
			string[] code = codestr.Split(',');

			if (dt == null || dt.Rows.Count == 0)
			{
				return true;
			}

			try
			{
				for (int i = 0; i < code.Length; i++)
				{
					if (delStr.Length > 0)
					{
						delStr.Append(" AND ");
					}
					delStr.Append(code[i] + "=?");
				}

				for (int i = 0; i < _Detail.Length; i++)
				{
					if (_Detail[i].SaveFlg == 1)
					{
						if (delStr.Length > 0)
						{
							delStr.Append(" AND ");
						}
						delStr.Append(_Detail[i].DBColumnName + "=?");
					}
				}

				strSql = "DELETE FROM " + TableName + " WHERE  " + delStr;

				SetParamSQL(strSql);

				foreach (DataRow dr in dt.Rows)
				{
					ClearParam();

					// パラメータで指定されたキーのみ設定する。
					for (int i = 0; i < keycol.Length; i++)
					{
						SetParamEach(keycol[i]);
					}

					for (int i = 0; i < _Detail.Length; i++)
					{
						if (_Detail[i].SaveFlg == 1)
						{
							SetParamEach(dr[_Detail[i].Id]);
						}
					}

					ParamExecuteNonQuery();
				}
				ret = true;
			}
			catch (Exception e)
			{
				ErrPoint = "FormEditDac.DeleteData";
				OutputLog(e.Message, "");
				ret = false;
			}
			return ret;
		}


		public bool UpdateTable(int FormNo, DataSet ds, String AuthType, string UsrCode, params String[] code)
		{
			// Applies "Delete", "Update" and "Insert" tables in that order in one transaction,
			// skipping missing or empty ones; a failure rolls back and returns false.
			Connect();
			if (!GetDbInfo(FormNo, AuthType))
			{
				Disconnect();
				return false;
			}

			string[] wk = GetTableInfo(FormNo);

			if (wk == null || wk.Length < 3)
			{
				Disconnect();
				return false;
			}

			BeginTransaction();

			if (ds.Tables["Delete"] != null && ds.Tables["Delete"].Rows.Count > 0)
			{
				if (!DeleteDataBatch(wk[2], ds.Tables["Delete"], wk[0], code))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			if (ds.Tables["Update"] != null && ds.Tables["Update"].Rows.Count > 0)
			{
				if (!UpdateDataBatch(wk[2], ds.Tables["Update"], UsrCode, wk, code))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			if (ds.Tables["Insert"] != null && ds.Tables["Insert"].Rows.Count > 0)
			{
				if (!InsertDataBatch(wk[2], ds.Tables["Insert"], UsrCode, wk, code))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			Commit();

			Disconnect();
			return true;
		}

		public bool UpdateTable4Mast(int FormNo, DataSet ds, String AuthType, string UsrCode)
		{
			// Order is Insert, Update, Delete against _Detail[0].DbTable; successful GetDbInfo
			// guarantees _Detail[0] exists.
			Connect();
			if (!GetDbInfo(FormNo, AuthType))
			{
				Disconnect();
				return false;
			}

			string[] wk = GetTableInfo(FormNo);

			if (wk == null || wk.Length < 3)
			{
				Disconnect();
				return false;
			}

			BeginTransaction();

			if (ds.Tables["Insert"] != null && ds.Tables["Insert"].Rows.Count > 0)
			{
				if (!InsertDataBatch4Mast(_Detail[0].DbTable, ds.Tables["Insert"], UsrCode))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			if (ds.Tables["Update"] != null && ds.Tables["Update"].Rows.Count > 0)
			{
				if (!UpdateDataBatch4Mast(_Detail[0].DbTable, ds.Tables["Update"], UsrCode, wk))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			if (ds.Tables["Delete"] != null && ds.Tables["Delete"].Rows.Count > 0)
			{
				if (!DeleteDataBatch4Mast(_Detail[0].DbTable, ds.Tables["Delete"], UsrCode))
				{
					Rollback();
					Disconnect();
					return false;
				}
			}

			Commit();

			Disconnect();
			return true;
		}

		public bool GetDbInfo(int FormId, String AuthType)
		{
			DataSet rs;
			bool ret;
			try
			{
				// Zero role rows use all Validate=1 M_Form_Define fields; otherwise the role's
				// M_Form_Auth rows. Columns follow SetDetail's positions.
				ErrPoint = "GetDbInfo Start";
				SetParamSQL("SELECT  COUNT(fm.ID)" +
					   " From M_Form_Auth fm" +
					   "  WHERE fm.Form_Id=" + FormId.ToString() + "  AND fm.Authority_Name=?");
				SetParamEach(AuthType);

				rs = ExecuteParam2();

				if (rs.Tables[0].Rows.Count > 0)
				{
					if (int.Parse(rs.Tables[0].Rows[0][0].ToString()) == 0)
					{
						// Column name defaults to '' here, which CreateInsertStr skips.
						SetParamSQL("SELECT fm.ID,COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg, COALESCE(fm3.DB_Column_Name,'') DB_Column_Name " +
						   ", COALESCE(fm3.Select_SQL,'') Select_SQL,COALESCE(fm3.DB_Table,''), COALESCE(fm3.Parent_Control,'')" +
						   " From M_Form_Define fm" +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   " WHERE fm.Form_Id=" + FormId.ToString() +
						   "  AND fm.Validate=1 ");
					}
					else
					{
						SetParamSQL("SELECT fm.ID,COALESCE(fm3.DB_Save_Flg,0) DB_Save_Flg, COALESCE(fm3.DB_Column_Name,'') DB_Column_Name" +
						   ",COALESCE(fm3.Select_SQL,'') Select_SQL,COALESCE(fm3.DB_Table,''), COALESCE(fm3.Parent_Control,'')" +
						   " From M_Form_Auth fm" +
						   "  Left Outer Join M_Form_Define_Sys fm3 ON" +
						   "  fm3.Form_Id=fm.FOrm_Id AND fm3.ID=fm.ID" +
						   " WHERE fm.Form_Id=" + FormId.ToString() +
						   "  AND fm.Validate=1 AND fm.Authority_Name=?");
						SetParamEach(AuthType);
					}
				}
				else
				{
					return false;
				}
				rs = ExecuteParam2();

				// No rows returns false, leaving the previous _Detail.
				if (rs.Tables[0].Rows.Count == 0 && rs.Tables[0].Rows.Count == 0)
				{
					// 必要なエラー内容
					return false;
				}

				SetDetail(rs.Tables[0]);

				ret = true;
			}
			catch (Exception e)
			{
				// Exceptions, including a non-numeric flag in SetDetail, return false.
				OutputLog(e.Message, "");
				ret = false;
			}

			return ret;
		}

		public void SetDetail(DataTable rs)
		{
			// Reads columns by position 0 to 5; int.Parse throws on non-numeric flags.
			_Detail = new FormDetailCls[rs.Rows.Count];

			ErrPoint = "GetFormData Point3";
			int j = 0;
			foreach (DataRow rw in rs.Rows)
			{
				_Detail[j] = new FormDetailCls();

				int i = 0;
				_Detail[j].Id = (rw[i]).ToString();
				i++;
				_Detail[j].SaveFlg = int.Parse((rw[i]).ToString());
				i++;
				_Detail[j].DBColumnName = (rw[i]).ToString();
				i++;
				_Detail[j].SelectSQL = (rw[i]).ToString();
				i++; 
				_Detail[j].DbTable = (rw[i]).ToString();
				i++;
				_Detail[j].ParentControl = (rw[i]).ToString();
				j++;
			}
		}
	}
}
