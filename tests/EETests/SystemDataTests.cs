/*
 * Checks the data-access classes behind sign-in and system upkeep directly against the seeded
 * database, without any screen. AuthDac handles login and authorities, CommonDac looks up postal
 * codes, and MSysDac reads and writes the system settings and runs MasterUpadate and YearUpadate.
 * Tests add rows with Exec where needed and read results back through List or Col, which join
 * values with commas.
 */
using System;
using System.Data;
using EEMess;
using Xunit;

namespace EETests
{
	/// <summary>Sign-in, authorities, postal codes and the system master with its daily and yearly jobs.</summary>
	public class SystemDataTests : DbTest
	{
		/// <summary>
		/// This produces the same text layout as the literal timestamps inserted below, so dates
		/// relative to today compare with them.
		/// </summary>
		static string Day(DateTime d) { return d.ToString("yyyy-MM-dd HH:mm:ss"); }

		[Fact]
		public void LoginAuthAcceptsSeededUserAndRefusesOthers()
		{
			var auth = new AuthDac(Env);
			// A successful login fills EmpCode, EmpName and AuthName.
			Assert.True(auth.LoginAuth("admin", "admin"));
			Assert.Equal("0001", auth.EmpCode);
			Assert.Equal("山田 太郎", auth.EmpName);
			Assert.Equal("admin", auth.AuthName);
			// A fresh AuthDac is used for each refusal, so values from the earlier success cannot
			// carry over.
			Assert.False(new AuthDac(Env).LoginAuth("admin", "wrong"));
			// Logins marked deleted are refused even with the right password.
			Exec("UPDATE M_Login SET Delete_Flg=1");
			Assert.False(new AuthDac(Env).LoginAuth("admin", "admin"));
		}

		[Fact]
		public void GetAuthListGivesEveryAuthority()
		{
			DataTable dt = new AuthDac(Env).GetAuthList();
			Assert.Equal("admin,user", Col(dt, 0));
			Assert.Equal("管理者,一般利用者", Col(dt, 1));
		}

		[Fact]
		public void GetAddrJoinsPrefectureCityAndTown()
		{
			var com = new CommonDac(Env);
			Assert.Equal("東京都千代田区千代田", com.GetAddr("1000001"));
			// An unknown postal code gives an empty string.
			Assert.Equal("", com.GetAddr("9999999"));
		}

		[Fact]
		public void SystemMasterReadsAndWrites()
		{
			var sys = new MSysDac(Env);
			DataTable all = sys.GetSysData();
			Assert.Equal("6,50,51,52,53,100,101,102", Col(all, 0));
			Assert.Equal("4", sys.GetSysDataOne(6));

			// The code is passed as text, and the updating employee is recorded with the value.
			Assert.True(sys.SetSysDataOne("6", "10", "0001"));
			Assert.Equal("10", sys.GetSysDataOne(6));
			Assert.Equal("0001", List("SELECT Update_Emp_Name FROM M_System WHERE Code=6"));

			var dt = new DataTable();
			dt.Columns.Add("Code");
			dt.Columns.Add("Info");
			dt.Rows.Add("100", "1");
			dt.Rows.Add("102", "3");
			Assert.True(sys.SetSysData(dt, "0002"));
			// Code 101 was not in the table, so its value stays and its updater stays null; only
			// the rows given are written.
			Assert.Equal("100:1:0002,101:1:null,102:3:0002",
				List("SELECT Code||':'||Info||':'||COALESCE(Update_Emp_Name,'null') FROM M_System WHERE Code>=100"));
		}

