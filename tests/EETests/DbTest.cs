/*
 * Builds a fresh SQLite database for each test from the schema and seed scripts, then gives
 * helpers that run SQL on it and turn results into comma-joined text for comparison. Rows fills a
 * DataTable and Exec runs a whole script. List and Col flatten one column. Each helper opens and
 * disposes its own connection, so no connection stays open between calls.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using EELib;

namespace EETests
{
	/// <summary>A fresh database per test, made from db/schema.sql and db/seed.sql, and an Enviroment on it.</summary>
	public class DbTest : TempDir
	{
		public readonly Enviroment Env;

		public DbTest()
		{
			var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Climbs parent directories until one holds db/schema.sql; reaching the root, where
			// Parent is null, throws and names the start directory.
			while (!File.Exists(Path.Combine(dir.FullName, "db", "schema.sql")))
			{
				dir = dir.Parent ?? throw new FileNotFoundException("db/schema.sql above " + AppDomain.CurrentDomain.BaseDirectory);
			}
			Env = new Enviroment { DbFileName = PathOf("ee.db"), LogFileName = PathOf("ee.log") };
			// Schema and seed run as one script, so every table exists before the seed inserts.
			Exec(File.ReadAllText(Path.Combine(dir.FullName, "db", "schema.sql")) + File.ReadAllText(Path.Combine(dir.FullName, "db", "seed.sql")));
		}

		public DataTable Rows(string sql)
		{
			using (var con = new SQLiteConnection("Data Source=" + Env.DbFileName))
			using (var da = new SQLiteDataAdapter(sql, con))
			{
				var dt = new DataTable();
				da.Fill(dt);
				return dt;
			}
		}

		public void Exec(string sql)
		{
			using (var con = new SQLiteConnection("Data Source=" + Env.DbFileName))
			using (var cmd = new SQLiteCommand(sql, con))
			{
				con.Open();
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>The first column of every row, joined with ","; DBNull gives "null".</summary>
		public string List(string sql) { return Col(Rows(sql), 0); }

		/// <summary>
		/// An int col picks the column by index, anything else is cast to string as a name. For
		/// example, values 1 and DBNull give "1,null", and no rows give "".
		/// </summary>
		public static string Col(DataTable dt, object col)
		{
			return string.Join(",", dt.Rows.Cast<DataRow>().Select(r =>
			{
				object v = col is int ? r[(int)col] : r[(string)col];
				return v == DBNull.Value ? "null" : v.ToString();
			}));
		}
	}
}
