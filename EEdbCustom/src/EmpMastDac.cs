/*
 * Reads and writes employee master rows (M_Emp, M_Emp_Ext, M_Emp2, M_Login) and career rows
 * (T_Career) through the connection, transaction and parameter helpers inherited from FormDefCls.
 * Most methods run Connect, SetParamSQL with ? placeholders, one SetParamEach per placeholder in
 * textual order, execute, then Disconnect. CopyEmp and DeleteEmp run several statements and then
 * commit or roll back them together. The searches share CreateSearchStr, which turns checkbox
 * columns in the first key row into a WHERE fragment.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Runtime.Serialization.Formatters;

using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using EELib;
using EEdb;

namespace EEdbCustom
{
	/// <summary>
	/// 社員データのデータアクセスクラス
	/// </summary>
	public class EmpMastDac : FormDefCls
	{
		/// <summary>
		/// 基底クラスコンストラクタ
		/// </summary>
		/// <param name="env">ユーザー環境情報</param>
		#region EmpMastDac
		public EmpMastDac(Enviroment env) : base(env)
		{
		}
		#endregion

		/// <summary>
		/// 社員をコピーして登録する
		/// </summary>
		/// <param name="SrcEmp">コピー元のコード</param>
		/// <param name="ds">登録データ</param>
		/// <param name="UpdateEmp">操作者名</param>
		/// <returns>true:成功 false:失敗</returns>
		#region CopyEmp
		public bool CopyEmp(string SrcEmp,DataSet ds, string UpdateEmp)
		{
			// Stays false when GetDbInfo(2110) fails, so nothing is inserted and the transaction
			// is rolled back below.
			bool ret = false;

			string empcode="";							 //登録した社員のコード
			// The new code is read from row 0, so table 0 needs at least one row; without an
			// Emp_Code column the copy fails before connecting.
			if(ds.Tables[0].Columns.Contains("Emp_Code")){
				empcode = ds.Tables[0].Rows[0]["Emp_Code"].ToString();
			}else{
				return false;
			}

			try{
				Connect();
				BeginTransaction();

				//社員メイン情報
				if(GetDbInfo(2110, "*"))
				{
					// The main row comes from the caller's data set; the child tables are then
					// read from the source employee and re-keyed to empcode.
					ret = InsertDataBatch4MastEach("M_Emp",ds.Tables[0],UpdateEmp,0);

					//社員補足情報
					ret = ret && CopyEmpTable(SrcEmp,empcode,2120,"M_Emp_Ext",UpdateEmp);
					// M_Emp2 is copied only after the earlier steps succeed; a source with no rows
					// in a child table still counts as success.
					if(ret){
						//社員検索用コード
						ret = CopyEmpTable(SrcEmp,empcode,2140,"M_Emp2",UpdateEmp);
					}
				}

				// All inserts share one transaction, so a failure at any step leaves none of the
				// copied rows behind.
				if(ret) {
					this.Commit();
				}else {
					this.Rollback();
				}

				this.Disconnect();

				return(ret);

			}
			catch(Exception ex)
			{
				OutputLog(ex.Message, "");
				Rollback();
				Disconnect();
				return(false);
			}
	
		}
		#endregion

		/// <summary>
		/// 登録している社員とその子レベルをすべて削除
		/// </summary>
		/// <param name="SrcEmp">削除する社員コード</param>
		/// <param name="UpdateEmp">操作者</param>
		/// <returns>true:成功 false:失敗</returns>
		#region DeleteEmp
		public bool DeleteEmp(string SrcEmp,string UpdateEmp)
		{
			// ret is never reassigned; a failing statement raises an exception, and the catch
			// block returns false.
			bool ret=true;

			//更新テーブルを決める
			string[] TableList={"M_Emp","M_Emp_Ext","M_Emp2","M_Login"};

			ErrPoint = "EEdbCustom.EmpMastDac.DeleteEmp";

			try{
				Connect();

				//それぞれの情報をすべて削除にします
				for(int i=0;i<TableList.Length;i++)
				{
					// Soft delete: each table gets the same UPDATE on every row with this
					// Emp_Code, whatever its Status_Flg. The operator name is bound first because
					// its ? comes first.
					SetParamSQL("Update "+TableList[i] + " SET Delete_flg=1"+
						",Update_Emp_Name=?" +
						",Update_Date=datetime('now', 'localtime') WHERE Emp_Code=?");
					SetParamEach(UpdateEmp ?? "");
					SetParamEach(SrcEmp ?? "");
					ParamExecuteNonQuery();

				}

				//社員の経歴は物理削除
				SetParamSQL("DELETE FROM T_Career WHERE Emp_Code=?");
				SetParamEach(SrcEmp ?? "");
				ParamExecuteNonQuery();

				this.Commit();
				Disconnect();
				return(ret);

			}
			catch(Exception ex)
			{
				OutputLog(ex.Message, "");
				this.Rollback();
				Disconnect();
				return(false);
			}
	
		}

		#endregion
		/// <summary>
		/// 子レベルをコピーする
		/// </summary>
		/// <param name="SrcEmp">コピー元社員コード</param>
		/// <param name="SelfCode">コピー先社員コード</param>
		/// <param name="formid">Form_ID</param>
		/// <param name="TableName">コピー先の更新テーブル</param>
		/// <param name="UpEmp">操作者</param>
		/// <returns>true:成功 false:失敗</returns>
		#region CopyEmpTable
		private bool CopyEmpTable(string SrcEmp,string SelfCode,int formid,string TableName,string UpEmp)
		{
			DataSet Srcds;
			bool ret=true;
			//子レベルのテーブルのデータを読み込む（コピー元の社員コードで）
			Srcds = ReadDataCode(-2,SrcEmp,formid,"*");
			// A null result or empty table returns true, so an employee without data in this child
			// table still copies.
			if(Srcds != null && Srcds.Tables[0].Rows.Count > 0)
			{
				//社員コードをコピー先のものに変換する
				if(Srcds.Tables[0].Columns.Contains("Emp_Code"))
				{
					// Only row 0 receives the target code before the whole table is inserted.
					Srcds.Tables[0].Rows[0]["Emp_Code"] = SelfCode;
				}
				//更新テーブルなどをセットする
				if(GetDbInfo(formid, "*"))
				{
					//インサートを実行する
					ret =  InsertDataBatch4MastEach(TableName,Srcds.Tables[0],UpEmp,0);
				}
				else
				{
					ret = false;
				}
			}
			return(ret);
		}
		#endregion

		/// <summary>
		/// 検索の条件文を作成する
		/// </summary>
		/// <param name="keyDs">ユーザが入力した検索条件</param>
		/// <returns>SQLのWHERE句に入れる条件文</returns>
		#region	CreateSearchStr
		private string CreateSearchStr(DataSet keyDs)
		{
			// Builds three parts: exclusions for EStatChk1..6 boxes set to "0", an IN list from
			// StatChk1..2 boxes set to "1", and a fixed Delete_Flg=0 filter. A missing checkbox
			// column adds no condition.
			string ret = "";
			string tmpStr="";
			// Starts as "0" and only grows, so it is never empty and the IN list always opens with
			// 0 twice, which does not change the match.
			string IN="0";		//入社チェック

			//離職・休職・予約チェックボックス
			for (int i=1;i<=6;i++){
				//値を作成
				string chk = "EStatChk"+i.ToString();
				if(keyDs.Tables[0].Columns.Contains(chk)){
					// Only the exact string "0" excludes a status; DBNull gives "" and leaves the
					// status allowed.
					if(keyDs.Tables[0].Rows[0][chk].ToString()=="0"){
						if (tmpStr != "") tmpStr += " AND ";
						tmpStr += "M_EMP.Emp_Stat <> " +i.ToString();
					}
				}
			}

			//入社チェックボックス
			for (int i=1;i<=2;i++){
				//値を作成
				string chk = "StatChk" + i.ToString();
				if(keyDs.Tables[0].Columns.Contains(chk)){
					if(keyDs.Tables[0].Rows[0][chk].ToString() == "1"){
						if (IN != "") IN += ",";
						IN += i.ToString();
					}
				}
			}

			//WHEREの条件を作る
			if(tmpStr!=""){
				ret = tmpStr + " AND ";
			}

			// Example: EStatChk2="0", EStatChk5="0", StatChk1="1" gives "M_EMP.Emp_Stat <> 2 AND
			// M_EMP.Emp_Stat <> 5 AND  M_EMP.Stat IN (0,0,1) AND M_EMP.Delete_Flg=0 ".
			ret += " M_EMP.Stat IN (0";
			if (IN!="")ret +=  "," + IN ;
			ret += ") AND M_EMP.Delete_Flg=0 ";			//削除したレコード以外

			return(ret);
		}
		#endregion

		/// <summary>
		/// 社員検索
		/// </summary>
		/// <param name="keyDs">ユーザが入力した検索条件</param>
		/// <param name="resid">レスポンスID</param>
		/// <param name="formid">画面ID</param>
		/// <param name="AuthType">権限フラグ</param>
		/// <returns>データセット(DataSet)</returns>
		#region SearchEmpBaseData
		public DataSet SearchEmpBaseData(DataSet keyDs,int formid,int resid,string AuthType)
		{
			// The checkbox fragment is passed to SearchData as its filter argument; the other
			// arguments pass through unchanged.
			string filter = CreateSearchStr(keyDs);

			//文字列検索
			return(SearchData(keyDs,formid,resid,AuthType,filter));
		}
		#endregion

		/// <summary>
		/// 社員リスト用検索
		/// </summary>
		#region SearchEmpListData
		public DataSet SearchEmpListData(DataSet keyDs,int formid,string AuthType)
		{
			Connect();
			string SrchStr="";
			string Order = "";

			//WHEREの条件を作る
			string filter = CreateSearchStr(keyDs);

			// The same frmInf and keyDs table go to CreateCond for the condition text and to
			// SetCondParam for binding.
			DataTable frmInf = GetFormDataStruct(formid,AuthType);
			// Age in whole years: the difference of the years, less one while this year's
			// birthday is still to come.
			SrchStr = "SELECT M_EMP.Emp_Code Emp_Code, M_EMP.Emp_Name Emp_Name, M_EMP.Furigana Furigana, M_EMP_EXT.Org_Name Org_Name, " + 
				"(strftime('%Y','now','localtime') - strftime('%Y',M_EMP.Birth)) - (strftime('%m-%d','now','localtime') < strftime('%m-%d',M_EMP.Birth)) Age "+ 
				" FROM M_EMP LEFT OUTER JOIN M_EMP_EXT ON M_Emp.Emp_Code = M_EMP_EXT.Emp_Code AND M_EMP_EXT.Status_Flg=1" +

				" WHERE " + CreateCond(keyDs.Tables[0],frmInf,AddWhere()) + " AND " + filter + Order + " ORDER BY M_EMP.Emp_Code";

			SetParamSQL(SrchStr);
			// frmInf must stay alive until the condition parameters are bound, so it is disposed
			// only after that.
			SetCondParam(keyDs.Tables[0],frmInf);
			frmInf.Dispose();
			DataSet ret = ExecuteParam2();
			Disconnect();
			return(ret);
		}
		#endregion

		/// <summary>
		/// 部署別一覧の取得
		/// </summary>
		#region SearchEmpOrgListData
		public DataSet SearchEmpOrgListData(int formid,string AuthType )
		{
			Connect();
			string SQL="";

			string Order = " ORDER BY M_EMP_EXT.Org_Code";

			SQL = "SELECT M_EMP_EXT.Org_Name Org_Name,M_EMP_EXT.Postion Position, M_EMP.Emp_Code Emp_Code, M_EMP.Emp_Name Emp_Name, M_EMP.Furigana Furigana " +
				" FROM M_EMP LEFT OUTER JOIN M_EMP_EXT ON M_Emp.Emp_Code = M_EMP_EXT.Emp_Code " +
				" AND M_EMP_EXT.Status_Flg=1" + 
				" and M_EMP_EXT.Delete_Flg=0 " + 
				" WHERE M_Emp.Status_Flg=1" + " AND M_Emp.Delete_Flg=0 " + Order;

				// The M_EMP_EXT filters sit in the ON clause, so employees without an active
				// department row still appear with null department columns. No parameters are
				// bound.
				SetParamSQL(SQL);
				DataSet ret = ExecuteParam2();
				Disconnect();
				return(ret);
		}
		#endregion

		#region SearchEmpAddrData
		public DataSet SearchEmpAddrData(DataSet keyDs,int formid,string AuthType)
		{
			//WHEREの条件を作る
			string filter = CreateSearchStr(keyDs);

			Connect();
			DataTable frmInf = GetFormDataStruct(formid,AuthType);

			// The zip is split into characters 1-3 and 4-7, so "1234567" becomes "123-4567".
			string SrchStr = "SELECT M_EMP.Emp_Code Emp_Code, M_EMP.Emp_Name Emp_Name, "+ 
				" substr(M_EMP2.Zip,1,3) || '-' || substr(M_EMP2.Zip,4,4) Zip, M_EMP2.Address Address, M_EMP2.TEL TEL,"+
				" M_EMP2.Cellphone Cellphone " +
				" FROM M_EMP LEFT OUTER JOIN M_EMP2 ON M_Emp.Emp_Code = M_EMP2.Emp_Code AND M_EMP2.Status_Flg=1" +
				" WHERE " + CreateCond(keyDs.Tables[0],frmInf,AddWhere()) + " AND " + filter ;

			SetParamSQL(SrchStr);
			SetCondParam(keyDs.Tables[0],frmInf);
			frmInf.Dispose();
			DataSet ret = ExecuteParam2();
			Disconnect();
			return(ret);
		}
		#endregion

		#region SearchEmpSheetData
		public DataSet SearchEmpSheetData(string empcode)
		{
			Connect();

			// Sex becomes display text through list 2002 of M_Form_List_Detail; Comment is always
			// an empty column. Joined columns are null where no active row exists.
			SetParamSQL("SELECT M_EMP.Furigana Furigana,M_EMP.Emp_Name Emp_Name,M_EMP.Birth Birth, "+ 
				"(SELECT L2.Sel_Text FROM M_Form_List_Detail L2 WHERE L2.Sel_Id=2002 AND L2.Sel_Code = M_Emp.Sex) Sex,"+
				"M_EMP_EXT.Job Job, M_EMP2.Address Address, M_EMP.Hiredate Hiredate, M_EMP.Taisyoku Taisyoku, "+
				"Retier_Reason,'' Comment, "+
				"M_EMP.HInsurance_ID HInsurance_ID,M_EMP.HInsurance_Date  HInsurance_Date,M_EMP.Pension_ID Pension_ID,"+
				"M_EMP.Pension_Date Pension_Date,M_EMP.Kikin_ID Kikin_ID,M_EMP.Kikin_Date Kikin_Date, "+
				"M_EMP.EInsurance_ID EInsurance_ID,M_EMP.EInsurance_Date EInsurance_Date " + 
				" FROM M_EMP LEFT OUTER JOIN M_EMP_EXT ON M_Emp.Emp_Code = M_EMP_EXT.Emp_Code AND M_EMP_EXT.Status_Flg=1" + 
				" LEFT OUTER JOIN M_EMP2 ON M_Emp.Emp_Code = M_EMP2.Emp_Code AND M_EMP2.Status_Flg=1" +
				" WHERE M_EMP.Emp_Code=? And M_EMP.Status_Flg=1");
			SetParamEach(empcode ?? "");

			DataSet ret = ExecuteParam2();

			Disconnect();
			return(ret);
		}
		#endregion

		#region SearchEmpSheetHist
		public DataSet SearchEmpSheetHist(string empcode)
		{
			Connect();

			// Corp_Name, Job and the list-8000 text for Stat_Kbn are joined with ||; in SQLite a
			// null in any part makes the whole value null.
			SetParamSQL("SELECT EnterDate, Corp_Name || Job || (SELECT L2.Sel_Text FROM M_Form_List_Detail L2 WHERE L2.Sel_Id=8000 AND L2.Sel_Code = Stat_Kbn) FROM T_Career WHERE Emp_Code=? ORDER BY EnterDate");
			SetParamEach(empcode ?? "");

			DataSet ret = ExecuteParam2();

			Disconnect();
			return(ret);
		}
		#endregion

		#region CheckLogin
		/// <summary>
		/// Returns 0 when loginId is DBNull, -1 when empcode is DBNull or no count is read, and -99
		/// on an exception. Otherwise it returns how many other employees with Status_Flg 0 or 1
		/// and Stat=0 hold this Login_ID.
		/// </summary>
		public int CheckLogin(object loginId,object empcode)
		{
			int ret=-1;
			DataTable dt;

			try{
				if(loginId == System.DBNull.Value)return(0);

				if(empcode == System.DBNull.Value)return(-1);

				ErrPoint = "CheckLogin START";

				Connect();
				SetParamSQL("SELECT Count(Emp_Code)" +
					"  From M_Emp " +
					" WHERE Login_ID=? AND " +
					" Emp_Code <> ? AND " +
					" (Status_Flg = 0 OR Status_Flg = 1) AND Stat=0");
				// A C# null, unlike DBNull, passes the checks above and fails here on ToString,
				// which the catch turns into -99.
				SetParamEach(loginId.ToString());
				SetParamEach(empcode.ToString());
				dt = ExecuteParam2().Tables[0];
				if(dt.Rows.Count>0){
					int chk;
					if(int.TryParse(dt.Rows[0][0].ToString(),out chk)){
						ret = chk;
					}
				}
				Disconnect();
				return(ret);
			}
			catch(Exception e)
			{
				OutputLog(e.Message, "");
				Disconnect();
				return(-99);
			}

		}
		#endregion

		#region GetEmpHistData
		public DataSet GetEmpHistData(string code,int formid,string AuthType)
		{
			bool Flg=false;
			// Connects only if no connection is open and disconnects only if it opened one, so a
			// caller's open connection is left open.
			if(IsOpen == false)
			{
				Connect();
				Flg=true;
			}
			string[] st =GetTableInfo(formid);
			// GetTableInfo must give at least three entries, used below as key column, ORDER BY
			// expression and table name.
			if(st == null || st.Length<3){
				if(Flg == true)
					Disconnect();
				return(null);}
			StringBuilder sb = new StringBuilder();
			DataTable dt = GetFormDataStruct(formid,AuthType);
			if(dt == null){
				if(Flg == true)
					Disconnect();
				return(null);}
			sb.Append(CreateSelect(dt,st[2]));
			dt.Dispose();

			// For table T and key K the text starts "SELECT T.K _Code, " and then the columns
			// CreateSelect builds for the form.
			SetParamSQL("SELECT " + st[2] + "." + st[0] + " _Code, " + sb.ToString() + " FROM " + st[2] +
				"  WHERE " + st[2] + "." + st[0] + "=?" +
				"  ORDER BY " + st[1]);

			SetParamEach(code);
			DataSet ret = ExecuteParam2();

			if(Flg == true)
				Disconnect();

			return(ret);
		}
		#endregion

		/// <summary>
		/// Like GetEmpHistData but selects every column and always opens and closes its own
		/// connection.
		/// </summary>
		public DataSet GetEmpHistDataAll(string code,int formid)
		{
			Connect();
			string[] st =GetTableInfo(formid);
			if(st == null || st.Length<3){
				Disconnect();
				return(null);}

			SetParamSQL("SELECT * FROM " + st[2] +
				"  WHERE " + st[2] + "." + st[0] + "=?" +
				"  ORDER BY " + st[1]);

			SetParamEach(code);
			DataSet ret = ExecuteParam2();

			Disconnect();
			return(ret);
		}

		#region GetEmpName
		public string GetEmpName(string code)
		{
			string ret = "";

			Connect();

			// Status_Flg 1 sorts before 0, so a Status_Flg 1 name wins when both exist; no row
			// gives "".
			SetParamSQL("SELECT Emp_Name FROM M_EMP WHERE Emp_Code=? AND Status_Flg IN (0,1) ORDER BY  Status_Flg DESC");
			SetParamEach(code ?? "");
			DataSet ds = ExecuteParam2();
			DataTable dt = (ds != null && ds.Tables.Count > 0) ? ds.Tables[0] : null;

			if(dt != null && dt.Rows.Count>0)
			{
				ret = dt.Rows[0][0].ToString();
			}

			Disconnect();
			return(ret);
		}
		#endregion

		#region GetEmpList
		public DataSet GetEmpList(string OrgCode,string empcode)
		{
			Connect();

			// A null OrgCode also takes this branch and is bound as "".
			if(OrgCode != "")
			{
				// Reads active M_Emp_Ext rows whose Org_Code equals OrgCode or is empty or null,
				// then uses UNION to add active M_Emp rows with stat other than 1 that have no
				// active M_Emp_Ext row. Parameters bind as OrgCode, empcode, empcode.
				SetParamSQL("SELECT m.Emp_Code code,m.Emp_Name Value FROM M_Emp_Ext e LEFT OUTER JOIN M_Emp m ON m.Emp_Code=e.Emp_Code  and m.Status_Flg=1 and m.Delete_Flg=0 and m.stat<>1 WHERE (e.Org_Code=? OR e.Org_Code='' OR e.Org_Code IS NULL) AND e.Status_Flg=1 AND e.Delete_Flg=0 and e.Emp_Code<>?"+
					" UNION select m2.Emp_Code code, m2.Emp_Name Value From M_Emp m2 WHERE m2.status_Flg=1 and m2.delete_flg=0 and m2.stat<>1 and m2.Emp_Code<>? and m2.emp_Code not in (SELECT m3.Emp_Code FROM M_Emp_Ext m3 WHERE m3.delete_flg=0 and m3.status_Flg=1)");
				SetParamEach(OrgCode ?? "");
				SetParamEach(empcode ?? "");
				SetParamEach(empcode ?? "");
			}
			else
			{
				SetParamSQL("SELECT m.Emp_Code code,m.Emp_Name Value FROM M_Emp m WHERE m.Status_Flg=1 AND m.Delete_Flg=0 and m.stat<>1 and m.Emp_Code<>?");
				SetParamEach(empcode ?? "");
			}

			DataSet ret = ExecuteParam2();

			Dispose();
			return(ret);
		}
		#endregion

		#region GetEmpStat
		public string GetEmpStat(string empcode)
		{
			string stat = "";

			Connect();

			SetParamSQL("SELECT Emp_Stat FROM M_EMP WHERE Emp_Code=? AND Status_Flg =1 AND Delete_Flg=0");
			SetParamEach(empcode ?? "");
			DataSet ds = ExecuteParam2();
			DataTable dt = (ds != null && ds.Tables.Count > 0) ? ds.Tables[0] : null;

			if(dt != null && dt.Rows.Count>0)
			{
				stat = dt.Rows[0][0].ToString();
			}

			Disconnect();
			return(stat);
		}
		#endregion

		/// <summary>
		/// 経歴に追加
		/// </summary>
		#region AddTrans
		public bool AddTrans(string empcode,string Job,string UpdName)
		{
			bool ret=false;
			Connect();
			// Stat_Kbn 20 is looked up in list 8000 by SearchEmpSheetHist; both timestamps use
			// local time.
			SetParamSQL("INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn,Job,Update_Emp_Name,Update_Date) VALUES (?,datetime('now', 'localtime'),20,?,?,datetime('now', 'localtime'))");
			SetParamEach(empcode);
			SetParamEach(Job);
			SetParamEach(UpdName);
			if(ParamExecuteNonQuery() >0){
				ret = true;
			}

			Disconnect();

			return(ret);
		}
		#endregion
	}
}
