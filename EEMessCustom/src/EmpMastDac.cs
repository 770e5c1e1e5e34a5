/*
 * Forwards employee master requests to the data layer: each method creates a new
 * EEdbCustom.EmpMastDac from the inherited _EnvCls, calls the method of the same name with the
 * same arguments, disposes it, and returns the result unchanged. SearchEmpSheetData also does more
 * work. It reads the sheet history through the same data-layer object and writes a dated summary
 * into the first returned row. Because no instance is kept between calls, the methods need no
 * particular call order.
 */
using System;
using System.Data;
using EELib;
using EEMess;

namespace EEMessCustom
{
	public class EmpMastDac:DacBase
	{
		public EmpMastDac(EELib.Enviroment env) : base(env)
		{
		}
		/// <summary>
		/// The bool comes straight from CopyEmp, so the data layer decides what true and false
		/// mean.
		/// </summary>
		public bool CopyData(string code , DataSet dt , string Ucode)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			bool result = _dbEdb.CopyEmp( code ,  dt , Ucode);
			_dbEdb.Dispose();

			return result;
		}
		public DataSet SearchEmpBaseData( DataSet keyDt,int formid , int resid , string Auth)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet rtnDs = _dbEdb.SearchEmpBaseData( keyDt , formid , resid , Auth);
			_dbEdb.Dispose();

			return rtnDs;
		}
		public DataSet SearchEmpListData( DataSet keyDt ,int formid ,string Auth)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet rtnDs = _dbEdb.SearchEmpListData( keyDt , formid, Auth);
			_dbEdb.Dispose();

			return rtnDs;
		}

		public DataSet SearchEmpOrgListData( int formid , string AuthType)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet rtnDs = _dbEdb.SearchEmpOrgListData( formid , AuthType);
			_dbEdb.Dispose();

			return rtnDs;
		}

		public DataSet SearchEmpAddrData( DataSet keyDt , int formid ,string Auth)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet _returnDs = _dbEdb.SearchEmpAddrData( keyDt , formid , Auth);
			_dbEdb.Dispose();

			return _returnDs;
		}

		/// <summary>
		/// The history comment is added only when the first table has at least one row, and only to
		/// row 0. A null result, or an empty first table, is returned without a history query.
		/// </summary>
		public DataSet SearchEmpSheetData( string code)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet _returnDs = _dbEdb.SearchEmpSheetData( code );
			if( _returnDs != null )
			{
				if( _returnDs.Tables[0].Rows.Count > 0)
				{
					// Starting from an empty string means that a null or empty history still
					// overwrites Comment with "".
					string comment = "";
					// Setting JapaneseCalendar on a ja-JP culture makes "gg" print the era name
					// and "yy" the two-digit year within that era, not the Gregorian year.
					System.Globalization.CultureInfo tempCi = new System.Globalization.CultureInfo("ja-JP",true);
					tempCi.DateTimeFormat.Calendar = new System.Globalization.JapaneseCalendar();

					DateTime date;

					DataSet tmpDs = _dbEdb.SearchEmpSheetHist( code );
					if( tmpDs != null )
					{
						foreach( DataRow _hdr in tmpDs.Tables[0].Rows )
						{
							// Column 0 must hold text that DateTime.Parse accepts. Each history
							// row adds its formatted date, a space, the text of column 1 and "。",
							// in row order.
							date = DateTime.Parse(_hdr[0].ToString());
							comment += date.ToString("ggyy年M月d日" , tempCi) + " " + _hdr[1].ToString() + "。";
						}
					}
					// Table 0 must already have a "Comment" column, or this assignment fails.
					_returnDs.Tables[0].Rows[0]["Comment"] = comment;
					if( tmpDs != null )
					{
						tmpDs.Dispose();
					}
				}
			}

			// Disposed only after both queries, because the history lookup reuses this instance.
			_dbEdb.Dispose();

			return _returnDs;
		}

		public DataSet GetEmpHistData( string code , int formid , string AuthType )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet _returnDs = _dbEdb.GetEmpHistData( code , formid , AuthType );
			_dbEdb.Dispose();

			return _returnDs;
		}

		public DataSet GetEmpHistDataAll( string code , int formid )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet _returnDs = _dbEdb.GetEmpHistDataAll( code , formid );
			_dbEdb.Dispose();

			return _returnDs;
		}

		public string GetEmpName( string code )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			string _returnCode = _dbEdb.GetEmpName( code );
			_dbEdb.Dispose();

			return _returnCode;
		}
		public bool DeleteEmp(string SrcEmp , string UpdateEmp)
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			bool _returnFlg = _dbEdb.DeleteEmp( SrcEmp , UpdateEmp );
			_dbEdb.Dispose();

			return _returnFlg;
		}
		public DataSet GetEmpList( string OrgCode , string empcode )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			DataSet _returnDs = _dbEdb.GetEmpList( OrgCode , empcode);
			_dbEdb.Dispose();
			
			return _returnDs;
		}
		public string GetEmpStat( string empcode )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			string _returnCode = _dbEdb.GetEmpStat( empcode );
			_dbEdb.Dispose();

			return _returnCode;

		}
		/// <summary>
		/// The three strings are passed through unchanged, and the result is the data layer's own
		/// bool.
		/// </summary>
		public bool AddTrans( string empcode , string Job , string UpdName )
		{
			EEdbCustom.EmpMastDac _dbEdb = new EEdbCustom.EmpMastDac(this._EnvCls);
			bool result = _dbEdb.AddTrans( empcode , Job , UpdName );
			_dbEdb.Dispose();

			return result;
		}
		

	}
}
