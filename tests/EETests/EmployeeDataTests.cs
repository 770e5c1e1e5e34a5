/*
 * Runs the employee screens end to end on the seeded database, where employee 0001 already exists.
 * Tests build key and data DataSets the way the screens do, call EEMess.FormDefCls, EmpMastDac or
 * EEdb classes, then read the tables back with List and Col. Status_Flg tells the history rows
 * apart: 1 is the current row, 2 a replaced one and 0 a pending one.
 */
using System;
using System.Data;
using System.Linq;
using EEMessCustom;
using Xunit;

namespace EETests
{
	/// <summary>The employee jobs of screens 1000, 2110 and 2200 through EEMess.FormDefCls and EEMessCustom.EmpMastDac.</summary>
	public class EmployeeDataTests : DbTest
	{
		/// <summary>Screen 1000's conditions: name fragment, employment kinds 1-6 and the retired/on-leave boxes.</summary>
		static DataSet Keys(string name, string estat = "111111", string stat = "00")
		{
			var dt = new DataTable("Keys");
			dt.Columns.Add("Emp_Code");
			dt.Columns.Add("Emp_Name");
			dt.Columns.Add("Furigana");
			DataRow r = dt.NewRow();
			r["Emp_Code"] = r["Furigana"] = "";
			r["Emp_Name"] = name;
			for (int i = 1; i <= 6; i++)
			{
				dt.Columns.Add("EStatChk" + i);
				// Each character of estat and stat becomes one check box value, so "011111" clears
				// the first employment kind. Strings shorter than 6 and 2 characters make
				// Substring throw.
				r["EStatChk" + i] = estat.Substring(i - 1, 1);
			}
			for (int i = 1; i <= 2; i++)
			{
				dt.Columns.Add("StatChk" + i);
				r["StatChk" + i] = stat.Substring(i - 1, 1);
			}
			dt.Rows.Add(r);
			var ds = new DataSet();
			ds.Tables.Add(dt);
			return ds;
		}

		/// <summary>Screen 2110's DispData table, as the screen builds it, with one employee.</summary>
		DataSet EmpData(EEMess.FormDefCls f, string code, string name)
		{
			// The columns come from the loaded form's CreateBufTbl, so each field set below must
			// be one of them, or the DataRow indexer throws.
			DataTable dt = f.CreateBufTbl();
			dt.TableName = "DispData";
			DataRow r = dt.NewRow();
			r["Emp_Code"] = code;
			r["Emp_Name"] = name;
			r["Furigana"] = "スズキ イチロウ";
			r["Sex"] = "1";
			r["Birth"] = new DateTime(1990, 5, 1);
			r["Hiredate"] = new DateTime(2015, 4, 1);
			r["Emp_Stat"] = "1";
			r["Stat"] = "0";
			dt.Rows.Add(r);
			var ds = new DataSet();
			ds.Tables.Add(dt);
			return ds;
		}

		EEMess.FormDefCls Form(int id, string auth)
		{
			var f = new EEMess.FormDefCls(Env) { Id = id };
			// The assertion stops the test right away when the layout cannot be loaded for this
			// authority.
			Assert.True(f.GetFormData(0, auth, ""));
			return f;
		}

		void AddEmp(string code, string name, int stat = 0, int empStat = 1, string org = null)
		{
			// A null org writes no M_Emp_Ext row, while "" writes one whose Org_Code is NULL.
			Exec("INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Emp_Stat) VALUES ('" + code + "','" + name + "'," + stat + "," + empStat + ")");
			if (org != null)
			{
				Exec("INSERT INTO M_Emp_Ext (Emp_Code,Org_Code) VALUES ('" + code + "'," + (org == "" ? "NULL" : "'" + org + "'") + ")");
			}
		}

