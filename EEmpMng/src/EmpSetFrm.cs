/*
 * Employee master edit form. It wires the boss code control, the Job_Furigana text and the Stat
 * combo: a name or furigana is copied into an empty field, and the Stat value enables or disables
 * the retirement date and reason. SaveExecFunc moves screen values into DataBuf, takes Emp_Code
 * and Emp_Name from the code control, checks required data, then copies, updates or inserts
 * depending on _copyFlg and _UpdateFlg. InitData sets _IdRead and _UpdateFlg from _CurrentId
 * before the base initialization and clears _IdRead afterwards.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;

using EEControl;
using EEMess;
using EEMessCustom;

namespace EEmpMng
{
	/// <summary>
	/// EmpSetFrm の概要の説明です。
	/// </summary>
	public class EmpSetFrm : EEControl.EEBaseForm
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
		public EmpSetFrm()
		{
			//
			// 必要なデザイナ サポートを提供します。
			//
			InitializeComponent();
			_IdRead = true;		// コードテキスト方式のマスとメニューです
		}
		public override bool OriginalEvent(FormDetailCls detail,int i)
		{
			_errPoint = "EEmpMng.OriginalEvent";
			if(detail.Id == "BossCodeCt"){
				myCode[i].OnChangeCode  += new ChangeCodeHandler(this.CodeChanged);
				myCode[i].OnChangeName += new ChangeNameHandler(this.EmpNameChanged);
				return true;
			}
			if(detail.Id == "Job_Furigana"){
				myText[i].Leave += new System.EventHandler(this.FuriganaChanged);
				return true;
			}
			if(detail.Id == "Stat"){
				myCombo[i].SelectedIndexChanged += new EventHandler(StatChange);
				return true;
			}

			return base.OriginalEvent(detail,i);		// Orgで捕まえられなかった場合には、ベースクラスのイベントへ
		}

		public override void InitData()
		{
			// A nonzero _CurrentId marks an existing record, so _UpdateFlg is set and SaveExecFunc
			// later updates instead of inserting; zero leaves it for a new record.
			if(_CurrentId!=0)
			{
				_IdRead = true;
				_UpdateFlg = true;
			}
			else
			{
				_IdRead=false;
			}
			base.InitData();

			// チェック項目の追加処理
			int focusCtlIdx = SearchIndexCmb("Stat");

			if(focusCtlIdx>=0)
			{
				// Runs once after loading so the retirement fields match the stored status, not
				// only after a user change.
				ChangeTaishoku(myCombo[focusCtlIdx]);
			}
			_IdRead = false;
		}
		/// <summary>
		///  コードコントロールの名称が変更された時に呼ばれるメソッド
		/// </summary>
		/// <param name="sender">コードコントロール</param>
		/// <param name="name">変更後の名称</param>
		private void EmpNameChanged(CodeControl sender,string name)
		{
			if(EventOk==false)
			{
				return;
			}
			int ind = SearchIndexTxt("Emp_Name2");
			if(ind >= 0)
			{
				EventOk = false;
				// Only an empty Emp_Name2 is filled, so a typed name is kept; EventOk is off
				// during the write so handlers that check it return early.
				if(myText[ind].Text=="")
				{
					myText[ind].Text = name;
				}		
				EventOk = true;
				SetEditFlg();
			}
		}
		private void FuriganaChanged(object sender, System.EventArgs e)
		{
			TextBox furigana=(TextBox)sender;
			if (EventOk==false)
			{
				return;
			}
			// TextBox.Modified is set by user edits, so leaving the field without typing copies
			// nothing into Furigana.
			if(furigana.Modified)
			{
				EventOk = false;
				int ind = SearchIndexTxt("Furigana");
				if(ind>=0 && myText[ind].Text=="")
				{
					myText[ind].Text = furigana.Text;
				}		
				EventOk = true;
				SetEditFlg();
			}
		}

		private void StatChange(object sender, System.EventArgs e)
		{
			ChangeTaishoku((ComboBox)sender);
			SetEditFlg();
		}
		private void ChangeTaishoku(ComboBox cmb)
		{
			int ind = this.SearchIndexPicker("Taisyoku");
			int ind2= this.SearchIndexTxt("Retier_Reason");

			// Only the value "1" enables the retirement date and reason; any other value disables
			// both.
			if(cmb.SelectedValue.ToString() == "1")
			{
				if(ind >= 0)
				{
					myTimePicker[ind].Enabled = true;
				}
				if(ind2>= 0)
				{
					myText[ind2].Enabled = true;
				}
			}
			else
			{
				if(ind >= 0)
				{
					myTimePicker[ind].Enabled = false;
				}
				if(ind2>= 0)
				{
					myText[ind2].Enabled = false;
				}

			}
		}
		/// <summary>
		///  ユーザーインターフェイスのデータをデータセットに格納し、保存する。
		/// </summary>
		/// <returns></returns>
		public override bool SaveExecFunc()
		{
			int rowIndex;
			bool flg=false;
			this.SetData(out rowIndex,0);

			// 保存開始
			string newCode="";
			int ind = SearchIndexCode("BossCodeCt");
			if(ind >= 0)
			{
				// The code control's code and name overwrite Emp_Code and Emp_Name in row 0 before
				// newCode is read from it.
				DataBuf.Tables[this.DataBufName].Rows[0]["Emp_Code"]=myCode[ind].GetCode();
				DataBuf.Tables[this.DataBufName].Rows[0]["Emp_Name"]=myCode[ind].GetName();
			}

			if(DataBuf.Tables[this.DataBufName].Columns.Contains("Emp_Code"))
			{
				newCode = DataBuf.Tables[this.DataBufName].Rows[0]["Emp_Code"].ToString();
			}

			// The required-data check runs after the buffer is filled; a failure returns false
			// before anything is written.
			if(!this.CheckNeedsData())
			{
				return false;
			}

			// In copy mode the copy is made from SrcCode, and once it is saved the new code becomes
			// current and the record an update.
			if(_copyFlg)
			{
				EmpMastDac emDac = new EmpMastDac(envCls);
				flg = emDac.CopyData(SrcCode,DataBuf,userName);
				emDac.Dispose();
				if(flg)
				{
					_CurrentCode = newCode;
					_copyFlg = false;
					_UpdateFlg = true;
				}
			}
			else if(_UpdateFlg)								// 更新の場合
			{
				flg = defCls.UpdateMasterData(DataBuf,userName,userAuth);
			}
			else									// 新規追加の場合
			{
				flg = defCls.InsertMasterData(DataBuf,userName,userAuth);
				// After a successful insert the new code becomes current and later saves update it.
				if(flg)
				{
					_CurrentCode = newCode;
					_UpdateFlg = true;
				}
			}

			return flg;
		}	
		/// <summary>
		///  現在の社員データを削除します。
		/// </summary>
		/// <returns></returns>
		public override bool DeleteExecFunc()
		{
			EmpMastDac emDac = new EmpMastDac(envCls);
			// The current employee is deleted by _CurrentCode and the user name.
			bool flg = emDac.DeleteEmp(_CurrentCode,userName);
			emDac.Dispose();
			return flg;
		}
		public override void myButtons_Click(object sender,System.EventArgs e)
		{
			Button btn = (Button)sender;
			if(btn.Name=="EmpExtSetBtn" || btn.Name=="Emp2SetBtn" || btn.Name=="EmpJobHistSetBtn")
			{
				int ind = this.SearchIndexCode("BossCodeCt");
				// For these three buttons, an empty _CurrentCode with no update mode shows a
				// message and never reaches the base handler; all other buttons go straight
				// through.
				if(_CurrentCode=="" && _UpdateFlg==false)
				{
					MessageBox.Show("社員情報を登録してください。");
					return;
				}
			}
			base.myButtons_Click (sender,e);
		}
	}
}
