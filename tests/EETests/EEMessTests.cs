/*
 * Tests ImportDac's CSV and tab-delimited exports by comparing exact Shift_JIS bytes with the
 * expected text. Also tests FormDefCls: loading form layouts from the seeded database, and logging
 * a failure to the Enviroment's log file. Each class works in its own temporary directory.
 */
using System;
using System.Data;
using System.IO;
using EELib;
using EEMess;
using Xunit;

namespace EETests
{
	public class ImportDacTests : TempDir
	{
		static DataTable Table(int cols)
		{
			var dt = new DataTable();
			for (int i = 1; i <= cols; i++)
			{
				dt.Columns.Add("c" + i);
			}
			return dt;
		}

		[Fact]
		public void ImportDataWritesQuotedShiftJisCsv()
		{
			DataTable dt = Table(3);
			dt.Columns[0].Caption = "コード";
			dt.Columns[1].Caption = "名前, 姓";
			dt.Rows.Add("1", "say \"hi\"", " lead");
			dt.Rows.Add("2", "a\nb", DBNull.Value);
			dt.Rows.Add("3", "plain", "tab\t");
			// The file is first filled with 500 characters, so the exact byte match also shows
			// that ImportData replaces the old content instead of leaving a tail behind.
			File.WriteAllText(PathOf("out.csv"), new string('x', 500));
			Assert.True(new ImportDac(new Enviroment()).ImportData(PathOf("out.csv"), dt));
			// The header row uses each Caption, and column c3 has no caption set, so its name
			// appears. Fields holding a comma, a quote, a newline, a leading space or a tab are
			// quoted, with inner quotes doubled. DBNull gives an empty field, and each row ends in
			// CRLF.
			string csv = "コード,\"名前, 姓\",c3\r\n1,\"say \"\"hi\"\"\",\" lead\"\r\n2,\"a\nb\",\r\n3,plain,\"tab\t\"\r\n";
			Assert.Equal(Sjis.GetBytes(csv), File.ReadAllBytes(PathOf("out.csv")));
		}

		[Fact]
		public void ExcelDataWritesBlocksOfFiveColumns()
		{
			DataTable dt = Table(7);
			dt.Columns[0].Caption = "氏名";
			dt.Rows.Add("a", "b", "c", "d", "e", "f", "g");
			dt.Rows.Add("1", "2\r\n3", "", "4", "5", "6", "7");
			var dac = new ImportDac(new Enviroment());
			// Seven columns are written as lines of five and then two. Captions are wrapped in &[
			// and &], and the CR LF inside "2\r\n3" is dropped, giving "23".
			Assert.True(dac.ExcelData(PathOf("d.txt"), "out.xls", dt, 1));
			string txt = "output_file\tout.xls\r\ndetail\t2\t2\t7\r\n&[氏名&]\t&[c2&]\t&[c3&]\t&[c4&]\t&[c5&]\r\n&[c6&]\t&[c7&]\r\n"
				+ "a\tb\tc\td\te\r\nf\tg\r\n1\t23\t\t4\t5\r\n6\t7\r\n";
			Assert.Equal(Sjis.GetBytes(txt), File.ReadAllBytes(PathOf("d.txt")));

			Assert.True(dac.ExcelData(PathOf("h.txt"), "h.xls", dt, 0));
			// With the last argument 0, the second line starts with page_header instead of detail.
			Assert.Equal("page_header\t1\t2\t7", File.ReadAllLines(PathOf("h.txt"), Sjis)[1]);

			// A table with no columns or rows gives false but still leaves an empty file.
			Assert.False(dac.ExcelData(PathOf("e.txt"), "e.xls", new DataTable(), 1));
			Assert.Equal(0, new FileInfo(PathOf("e.txt")).Length);
		}
	}

	public class FormDefClsTests : DbTest
	{
		[Fact]
		public void GetFormDataReadsOnlyTheLayoutLoaded()
		{
			var f = new EEMess.FormDefCls(Env) { Id = 2110 };
			Assert.True(f.GetFormData(0, "admin", ""));
			Assert.Equal(1, f.CodeCtlNum);
			// 1000 has no code control: 2110's map of code controls is not kept.
			f.Id = 1000;
			Assert.True(f.GetFormData(0, "admin", ""));
			Assert.Equal(0, f.CodeCtlNum);
			Assert.Equal(3, f.TextNum);

			// A child whose head table has no rows is refused, though the top head table has one.
			DataTable head = f.DetailTbl.Tables["_Head"].Clone();
			head.TableName = "Sub_Head";
			f.DetailTbl.Tables.Add(head);
			Assert.False(f.GetFormData(0, "admin", "Sub"));
		}
	}

	public class EEMessLogTests : TempDir
	{
		[Fact]
		public void ErrorIsLoggedToLogFile()
		{
			var env = new Enviroment { LogFileName = PathOf("ee.log") };
			// No form was loaded, so GetSelData fails inside its try and logs the exception.
			Assert.Null(new EEMess.FormDefCls(env).GetSelData("M_Emp"));
			Assert.Contains("GetSelData Start", File.ReadAllText(PathOf("ee.log")));
		}
	}
}