		[Fact]
		public void SearchEmpBaseDataFiltersByNameAndStatus()
		{
			AddEmp("0002", "山田 次郎", stat: 1);
			AddEmp("0003", "山田 三郎", empStat: 2);
			var dac = new EmpMastDac(Env);
			// Only 0001 matches the name fragment. _Code and _ID repeat its code and ID.
			DataTable res = dac.SearchEmpBaseData(Keys("太郎"), 1000, 1010, "admin").Tables["Result"];
			Assert.Equal("0001", Col(res, "_Code"));
			Assert.Equal("1", Col(res, "_ID"));
			Assert.Equal("山田 太郎", Col(res, "Emp_Name"));
			// 0002 is missing because its Stat is 1 and both status boxes are clear. "011111"
			// clears kind 1, leaving only 0003. Stat box "10" brings 0002 back.
			Assert.Equal("0001,0003", Col(dac.SearchEmpBaseData(Keys("山田"), 1000, 1010, "admin").Tables["Result"], "Emp_Code"));
			Assert.Equal("0003", Col(dac.SearchEmpBaseData(Keys("山田", "011111"), 1000, 1010, "admin").Tables["Result"], "Emp_Code"));
			Assert.Equal("0001,0002,0003", Col(dac.SearchEmpBaseData(Keys("山田", stat: "10"), 1000, 1010, "admin").Tables["Result"], "Emp_Code"));
		}

		[Fact]
		public void InsertThenUpdateEmployeeOnScreen2110()
		{
			var f = Form(2110, "admin");
			DataSet ds = EmpData(f, "0002", "鈴木 一郎");
			Assert.True(f.InsertMasterData(ds, "0001", "admin"));
			// Rows are ordered by ID, so the history reads from oldest to newest.
			string rows = "SELECT Emp_Name||':'||Status_Flg FROM M_Emp WHERE Emp_Code='0002' ORDER BY ID";
			Assert.Equal("鈴木 一郎:1", List(rows));
			Assert.Equal("1990-05-01", List("SELECT substr(Birth,1,10) FROM M_Emp WHERE Emp_Code='0002'"));

			ds.Tables[0].Rows[0]["Emp_Name"] = "鈴木 二郎";
			Assert.True(f.UpdateMasterData(ds, "0001", "admin"));
			// The update keeps the old row with flag 2 and adds the new name as the current row.
			Assert.Equal("鈴木 一郎:2,鈴木 二郎:1", List(rows));

			// With Validate_Date the change waits as a pending row; the current one stays.
			ds.Tables[0].Rows[0]["Emp_Name"] = "鈴木 三郎";
			ds.Tables[0].Rows[0]["Validate_Date"] = DateTime.Today.AddDays(10);
			Assert.True(f.UpdateMasterData(ds, "0001", "admin"));
			Assert.Equal("鈴木 一郎:2,鈴木 二郎:1,鈴木 三郎:0", List(rows));

			// ReadData with 1 gives the current row, not the pending one added just above.
			DataTable cur = f.ReadData(2110, "0002", 1, "admin").Tables[0];
			Assert.Equal("0002", Col(cur, "_Code"));
			Assert.Equal(List("SELECT ID FROM M_Emp WHERE Emp_Code='0002' AND Status_Flg=1"), Col(cur, "_ID"));
			Assert.Equal("鈴木 二郎", Col(cur, "Emp_Name"));
		}

		[Fact]
		public void CopyThenDeleteEmployee()
		{
			DataSet ds = EmpData(Form(2110, "admin"), "0002", "鈴木 一郎");
			var dac = new EmpMastDac(Env);
			// Copying from 0001 also copies its M_Emp_Ext and M_Emp2 rows under the new code, with
			// Delete_Flg 0.
			Assert.True(dac.CopyData("0001", ds, "0001"));
			Assert.Equal("鈴木 一郎:0", List("SELECT Emp_Name||':'||Delete_Flg FROM M_Emp WHERE Emp_Code='0002'"));
			Assert.Equal("10:総務部:部長:人事", List("SELECT Org_Code||':'||Org_Name||':'||Postion||':'||Job FROM M_Emp_Ext WHERE Emp_Code='0002'"));
			Assert.Equal("1000001:東京都千代田区千代田", List("SELECT Zip||':'||Address FROM M_Emp2 WHERE Emp_Code='0002'"));

			Exec("INSERT INTO M_Login (Login_ID,Password,Emp_Code) VALUES ('suzuki','p','0002');"
				+ "INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn) VALUES ('0002','2015-04-01 00:00:00',10)");
			// DeleteEmp only flags 0002 in the four master tables, but removes its T_Career row
			// outright.
			Assert.True(dac.DeleteEmp("0002", "0001"));
			foreach (string t in new[] { "M_Emp", "M_Emp_Ext", "M_Emp2", "M_Login" })
			{
				Assert.Equal("0001:0,0002:1", List("SELECT Emp_Code||':'||Delete_Flg FROM " + t + " ORDER BY Emp_Code"));
			}
			Assert.Equal("0001", List("SELECT Emp_Code FROM T_Career"));
		}

