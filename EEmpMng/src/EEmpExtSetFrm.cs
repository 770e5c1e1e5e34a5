/*
 * Edits an employee's department and direct boss, and records a transfer when the department
 * changes. OriginalEvent hooks the department combo so that each change rebuilds the boss list
 * through SetBossSel. InitData builds that list once, keeps the department's selected index in
 * oldOrgIdx and selects the stored boss again. SaveExecFunc compares the current department index
 * with oldOrgIdx, runs the base save, and only after it succeeds calls AddTrans with the saved
 * department name. EventOk is off during InitData, so the department handler does nothing while
 * the form is filled.
 */
using System;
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
	/// EEmpExtSetFrm の概要の説明です。
	/// </summary>
	public class EEmpExtSetFrm : EEControl.EEBaseForm
	{
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// 変更前の所属IDｘを持つ
		/// </summary>
		private int oldOrgIdx=-1;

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
		public EEmpExtSetFrm()
		{
			//
			// 必要なデザイナ サポートを提供します。
			//
			InitializeComponent();
		}
		public override bool OriginalEvent(FormDetailCls detail,int i)
		{
			_errPoint = "EEmpExtSetFrm.OriginalEvent";
			// Only the combo with this ID gets the extra handler, and true is returned without
			// calling the base for it; every other detail goes to the base.
			if(detail.Id == "OrgNameCmbNg2"){
				myCombo[i].SelectedValueChanged += new EventHandler(ChangeOrg);

				return true;
			}
			return base.OriginalEvent (detail,i);
		}
		private void ChangeOrg(object obj,EventArgs e)
		{
			// Changes made while EventOk is false, as inside InitData, do not rebuild the boss
			// list.
			if(!this.EventOk)
			{
				return;
			}
			ComboBox cmb=(ComboBox)obj;	
			SetBossSel(cmb);
		}
		public override void InitData()
		{
			base.InitData ();
			EventOk = false;

			int focusCtlIdx = SearchIndexCmb("OrgNameCmbNg2");
			if(focusCtlIdx>=0)
			{
				SetBossSel(myCombo[focusCtlIdx]);
				this.oldOrgIdx = myCombo[focusCtlIdx].SelectedIndex;

				// The boss list is filled only now, so the stored boss is selected again.
				int bossIdx = SearchIndexCmb("CodeCmb2");
				DataTable tbl = DataBuf.Tables[this.DataBufName];
				// Each condition guards the read of row 0; with no row or no CodeCmb2 column the
				// boss stays unselected.
				if(bossIdx>=0 && tbl != null && tbl.Rows.Count>0 && tbl.Columns.Contains("CodeCmb2"))
				{
					myCombo[bossIdx].SelectedValue = tbl.Rows[0]["CodeCmb2"].ToString();
				}
			}

			EventOk = true;
		}
		private void SetBossSel(ComboBox cmb)
		{
			int ind = SearchIndexCmb("CodeCmb2");
			if(ind<0)
			{
				return;
			}
			DataSet dSet=null;
			EmpMastDac emDac = new EmpMastDac(envCls);

			// 現在の社員に関して、直属上司の一覧を作成する。
			string empStat = emDac.GetEmpStat(_CurrentCode);
			// For status "6" the position combo gets a fixed title and the position, boss and
			// passed-in department combos are disabled, so no boss list is loaded.
			if(empStat=="6")
			{
				ind = SearchIndexCmb("Postion");
				int ind2 = SearchIndexCmb("CodeCmb2");
				if(ind>=0)
				{
					this.myCombo[ind].Text = "代表取締役";
					this.myCombo[ind].Enabled = false;
				}
				if(ind2>=0)
				{
					this.myCombo[ind2].Enabled=false;
				}
				cmb.Enabled = false;
			}
			else
			{
				// With no department selected an empty department value is passed to GetEmpList
				// instead.
				if(cmb.SelectedIndex>=0)
				{
					dSet = emDac.GetEmpList(cmb.SelectedValue.ToString(),_CurrentCode);
				}
				else
				{
					dSet = emDac.GetEmpList("",_CurrentCode);
				}
				// A row with empty first and second columns is appended so the boss combo offers a
				// blank choice.
				DataRow dr = dSet.Tables[0].NewRow();
				dr[0] = "";
				dr[1] = "";
				dSet.Tables[0].Rows.Add(dr);
				myCombo[ind].DataSource = dSet.Tables[0];
				myCombo[ind].ValueMember = "Code";
				myCombo[ind].DisplayMember = "Value";
				if(ind>=0)
				{
					myCombo[ind].Enabled = true;
				}
			}
			emDac.Dispose();
		}
		/// <summary>
		///  保存処理。所属が変更された場合は移動履歴を登録する。
		/// </summary>
		/// <returns></returns>
		public override bool  SaveExecFunc()
		{
			// oldOrgIdx holds a combo index, not an ID. Example: oldOrgIdx 2 and selected index 4
			// set modFlg; if the combo is missing, newOrgIdx keeps oldOrgIdx and no transfer is
			// written.
			int newOrgIdx=this.oldOrgIdx;
			bool modFlg=false;

			int ind = SearchIndexCmb("OrgNameCmbNg2");
			if(ind>=0)
			{
				newOrgIdx = myCombo[ind].SelectedIndex;
				if(newOrgIdx != this.oldOrgIdx)
				{
					modFlg = true;
				}
			}
			bool flg = base.SaveExecFunc();


			// The transfer is recorded only after the base save succeeds, and its result becomes
			// the return value. The saved department is the one later saves compare with.
			if(flg)
			{			
				this.oldOrgIdx = newOrgIdx;
				// 移動履歴を登録する
				if(modFlg && DataBuf.Tables[this.DataBufName].Columns.Contains("OrgName"))
				{
					string orgName = DataBuf.Tables[this.DataBufName].Rows[0]["OrgName"].ToString();

					EmpMastDac emDac = new EmpMastDac(envCls);
					// A failed AddTrans makes the method return false although the base save has
					// already succeeded and oldOrgIdx is already moved.
					flg = emDac.AddTrans(_CurrentCode,orgName,userName);
				}
			}
			return flg;
		}
	}
}