		[Fact]
		public void MasterUpadateMakesDuePendingRowsCurrent()
		{
			// A pending row for 0001 becomes valid today, and a pending row for 0002 becomes valid
			// tomorrow.
			Exec("INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Validate_Date,Status_Flg) VALUES ('0001','山田 花子',0,'" + Day(DateTime.Today) + "',0);"
				+ "INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Status_Flg) VALUES ('0002','鈴木 一郎',0,1);"
				+ "INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Validate_Date,Status_Flg) VALUES ('0002','鈴木 次郎',0,'" + Day(DateTime.Today.AddDays(1)) + "',0);");
			Assert.True(new MSysDac(Env).MasterUpadate());
			// The due row becomes current (1) and replaces the old current row, which becomes 2.
			// The row due tomorrow stays pending (0), and 0002's current row is untouched.
			Assert.Equal("0001:山田 太郎:2,0001:山田 花子:1,0002:鈴木 一郎:1,0002:鈴木 次郎:0",
				List("SELECT Emp_Code||':'||Emp_Name||':'||Status_Flg FROM M_Emp ORDER BY ID"));
			// Only the replaced row is stamped with Last_Validate_Date.
			Assert.Equal("1", List("SELECT COUNT(*) FROM M_Emp WHERE Status_Flg=2 AND Last_Validate_Date IS NOT NULL"));
		}

		[Fact]
		public void MasterUpadatePurgesRowsRetiredBeforeTheIntervalWhenSwitchedOn()
		{
			// Two retired rows: one from 2000 and one from yesterday.
			Exec("INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Status_Flg,Last_Validate_Date) VALUES ('0001','山田 旧',0,2,'2000-01-01 00:00:00');"
				+ "INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Status_Flg,Last_Validate_Date) VALUES ('0001','山田 前',0,2,'" + Day(DateTime.Today.AddDays(-1)) + "')");
			var sys = new MSysDac(Env);
			// Seeded interval: 1 year (settings 51 and 52).
			Assert.True(sys.SetSysDataOne("50", "1", "0001"));
			Assert.True(sys.MasterUpadate());
			// The 2000 row is older than the one-year interval and is removed; yesterday's row is
			// kept.
			Assert.Equal("山田 太郎,山田 前", List("SELECT Emp_Name FROM M_Emp ORDER BY ID"));
		}

		[Fact]
		public void YearUpadatePurgesLongRetiredEmployeesOnlyWhenSwitchedOn()
		{
			string[] tables = { "M_Emp_Ext", "M_Emp2", "M_Login", "T_Career" };
			foreach (string code in new[] { "0008", "0009" })
			{
				// 0009 left in 2000 and 0008 a month ago; each has one row in M_Emp and in each of
				// the four tables.
				string left = code == "0009" ? "2000-01-01 00:00:00" : Day(DateTime.Today.AddMonths(-1));
				Exec("INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Taisyoku) VALUES ('" + code + "','退職者',1,'" + left + "');"
					+ "INSERT INTO M_Emp_Ext (Emp_Code) VALUES ('" + code + "');"
					+ "INSERT INTO M_Emp2 (Emp_Code) VALUES ('" + code + "');"
					+ "INSERT INTO M_Login (Login_ID,Password,Emp_Code) VALUES ('u" + code + "','p','" + code + "');"
					+ "INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn) VALUES ('" + code + "','1990-04-01 00:00:00',10);");
			}
			// This builds a query that concatenates five counts, so "11111" means one row in M_Emp
			// and one in each of the four tables.
			string count = "SELECT (SELECT COUNT(*) FROM M_Emp WHERE Emp_Code='{0}')";
			foreach (string t in tables)
			{
				count += "||(SELECT COUNT(*) FROM " + t + " WHERE Emp_Code='{0}')";
			}
			var sys = new MSysDac(Env);

			// Seeded setting 100 is '0': the purge is off.
			Assert.True(sys.YearUpadate());
			Assert.Equal("11111", List(string.Format(count, "0009")));

			Assert.True(sys.SetSysDataOne("100", "1", "0001"));
			Assert.True(sys.YearUpadate());
			// With the purge on, every row of 0009 is removed. 0008 left too recently and 0001 is
			// still employed, so both keep all their rows.
			Assert.Equal("00000", List(string.Format(count, "0009")));
			Assert.Equal("11111", List(string.Format(count, "0008")));
			Assert.Equal("11111", List(string.Format(count, "0001")));
		}
	}
}