		[Fact]
		public void CopyOfEmployeeWithoutOrganisationOrAddressCopiesTheEmployee()
		{
			AddEmp("0002", "佐藤 一郎");
			Assert.True(new EmpMastDac(Env).CopyData("0002", EmpData(Form(2110, "admin"), "0003", "佐藤 二郎"), "0001"));
			Assert.Equal("佐藤 二郎", List("SELECT Emp_Name FROM M_Emp WHERE Emp_Code='0003'"));
			// The source 0002 has no extension or address rows, so only the M_Emp row is made. An
			// empty result joins to "".
			Assert.Equal("", List("SELECT Emp_Code FROM M_Emp_Ext WHERE Emp_Code='0003' UNION ALL SELECT Emp_Code FROM M_Emp2 WHERE Emp_Code='0003'"));
		}

		[Fact]
		public void EmployeeNameAndKindLookupsCloseTheirConnection()
		{
			var dac = new EEdbCustom.EmpMastDac(Env);
			Assert.Equal("山田 太郎", dac.GetEmpName("0001"));
			// IsOpen is checked after each lookup, so both lookups must close their connection.
			Assert.False(dac.IsOpen);
			Assert.Equal("1", dac.GetEmpStat("0001"));
			Assert.False(dac.IsOpen);
		}

		[Fact]
		public void GetEmpListGivesBossesOfTheOrganisationAndGetEmpStatTheKind()
		{
			AddEmp("0002", "佐藤", org: "10");
			AddEmp("0003", "高橋", org: "20");
			AddEmp("0004", "田中");
			AddEmp("0005", "伊藤", empStat: 3, org: "");
			var dac = new EmpMastDac(Env);
			// With "10" and "0002", the result holds 0001 and the employees with no organisation:
			// 0004 has no row and 0005 has NULL. It leaves out 0002 and 0003, which is in org 20.
			// The codes are sorted before comparing because the row order is not asserted.
			DataTable dt = dac.GetEmpList("10", "0002").Tables[0];
			Assert.Equal("0001,0004,0005", string.Join(",", Col(dt, "code").Split(',').OrderBy(s => s)));
			Assert.Equal("0002,0003,0004,0005", string.Join(",", Col(dac.GetEmpList("", "0001").Tables[0], "code").Split(',').OrderBy(s => s)));
			Assert.Equal("1", dac.GetEmpStat("0001"));
			Assert.Equal("3", dac.GetEmpStat("0005"));
		}

		[Fact]
		public void AddTransWritesTransferToCareer()
		{
			Assert.True(new EmpMastDac(Env).AddTrans("0001", "営業部", "0001"));
			// ID>1 skips the seed's career row. The new row has kind 20, the given job and today's
			// date.
			Assert.Equal("20:営業部:" + DateTime.Today.ToString("yyyy-MM-dd"),
				List("SELECT Stat_Kbn||':'||Job||':'||substr(EnterDate,1,10) FROM T_Career WHERE Emp_Code='0001' AND ID>1"));
		}

		[Fact]
		public void UpdateDataTableAppliesCareerBatchOfScreen2210()
		{
			Exec("INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn,Corp_Name,Job) VALUES ('0001','2010-04-01 00:00:00',20,'','営業部');"
				+ "INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn,Corp_Name,Job) VALUES ('0002','2012-04-01 00:00:00',10,'','開発部')");
			var ds = new DataSet();
			foreach (string name in new[] { "Insert", "Update", "Delete" })
			{
				DataTable t = ds.Tables.Add(name);
				foreach (string c in new[] { "ID", "EnterDate", "Stat_Kbn", "Corp_Name", "Job" })
				{
					t.Columns.Add(c);
				}
			}
			// The Insert row has no ID and gets the next one, 4. The Update row rewrites ID 1 and
			// the Delete row removes ID 2, while ID 3 of 0002 is left alone.
			ds.Tables["Insert"].Rows.Add(null, "2015-10-01 00:00:00", "20", "", "開発部");
			ds.Tables["Update"].Rows.Add("1", "2005-04-01 00:00:00", "10", "", "人事部");
			ds.Tables["Delete"].Rows.Add("2", "2010-04-01 00:00:00", "20", "", "営業部");
			Assert.True(Form(2210, "*").UpdateDataTable(ds, "0001", "admin", "0001"));
			Assert.Equal("1:0001:人事部,3:0002:開発部,4:0001:開発部", List("SELECT ID||':'||Emp_Code||':'||Job FROM T_Career ORDER BY ID"));

			DataTable hist = new EmpMastDac(Env).GetEmpHistData("0001", 2210, "admin").Tables[0];
			// Only 0001's rows remain, with the earlier entry date first.
			Assert.Equal("1,4", Col(hist, "ID"));
			Assert.Equal("2005-04-01 00:00:00,2015-10-01 00:00:00", Col(hist, "EnterDate"));
			Assert.Equal("10,20", Col(hist, "Stat_Kbn"));
		}

