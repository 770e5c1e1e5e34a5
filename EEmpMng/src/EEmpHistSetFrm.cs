/*
 * Shows and saves history rows of the current employee for the spread chosen by _RestSpreadIdx.
 * GetDbData and GetDbData2 load them through EmpMastDac, the first with userAuth and the second
 * without it. ExecDb saves through that spread, then rereads and redraws it. MovePrevData always
 * returns false and SearchExec always returns true.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using EEControl;
using EEMess;
using EEMessCustom;

namespace EEmpMng
{
	/// <summary>
	/// EEmpHistSetFrm の概要の説明です。
	/// </summary>
	public class EEmpHistSetFrm : EEControl.MastFrm
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Windows フォーム デザイナで生成されたコード 
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		public EEmpHistSetFrm()
		{
			//
			// 必要なデザイナ サポートを提供します。
			//
			InitializeComponent();
		}

		public override void InitData()
		{
			base.InitData();

			int focusCtlIdx = SearchIndexCode("BossCodeCt");
			if(focusCtlIdx>=0)
			{
				// After the base initialization the BossCodeCt code control is set to the current
				// employee code.
				myCode[focusCtlIdx].SetCode(_CurrentCode);
			}
		}

		public override System.Data.DataSet GetDbData()
		{
			DataSet dataSet = null;
			EmpMastDac emDac = new EmpMastDac(envCls);

			// Without a spread list or with a negative spread index both loaders return null.
			if(SpreadMem!=null && _RestSpreadIdx>=0)
			{
				dataSet = emDac.GetEmpHistData(_CurrentCode,SpreadMem[_RestSpreadIdx].Id,userAuth);
			}
			return dataSet;
		}
		public override System.Data.DataSet GetDbData2()
		{
			DataSet dataSet = null;
			EmpMastDac emDac = new EmpMastDac(envCls);

			if(SpreadMem!=null && _RestSpreadIdx>=0)
			{
				dataSet = emDac.GetEmpHistDataAll(_CurrentCode ,SpreadMem[_RestSpreadIdx].Id );
			}
			return dataSet;
		}
		public override bool ExecDb(System.Data.DataSet saveSet)
		{
			bool flg = true;
			flg = SpreadMem[this._RestSpreadIdx].UpdateDataTable(saveSet,userName,userAuth,_CurrentCode);

			if(!flg)
			{
				flg = false;
				// A failed save only shows a message; nothing is reread.
				MessageBox.Show("データの更新に失敗しました。");
			}
			else
			{
				// 表示ラベルをリフレッシュする
				ReadData();     
				DispData(_RestSpreadIdx);
				
				// _UpdateFlg is cleared only after a successful save, so a failed save leaves it
				// as it was.
				_UpdateFlg = false;
			}
			return flg;
		}
		/// <summary>
		///  前レコードを表示するボタンが押された時の処理。
		/// </summary>
		/// <returns>正常に終了した場合はtrue</returns>
		public override bool MovePrevData(System.Windows.Forms.Button btn)
		{
			return false;
		}

		public override bool SearchExec()
		{
			return true;
		}
	}
}
