using System;
using System.IO;
using EELib;
using Xunit;

namespace EETests
{
	public class EnviromentTests : TempDir
	{
		[Fact]
		public void SetEnvironmentWritesShiftJisThatGetEnvironmentReads()
		{
			var env = new Enviroment { IniPath = Dir, LogFileName = "/ログ/ee.log", DbFileName = "/データ/ee.db", Outform = "帳票" };
			Assert.True(env.SetEnvironment());
			string nl = Environment.NewLine;
			string text = "LogFileName:/ログ/ee.log" + nl + "DbFileName:/データ/ee.db" + nl + "OutForm:帳票" + nl + "Downloads:" + nl;
			Assert.Equal(Sjis.GetBytes(text), File.ReadAllBytes(PathOf("ERP.ini")));

			var back = new Enviroment { IniPath = Dir };
			Assert.True(back.GetEnvironment());
			Assert.Equal("/ログ/ee.log", back.LogFileName);
			Assert.Equal("/データ/ee.db", back.DbFileName);
			Assert.Equal("帳票", back.Outform);

			// Downloads is the last line written: it is read too.
			back.Downloads = "ダウンロード";
			Assert.True(back.SetEnvironment());
			var again = new Enviroment { IniPath = Dir };
			Assert.True(again.GetEnvironment());
			Assert.Equal("ダウンロード", again.Downloads);
		}

		[Fact]
		public void GetEnvironmentIsFalseWithoutFileOrSetting()
		{
			Assert.False(new Enviroment { IniPath = Dir }.GetEnvironment());
			// A file without the OutForm line.
			File.WriteAllText(PathOf("ERP.ini"), "LogFileName:/tmp/ee.log\nDbFileName:/tmp/ee.db\n", Sjis);
			var env = new Enviroment { IniPath = Dir };
			Assert.False(env.GetEnvironment());
			Assert.Equal("/tmp/ee.db", env.DbFileName);
		}
	}

	public class LogOutTests : TempDir
	{
		[Fact]
		public void DebugLogWriteCreatesThenAppends()
		{
			var log = new LogOut { LogFileName = PathOf("ee.log") };
			log.DebugLogWrite("一行目");
			Assert.EndsWith(" 一行目", Assert.Single(File.ReadAllLines(PathOf("ee.log"))));
			log.DebugLogWrite("second");
			string[] lines = File.ReadAllLines(PathOf("ee.log"));
			Assert.Equal(2, lines.Length);
			Assert.EndsWith(" 一行目", lines[0]);
			Assert.EndsWith(" second", lines[1]);
		}

		[Fact]
		public void DebugLogWriteWithoutFileNameWritesNothing()
		{
			// Creating a file named "" would throw: the empty name returns before any write.
			Assert.Null(Record.Exception(() => new LogOut { LogFileName = "" }.DebugLogWrite("lost")));
		}
	}

	public class LicnecKeyTests
	{
		[Theory]
		[InlineData("AAAAAAAAAAAA")] // 12th character out of range (first range check)
		[InlineData("xAtx%7xfsxf2")] // 2nd character out of range (last range check)
		[InlineData("xjtx%7xfsxf2")] // digits in range, check character [0] wrong
		[InlineData("pjtx%7xfsxf2")] // [0] right, check character [3] wrong
		public void CheckLicenceRefusesWrongKeys(string key)
		{
			Assert.False(new LicnecKey().CheckLicence(key));
		}
	}
}