		[Fact]
		public void UpdateDataTableOfScreen2110BindsEachValueToItsColumnAndFailsAsAWhole()
		{
			var f = Form(2110, "admin");
			DataSet ds = EmpData(f, "0001", "山田 一郎");
			DataTable dt = ds.Tables[0];
			dt.TableName = "Update";
			// The second argument, 0002, is saved as Update_Emp_Name on the row.
			Assert.True(f.UpdateDataTable(ds, "0002", "admin", "0001"));
			string row = "SELECT Emp_Code||':'||Emp_Name||':'||Furigana||':'||Stat||':'||Update_Emp_Name FROM M_Emp";
			Assert.Equal("0001:山田 一郎:スズキ イチロウ:0:0002", List(row));

			// A row without 在籍区分 fails, so the row after it is not saved either.
			dt.Rows.Add(dt.Rows[0].ItemArray)["Emp_Name"] = "山田 二郎";
			dt.Rows[0]["Stat"] = DBNull.Value;
			Assert.False(f.UpdateDataTable(ds, "0002", "admin", "0001"));
			Assert.Equal("0001:山田 一郎:スズキ イチロウ:0:0002", List(row));
		}

		[Fact]
		public void UpdateMasterDataBatchRetiresOrReplacesEachRowByItsOwnDate()
		{
			AddEmp("0002", "鈴木 一郎");
			AddEmp("0003", "佐藤 花子");
			var ds = new DataSet();
			DataTable up = ds.Tables.Add("Update");
			foreach (string c in new[] { "Emp_Code", "Emp_Name", "Validate_Date" })
			{
				up.Columns.Add(c);
			}
			// 0002 has a future Validate_Date, so its new name waits as pending (0) and the old
			// row stays current. 0003 has an empty date, so its old row becomes 2 and the new one
			// 1.
			up.Rows.Add("0002", "鈴木 二郎", DateTime.Today.AddDays(10).ToString("yyyy-MM-dd"));
			up.Rows.Add("0003", "佐藤 春子", "");
			var f = Form(1010, "admin");
			Assert.True(f.UpdateMasterDataBatch(ds, "0001", "admin"));
			string rows = "SELECT Emp_Code||':'||Emp_Name||':'||Status_Flg FROM M_Emp WHERE Emp_Code>'0001' ORDER BY ID";
			Assert.Equal("0002:鈴木 一郎:1,0003:佐藤 花子:2,0002:鈴木 二郎:0,0003:佐藤 春子:1", List(rows));
		}

		[Fact]
		public void FormAuthRowsGiveOnlyTheFieldsOfTheAuthority()
		{
			// user may use Emp_Code and Emp_Name. guest's only row has Validate 0, so guest has no
			// valid field.
			Exec("INSERT INTO M_Form_Auth (Form_Id,ID,Authority_Name,Validate) VALUES (2110,'Emp_Code','admin',1),(2110,'Emp_Name','admin',1),"
				+ "(2110,'Furigana','admin',1),(2110,'Emp_Code','user',1),(2110,'Emp_Name','user',1),(2110,'Emp_Code','guest',0)");
			var dt = new DataTable();
			dt.Columns.Add("Emp_Code");
			dt.Columns.Add("Emp_Name");
			dt.Rows.Add("0002", "鈴木 一郎");
			var ds = new DataSet();
			ds.Tables.Add(dt);
			var f = new EEMess.FormDefCls(Env) { Id = 2110 };
			// GetFormData is not called here: Id alone is enough. The check shows Stat is saved as
			// 0 and Status_Flg as 1 though neither column is given.
			Assert.True(f.InsertMasterData(ds, "0001", "user"));
			Assert.Equal("鈴木 一郎:0:1", List("SELECT Emp_Name||':'||Stat||':'||Status_Flg FROM M_Emp WHERE Emp_Code='0002'"));
			DataTable cur = f.ReadData(2110, "0002", 1, "user").Tables[0];
			// After the three bookkeeping columns, only the two fields granted to user appear.
			Assert.Equal("_ID,_Status_Flg,_Code,Emp_Code,Emp_Name", string.Join(",", cur.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));

			// No field of the form is valid for guest: nothing is saved and the connection is closed.
			var dac = new EEdb.FormDefCls(Env);
			Assert.False(dac.InsertMaster(2110, ds, "0001", "guest"));
			Assert.False(dac.IsOpen);
		}

