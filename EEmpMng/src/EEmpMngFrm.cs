/*
 * Employee search screen with Excel exports. SearchDb copies the DispData criteria table into a
 * new set and sends it, with the definition ID, the first spread's ID and userAuth, to
 * SearchEmpBaseData. InitData checks the status boxes EStatChk1 to EStatChk6. OriginalEvent
 * attaches four export buttons, and each one asks for an Excel file name. The list and address
 * exports reuse the search criteria through DataPrefer, and the sheet export needs exactly one
 * selected result row and passes its _Code. Every export hands table 0 of the returned set to
 * CreateExcelOut, and exceptions in it are shown in a message box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using EEControl;
using EEMess;
using EEMessCustom;
using EELib;

namespace EEmpMng
{
	/// <summary>
	/// EEmpMngFrm の概要の説明です。
	/// </summary>
	public class EEmpMngFrm : EEControl.SearchBase
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EEmpMngFrm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}
		public override System.Data.DataSet SearchDb()
		{
			EmpMastDac emDac = new EmpMastDac(envCls);

			DataSet dataSet = new DataSet();
			// Copy is needed because a DataTable can belong to only one DataSet; adding the
			// buffer's own table would throw.
			dataSet.Tables.Add(DataBuf.Tables["DispData"].Copy());

			DataSet outSet = emDac.SearchEmpBaseData(dataSet, defCls.Id,SpreadMem[0].Id, userAuth);

			dataSet.Dispose();

			return outSet;
		}
		public override void InitData()
		{
			base.InitData ();
			this.EventOk = false;

			// チェック項目の追加処理
			for(int j=1;j<7;j++)
			{
				// j runs from 1 to 6, so boxes EStatChk1 through EStatChk6 are checked where they
				// exist, with EventOk off meanwhile.
				int ind = SearchIndexCheck("EStatChk"+j.ToString());
				if(ind>=0)
				{
					myCheck[ind].Checked = true;
				}
			}
			this.EventOk = true;
		}
		/// <summary>
		///  オリジナルのイベントを定義する。
		/// </summary>
		/// <param name="detail">定義ファイルからセルした行</param>
		/// <returns></returns>
		public override bool OriginalEvent(FormDetailCls detail,int i)
		{
			bool flg = true;
			_errPoint = "BaseForm.OriginalEvent";
			// Only buttons with these four IDs are wired here; any other button ID and any
			// non-button go to the base, and its result is returned.
			if(detail.ObjectType==FormDefCls.cButtonType)
			{
				// １つのボタンに登録するイベントを同じであっても記述してください
				switch(detail.Id)
				{
					case "EmpListOutBtn":
						myButtons[i].Click += new EventHandler(EmpListOutBtn_Click);
						break;
					case "EmpAddrOutBtn":
						myButtons[i].Click += new EventHandler(EmpAddrOutBtn_Click);
						break;
					case "EmpSheetOutBtn":
						myButtons[i].Click += new EventHandler(EmpSheetOutBtn_Click);
						break;
					case "OrgUserOutBtn":
						myButtons[i].Click += new EventHandler(OrgUserOutBtn_Click);
						break;
					default:
						return base.OriginalEvent(detail,i);
				}
			}
			else
			{
				return base.OriginalEvent(detail,i);
			}

			return flg;
		}
		/// <summary>
		///  レコードの削除する時、カスタマイズして処理する場合のメソッドです。
		/// </summary>
		/// <param name="dr">削除するデータ行</param>
		/// <returns></returns>
		public override bool DeleteExecFunc(DataRow dr)
		{
			try
			{
				EmpMastDac emDac = new EmpMastDac(envCls);
				// The row is deleted by its _Code column and the user name; an exception is shown,
				// logged and reported as false.
				bool flg = emDac.DeleteEmp(dr["_Code"].ToString(),userName);
				emDac.Dispose();
				return flg;
			}
			catch(Exception e)
			{
				MessageBox.Show("削除処理に失敗しました。");	
				base.OutputLog(e.Message,"削除処理");
				return false;
			}
		
		}
		private DataSet DataPrefer(out string excelfile)
		{
			DataSet dataSet = null;
			excelfile = GetExcelFileName();
			// An empty file name ends here with null, and the criteria are not read.
			if(excelfile=="")
			{
				return null;
			}
			int row;
			// When CheckExec fails dataSet stays null and the caller exports nothing; SetData
			// moves screen values into the buffer before DispData is copied.
			if(this.CheckExec())
			{
				{
					this.SetData(out row,0);
					dataSet = new DataSet();
					dataSet.Tables.Add(DataBuf.Tables["DispData"].Copy());
				}
			}
			return dataSet;
		}


		private void EmpListOutBtn_Click(object sender,EventArgs e)
		{
			Button btn = (Button)sender;
			try
			{
				string excelfile;
				DataSet dataSet = DataPrefer(out excelfile);
				if(dataSet!=null)
				{				
					// 裏でデータを取得させる。
					EmpMastDac emDac = new EmpMastDac(envCls);
					DataSet outSet = emDac.SearchEmpListData(dataSet,defCls.Id,userAuth);

					if(outSet!=null)
					{
						CreateExcelOut(btn.Text,excelfile,outSet.Tables[0],1);
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 "+ex.Message);
			}


		}
		private void OrgUserOutBtn_Click(object sender,EventArgs e)
		{
			Button btn = (Button)sender;
			try
			{
				string excelfile;
				excelfile = GetExcelFileName();
				// This export takes no search criteria, only the definition ID and userAuth.
				if(excelfile != "")
				{				
					// 裏でデータを取得させる。
					EmpMastDac emDac = new EmpMastDac(envCls);
					DataSet outSet = emDac.SearchEmpOrgListData(defCls.Id,userAuth);

					if(outSet!=null)
					{
						CreateExcelOut(btn.Text,excelfile,outSet.Tables[0],1);
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 "+ex.Message);
			}
		}
		private void EmpAddrOutBtn_Click(object sender,EventArgs e)
		{
			Button btn = (Button)sender;
			try
			{
				string excelfile;
				DataSet dataSet = DataPrefer(out excelfile);
				if(dataSet!=null)
				{
					// 裏でデータを取得させる。
					EmpMastDac emDac = new EmpMastDac(envCls);
					DataSet outSet = emDac.SearchEmpAddrData(dataSet,defCls.Id,userAuth);

					if(outSet!=null)
					{
						CreateExcelOut(btn.Text,excelfile,outSet.Tables[0],1);
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 "+ex.Message);
			}
		}
		private void EmpSheetOutBtn_Click(object sender,EventArgs e)
		{
			Button btn = (Button)sender;

			// Exactly one selected row in spread 0 is required; none or several rows show a
			// message and stop.
			if(this.GetSelectRowNum(0)!=1)
			{
				MessageBox.Show("出力したいデータを1件だけ選択してください。");
				return;
			}

			string empCode;
			int row = this.GetSelectRow(0);
			if(row<0)
			{
				MessageBox.Show("選択されている行を取得できません。");
				return;
			}
			// The selected row is used as an index into the Result table; without a _Code column
			// the method returns silently.
			if(DataBuf.Tables["Result"].Columns.Contains("_Code"))
			{
				empCode = DataBuf.Tables["Result"].Rows[row]["_Code"].ToString();
			}else
			{
				return;
			}

			try
			{
				string excelfile;
				excelfile = GetExcelFileName();
				// The file name is asked for only after the selection is checked, so a wrong
				// selection stops before any dialog.
				if(excelfile == "")
				{
					return;
				}
				// 裏でデータを取得させる。
				EmpMastDac emDac = new EmpMastDac(envCls);
				DataSet outSet = emDac.SearchEmpSheetData(empCode);

				if(outSet!=null)
				{
					CreateExcelOut(btn.Text,excelfile,outSet.Tables[0],0);
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 "+ex.Message);
			}
		}
		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
