/*
 * Looks up M_Zip by Zip7 and joins the first matching row's Pref, City and Town into one string;
 * it returns '' when nothing matches and null after a logged error.
 */
using System;

using System.Data;
using EELib;
namespace EEdb
{
	public class CommonDac:DacBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CommonDac(EELib.Enviroment env):base(env)
		{
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CommonDac()
		{
		}

		/// <summary>
		/// 郵便番号から住所取得
		/// </summary>
		/// <param name="zip"></param>
		/// <returns></returns>
		public string GetAddr(string zip)
		{
			try
			{
				Connect();
				SetParamSQL("SELECT Pref,City,Town   From M_Zip WHERE Zip7=?");
				SetParamEach(zip);
				System.Data.DataTable	ds = ExecuteParam2().Tables[0];

				if (ds.Rows.Count == 0)
				{
					return "";
				}
				string sRet = "";
				// A database NULL comes back as DBNull.Value, not null, so these checks pass and
				// that column adds ''; e.g. Pref 'A', City NULL, Town 'B' gives 'AB'.
				if (ds.Rows[0][0] != null)
				{
					sRet = ds.Rows[0][0].ToString();
					if (ds.Rows[0][1] != null)
					{
						sRet = sRet + ds.Rows[0][1].ToString();
						if (ds.Rows[0][2] != null)
						{
							sRet = sRet + ds.Rows[0][2].ToString();
						}
					}
				}

				return sRet;
			}
			catch(Exception err)
			{
				OutputLog(err.Message,"郵便番号から住所取得");
				Disconnect();
				return null; 
			}
		}

	}
}