		[Fact]
		public void SearchEmpSheetDataGivesSheetWithEraDatedCareerNote()
		{
			Exec("INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn,Corp_Name,Job) VALUES ('0001','2010-10-01 00:00:00',20,'','営業部')");
			DataTable dt = new EmpMastDac(Env).SearchEmpSheetData("0001").Tables[0];
			DataRow r = Assert.Single(dt.Rows.Cast<DataRow>());
			Assert.Equal("山田 太郎", r["Emp_Name"]);
			Assert.Equal("男", r["Sex"]);
			Assert.Equal("人事", r["Job"]);
			Assert.Equal("東京都千代田区千代田", r["Address"]);
			// The seed's career row and the inserted one are joined in date order. Each has its
			// Japanese-era date, its job and a word for the kind (10 gives 入社, 20 gives 異動),
			// ending in 。.
			Assert.Equal("平成17年4月1日 総務部入社。平成22年10月1日 営業部異動。", r["Comment"]);
		}

		[Fact]
		public void ReportQueriesGiveListAddressesAndOrganisations()
		{
			AddEmp("0002", "鈴木 一郎", org: "20");
			Exec("UPDATE M_Emp_Ext SET Org_Name='営業部',Postion='一般' WHERE Emp_Code='0002'");
			var dac = new EmpMastDac(Env);

			DataTable list = dac.SearchEmpListData(Keys("山田"), 1000, "admin").Tables[0];
			Assert.Equal("0001", Col(list, "Emp_Code"));
			Assert.Equal("山田 太郎:ヤマダ タロウ:総務部", Col(list, "Emp_Name") + ":" + Col(list, "Furigana") + ":" + Col(list, "Org_Name"));
			DateTime birth = new DateTime(1980, 4, 1);
			// Whole years, one less when this year's birthday is still to come.
			int years = DateTime.Today.Year - birth.Year - (DateTime.Today < birth.AddYears(DateTime.Today.Year - birth.Year) ? 1 : 0);
			Assert.Equal(years, Convert.ToInt32(list.Rows[0]["Age"]));

			DataTable addr = dac.SearchEmpAddrData(Keys(""), 1000, "admin").Tables[0];
			Assert.Equal("0001,0002", Col(addr, "Emp_Code"));
			// 0002 has no M_Emp2 row but is still listed, with null address fields.
			Assert.Equal("100-0001,null", Col(addr, "Zip"));
			Assert.Equal("東京都千代田区千代田,null", Col(addr, "Address"));
			Assert.Equal("03-1234-5678,null", Col(addr, "TEL"));

			DataTable org = dac.SearchEmpOrgListData(1000, "admin").Tables[0];
			Assert.Equal("総務部,営業部", Col(org, "Org_Name"));
			Assert.Equal("部長,一般", Col(org, "Position"));
			Assert.Equal("0001,0002", Col(org, "Emp_Code"));

			// eight months past the 30th birthday the age is 30, not rounded up
			AddEmp("0003", "佐藤 花子");
			Exec("UPDATE M_Emp SET Birth=date('now','localtime','-30 years','-8 months') WHERE Emp_Code='0003'");
			Assert.Equal("30", Col(dac.SearchEmpListData(Keys("佐藤"), 1000, "admin").Tables[0], "Age"));
		}

		[Fact]
		public void ReadDataComAllGivesTheWholeTableForCsv()
		{
			AddEmp("0002", "鈴木 一郎");
			DataTable dt = new EEMess.FormDefCls(Env) { Id = 1000 }.ReadDataComAll(-2, 1010, "admin").Tables[0];
			Assert.Equal("0001,0002", string.Join(",", Col(dt, "Emp_Code").Split(',').OrderBy(s => s)));
			// The same column count as M_Emp shows that every column of the table is returned.
			Assert.Equal(Rows("SELECT * FROM M_Emp").Columns.Count, dt.Columns.Count);
		}
	}
}
