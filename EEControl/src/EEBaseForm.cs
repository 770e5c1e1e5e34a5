/*
 * Builds a master-record editing flow on top of BaseForm, keyed by the code control named
 * "BossCodeCt". InitData and GetCodeData load a record into the DataBuf table named DataBufName
 * and show it through DispData. SaveExecFunc writes the code back into that buffer, then inserts
 * or updates. _UpdateFlg records whether the shown record already exists in the database, and
 * _copyFlg and _OldCode let CodeChanged tell copy or new entry apart from a switch to another
 * record. EventOk is cleared while controls are filled from code, so CodeChanged and DispChange
 * ignore the changes they cause.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using EELib;
using EEMess;


namespace EEControl
{
	public class EEBaseForm : BaseForm
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SaveFileDialog saveFileDlg;
		private	System.Windows.Forms.OpenFileDialog openFileDlg;

		/// <summary>
		/// Code of the record being copied, captured by Copy_Click before the code control is
		/// cleared.
		/// </summary>
		public string SrcCode="";
		/// <summary>
		/// Last code accepted by CodeChanged; it is put back into the control when the user
		/// declines to switch.
		/// </summary>
		public string _OldCode="";
		public bool	 _UpdateFlg = false;		//登録データベースの入れ替えフラグ
		/// <summary>
		/// In GetCodeData, when a saved record gives way to a code with no data: true shows a
		/// message and leaves the code empty, false keeps the typed code.
		/// </summary>
		public bool _CodeClear = false;
		/// <summary>
		/// When true and _CurrentId is positive, InitData loads by id and derives the code from the
		/// "_Code" column.
		/// </summary>
		public bool _IdRead = false;

		protected override void Dispose( bool disposing )
		{
			if( disposing &&components !=null)
				components.Dispose();
			base.Dispose( disposing );
		}

		#region デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を変更しないでください。 
		/// </summary> 
		private void InitializeComponent()
		{
			this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
			this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
			this.SuspendLayout();
            this.openFileDlg.FileName = "openFileDialog1";
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 323);
            this.Name = "BaseForm";
            this.Text = "BaseForm";
            this.ResumeLayout(false);

		}
		#endregion

		public EEBaseForm():base()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

		}
		/// <summary>
		/// Passes ecode in through _CurrentCode and hands back whatever code the form holds when
		/// the base StartForm returns, which may differ if the user moved to another record.
		/// </summary>
		public virtual int StartForm(string code,string Auth,string userName,Enviroment env,int frmno,ref int nextid,ref bool copyFlg,ref string ecode)
		{
			_CurrentCode = ecode;
			int retStat = StartForm(code,Auth,userName,env,frmno,ref nextid,ref copyFlg);
			ecode = _CurrentCode;
			return retStat;
		}

		public override bool SaveExecFunc()
		{
			int				stat;			
			bool			ret = false;

			// Copies the control values into DataBuf so that the code column and the
			// required-field check see the current input.
			SetData(out stat, 0);	// データの吸い出し

			int ix = SearchIndexCode("BossCodeCt");
			if(ix >= 0)
			{
				string CodeFld = "";
				// Looks for the column id of the "CodeTxt" child of BossCodeCt; if none is found,
				// the code is not written into the buffer.
				for(int i=0;i<defCls.ObjNum;i++)
				{
					if(defCls[i].ParentControl == "BossCodeCt" && defCls[i].ObjectID == "CodeTxt")
					{
						CodeFld = defCls[i].Id;
						break;
					}
				}
				if(CodeFld != "")
				{
					DataBuf.Tables[DataBufName].Rows[0][CodeFld] = myCode[ix].GetCode();
				}
			}

			// A failed required-data check returns before any database call, so _UpdateFlg stays
			// unchanged.
			if(!CheckNeedsData())
			{
				return false;
			}
			// A successful insert sets the flag, so saving again updates this record instead of
			// inserting it twice; after a failed insert the next save inserts again.
			if(_UpdateFlg)
			{
				ret = defCls.UpdateMasterData(DataBuf,userName,userAuth);			//登録データベースを更新する
			}
			else
			{
				ret = defCls.InsertMasterData(DataBuf,userName,userAuth);			//登録データベースを更新する
				_UpdateFlg = ret;
			}
			return ret;
		}

		public override void myButtons_Click(object sender, System.EventArgs e)
		{
			Button myButton;
			myButton = (Button)sender;

			try
			{
				for(int i=0;i<defCls.ButtonNum;i++)
				{
					// A button with a nonzero InputRestrict and InputCond1 of 2 is handled here:
					// history rows for the current code, selected by InputRestrict, go with the
					// chosen file name to ImportDac. Any other button falls through to the base
					// handler.
					if(myButton.Name == defCls[FormDefCls.cButtonType, i].Id && defCls[FormDefCls.cButtonType, i].InputRestrict != 0 && defCls[FormDefCls.cButtonType, i].InputCond1 == 2)
					{
						int ix = SearchIndexCode("BossCodeCt");
						string code;
						if(ix >= 0)
						{
							code = myCode[ix].GetCode();
							string fName;
							fName = GetFileName("CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*");
							if(fName == "") return;			// キャンセル
							ImportDac dac = new ImportDac(envCls);
							try
							{
								DataTable dt = defCls.GetOutHistData(defCls[FormDefCls.cButtonType, i].InputRestrict,code);
								dac.ImportData(fName,dt);

								MessageBox.Show("履歴情報を作成しました。");
							}
							finally
							{
								// Runs even when reading or writing the history fails; the
								// exception then reaches the outer catch and is shown in a message
								// box.
								dac.Dispose();
							}
							return;
						}
					}
				}
				base.myButtons_Click(sender,e);
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 " + ex.Message);
			}
		}

		/// <summary>
		/// Returns true only when it attached a handler of its own. The index i addresses the
		/// myButtons, myRadio or myCode array that matches the definition's type.
		/// </summary>
		public override bool OriginalEvent(FormDetailCls detail,int i)
		{
			bool	ret = true;
			this._errPoint = "BaseForm.OriginalEvent";

			if(detail.ObjectType==FormDefCls.cButtonType)
			{
				// Buttonオブジェクトのイベント
				if(detail.Id == "AccBtn")
				{
					myButtons[i].Click += new System.EventHandler(this.Acc_Click);
				}
				else if(detail.Id == "AccCancelBtn")
				{
					myButtons[i].Click += new System.EventHandler(this.AccCancel_Click);
				}
				else if(detail.Id == "AccHistoryBtn")
				{
					myButtons[i].Click += new System.EventHandler(this.AccHistory_Click);
				}
				else
				{
					ret =  false;		// 独自のイベント処理はない
				}
			}
			else if(detail.Id == "DispOnlyRadio" || detail.Id == "ModeRadio")
			{
				myRadio[i].CheckedChanged+=new System.EventHandler(this.BaseForm_CheckedChanged);
			}
			else if(detail.Id == "BossCodeCt")
			{
				myCode[i].OnChangeCode+=new ChangeCodeHandler(this.CodeChanged);
			}
			else
			{
				ret = false;
			}
			return ret;
		}
		public override void InitData()
		{
			int rIx = SearchIndexRadio("ModeRadio");
			int dIx = SearchIndexRadio("DispOnlyRadio");

			DataBuf=new DataSet();
			SetEventFlag(true);

			// No id and no code means new entry: ModeRadio is selected and the initial data is
			// shown.
			if(_CurrentId==0 && _CurrentCode == "")
			{	// データの新規入力		Id、コードともに指定なし
				if(rIx > -1)
				{
					myRadio[rIx].Checked = true;
				}
				SetInitData(DataBufName);
				DispData();
			}
			else if(_IdRead && _CurrentId > 0)
			{	// IDで読む場合　この処理はコードをIDから割り出す場合に使用する
				DataSet Ds = defCls.ReadDataId(defCls.Id,_CurrentId,userAuth);	// データを読み出し
				if(Ds != null)
				{
					Ds.Tables[0].TableName=DataBufName;
					DataBuf.Tables.Add(Ds.Tables[0].Copy());	// Bufに転送
					Ds.Dispose();

					// SetModeStat returns false only when "_Status_Flg" exists with a value other
					// than "1" or "2". The record is then read again by code with stat 1: no
					// result selects DispOnlyRadio, and any result selects ModeRadio.
					if(!SetModeStat())
					{
						string code = DataBuf.Tables[DataBufName].Rows[0]["_Code"].ToString();
						
						DataSet Ds2 = defCls.ReadData(defCls.Id,code,1,userAuth);	// データを読み出し
						if (Ds2 == null)
						{
							if(dIx > 0)
							{
								myRadio[dIx].Checked = true;
							}
						}
						else
						{
							if(rIx > 0)
							{
								myRadio[rIx].Checked = true;
							}
							Ds2.Dispose();
						}
					}
				}
				_UpdateFlg=true;
				DispData();
			}
			else
			{	// コードで読む
				if(_CurrentCode != "")
				{
					GetCodeData(_CurrentCode, "BossCodeCt");
				}
			}
			// Takes _CurrentCode and _CurrentId from the loaded row, so _OldCode starts from the
			// real code.
			SetIdCode();
			_OldCode=_CurrentCode;
		}

		public override void Copy_Click(object sender, System.EventArgs e)
		{
			try
			{
				if(_CurrentCode=="")
				{
					MessageBox.Show("コピー対象を指定してください");
					return;
				}

				int ix = SearchIndexCode("BossCodeCt");
				if(ix < 0)
				{
					return;
				}
				// The field values stay in DataBuf as the copy source; only the code and id are
				// cleared by PrevData.
				SrcCode = myCode[ix].GetCode();

				_copyFlg=true;
				_OldCode="";
				// Makes the next save insert a new record instead of overwriting the source.
				_UpdateFlg = false;
				PrevData((Button)sender);
			}
			catch(Exception ex)
			{
				MessageBox.Show("エラーが発生 " + ex.Message);
			}
		}

		/// <summary>
		/// コード変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="code"></param>
		public virtual void CodeChanged(CodeControl sender,string code)
		{
			// Guards against re-entry, because SetCode calls below can raise this event again.
			if(this.EventOk)
			{
				this.EventOk = false;
			
				// While copying or entering a new record, choosing a code that already exists (it
				// has a combo selection and a name) asks whether to abandon the new entry. Yes
				// switches to loading that record; No restores _OldCode.
				if( _copyFlg ||								// コピーか
					!_UpdateFlg   )							// 登録済みでなければ
				{
					int ix = SearchIndexCode("BossCodeCt");
					if(myCode[ix].ComboSelectIndex >=0 && myCode[ix].GetName() != "")
					{
						DialogResult ret=MessageBox.Show("既存のコードを指定されました。新規処理を中断しますか？\n中断した場合は編集内容は破棄されます。", "コード確認", MessageBoxButtons.YesNo);
						if(ret == DialogResult.Yes)
						{
							_UpdateFlg = true;
							_copyFlg = false;
							editFlag = false;
						}
						else
						{
							sender.SetCode(_OldCode);
							this.EventOk = true;
							return;
						}
					}
					else if(!_UpdateFlg)
					{
						// A new, unused code on an unsaved record is only remembered. For example,
						// typing "A01" keeps every field and sets _OldCode to "A01".
						EventOk = true;
						_OldCode = code;
						return;
					}
				}
		
				if(!_copyFlg)
				{	// コピーでなければ
					// ConfMovePanel confirms leaving unsaved edits; on refusal the control goes
					// back to the current code.
					if(!ConfMovePanel())
					{
						sender.SetCode(_CurrentCode);
						this.EventOk = true;
						return;
					}

					if(code == "")
					{
						_CurrentCode="";
						// An id of -1 makes DeleteExec refuse, as with 0.
						_CurrentId=-1;
						base.ClearData();
					}
					else
					{
						GetCodeData(code,sender.Name);
					}

					editFlag = false;
				}

				this.EventOk = true;
			}
			// Runs even when EventOk was false, so changes made from code also move _OldCode.
			_OldCode = code;
		}
		public override void DispData()
		{
			// Left false so that SetCode does not start another load through CodeChanged; callers
			// such as CodeChanged set it back to true.
			EventOk = false;
			base.DispData();
			int ix = SearchIndexCode("BossCodeCt");
			if(ix >= 0)
			{
				if(_CurrentCode == "")
				{
					myCode[ix].ClearCode();
				}
				else
				{
					myCode[ix].SetCode(_CurrentCode);
				}
			}
		}
		public bool SetModeStat()
		{
			// Returns true when there is nothing to decide: no buffer, no rows or no "_Status_Flg"
			// column. For example, "2" checks DispOnlyRadio and returns true.
			if(DataBuf == null) return true;
			if(DataBuf.Tables.Count==0) return true;
			if(DataBuf.Tables[DataBufName].Rows.Count==0) return true;
			if(!DataBuf.Tables[DataBufName].Columns.Contains("_Status_Flg")) return true;

			int modIx = SearchIndexRadio("ModeRadio");
			int dIx = SearchIndexRadio("DispOnlyRadio");

			bool ret = false;
			if(DataBuf.Tables[DataBufName].Rows[0]["_Status_Flg"].ToString() =="2")
			{	// 表示のみ
				if(dIx > 0)
				{
					myRadio[dIx].Checked = true;
				}
				ret = true;
			}
			else if(DataBuf.Tables[DataBufName].Rows[0]["_Status_Flg"].ToString() =="1")
			{	// 有効データ編集中
				if(modIx > 0)
				{
					myRadio[modIx].Checked = true;
				}
				ret = true;
			}
			return ret;
		}

		public void SetIdCode()
		{
			if(DataBuf == null) return;
			if(DataBuf.Tables.Count==0) return;
			if(DataBuf.Tables[DataBufName].Rows.Count==0) return;

			if(DataBuf.Tables[DataBufName].Columns.Contains("_Code"))
			{
				_CurrentCode = DataBuf.Tables[DataBufName].Rows[0]["_Code"].ToString();
			}
			if(DataBuf.Tables[DataBufName].Columns.Contains("_ID"))
			{
				// TryParse sets _CurrentId to 0 when "_ID" is not numeric.
				int.TryParse(DataBuf.Tables[DataBufName].Rows[0]["_ID"].ToString(),out _CurrentId);
			}
		}

		public virtual void DispChange()
		{
			if(!this.EventOk) return;
			int dIx = SearchIndexRadio("DispOnlyRadio");
			if(dIx < 0) return;

			EventOk = false;
			// Reloads the current code first, so the switch starts from the stored data.
			GetCodeData(_CurrentCode,"BossCodeCt");

			bool  dispOnly;
			int i;

			if(myRadio[dIx].Checked)
			{
				// Display-only needs a saved record; otherwise the selection is moved back to
				// ModeRadio.
				if(!_UpdateFlg)
				{
					MessageBox.Show("未登録の場合は" + myRadio[dIx].Text + "は選択できません。");
					dIx = SearchIndexRadio("ModeRadio");
					myRadio[dIx].Checked = true;

					EventOk = true;
					return;
				}

				// 表示選択の場合
				dispOnly = true;
			}
			else
			{
				dispOnly = false;
			}
			if(defCls.TextNum > 0)
			{
				for(i=0;i<myText.Length;i++)
				{
					// Only fields with SaveFlg above 1 are toggled. Text boxes become read-only,
					// and the other controls are disabled.
					if(defCls[FormDefCls.cTextType,i].SaveFlg > 1)
					{	// 項目
						myText[i].ReadOnly = dispOnly;
					}
				}											
			}
			if(defCls.TimePickerNum > 0)
			{
				for(i=0;i<myTimePicker.Length;i++)
				{
					if(defCls[FormDefCls.cTimePicker,i].SaveFlg > 1)
					{	// 項目
						myTimePicker[i].Enabled = !dispOnly;
					}
				}											
			}
			if(defCls.CheckButtonNum > 0)
			{
				for(i=0;i<myCheck.Length;i++)
				{
					if(defCls[FormDefCls.cCheckType,i].SaveFlg > 1)
					{	// 項目
						myCheck[i].Enabled = !dispOnly;
					}
				}											
			}
			if(defCls.RadioButtonNum > 0)
			{
				for(i=0;i<myRadio.Length;i++)
				{
					if(defCls[FormDefCls.cRadioType,i].SaveFlg > 1)
					{	// 項目
						myRadio[i].Enabled = !dispOnly;
					}
				}											
			}
			if(defCls.ComboBoxNum > 0)
			{
				for(i=0;i<myCombo.Length;i++)
				{
					if(defCls[FormDefCls.cComboType,i].SaveFlg > 1)
					{	// 項目
						myCombo[i].Enabled = !dispOnly;
					}
				}											
			}
			if(defCls.CodeCtlNum > 0)
			{
				for(i=0;i<myCode.Length;i++)
				{
					if(defCls[FormDefCls.cCodeCtl,i].SaveFlg > 1)
					{	// 項目
						myCode[i].CodeTextEnabled = !dispOnly;
						myCode[i].ComboEnabled = !dispOnly;
					}
				}											
			}
			EventOk = true;
		}

		public override bool DeleteExec()
		{
			// _CurrentId of 0 or -1 marks data that was never saved or was cleared.
			if(_CurrentId<=0)
			{
				MessageBox.Show("表示中のデータは登録されていません。");
				return false;
			}
			return DeleteExecFunc();
		}
		public virtual bool DeleteExecFunc()
		{
			return defCls.DeleteMasterData(_CurrentId,userName);			//登録データベースを削除する
		}
		public override void PrevData(Button btn)
		{
			this.EventOk = false;
			int ix = SearchIndexCode("BossCodeCt");
			if(ix >= 0)
			{   //  コード情報を削除して 新規にする
				myCode[ix].ClearCode();
				_CurrentCode = "";
				_CurrentId = 0;
			}
			_copyFlg = true;
			this.EventOk = true;
		}
		public override void  New_Click(object sender, System.EventArgs e)
		{
			if(_copyFlg)
			{	// New操作を行った場合は 連続してコピーモードにしない
				// Answering No keeps copy mode and leaves the form unchanged.
				if(MessageBox.Show("コピー処理をキャンセルしますか？","",MessageBoxButtons.YesNo) ==DialogResult.No)
				{
					return;
				}
				_copyFlg = false;
				editFlag = false;
			}
			if(ConfMovePanel())
			{	// データの新規入力
				this.EventOk=false;

				_UpdateFlg=false;
				SetInitData(DataBufName);
				_CurrentCode="";
				_CurrentId = 0;
				DispData();

				this.EventOk=true;
				editFlag=false;
				return;
			}
		}

		public virtual void GetCodeData(string Code,string codeObj)
		{
			int dIx,mIx,cIx;
			int	stat;
			string bufName = DataBufName;

			// editFlag is reset only when leaving a saved record, so edits on a new entry are
			// kept.
			if(_UpdateFlg)
			{
				this.editFlag=false;	// データの切り替え時はフラグをオフだが
										// 新規時のみオン
			}

			// コードで読む
			dIx = SearchIndexRadio("DispOnlyRadio");
			mIx = SearchIndexRadio("ModeRadio");
			cIx = SearchIndexCode(codeObj);
			stat = 1;
			EventOk = false;
			DataSet Ds=GetDbData(Code,stat);	// データを読み出し
			// No row for the code. With no current code nothing happens, and EventOk stays false
			// for the caller to restore.
			if(Ds==null || Ds.Tables.Count ==0 || Ds.Tables[0].Rows.Count==0)
			{	// データがない場合
				// テーブルが必要な場合は 呼び出し先で用意する

				if(_CurrentCode=="")
				{	// コードが入力されていない時は何もしない
					return;
				}
				_CurrentId=0;
				if(_UpdateFlg)
				{
					// Switching from a saved record to a code without data clears the form;
					// _CodeClear chooses between a message and keeping the typed code.
					if(_CurrentCode != Code)
					{
						if(_CodeClear)
						{
							MessageBox.Show("情報が登録されていません。");
						}
						_UpdateFlg=false;
						ClearData();
						if(!_CodeClear)
						{
							if(cIx >=0)
							{
								myCode[cIx].SetCode(Code);
								_CurrentCode = Code;
							}
						}
						return;
					}
					// The same code with no valid data, as when DispChange re-reads it, reports
					// that and selects DispOnlyRadio.
					if(stat == 1)
					{
						MessageBox.Show("現在有効なデータはありません。");
						if(dIx >= 0)
						{
							myRadio[dIx].Checked = true;
						}
						this.EventOk=true;
						return;

					}
				}
				// An unsaved entry gets an empty buffer table and keeps the typed code, ready for
				// an insert.
				AddDataBuf(DataBufName);
				ClearData();
				_UpdateFlg=false;
				if(cIx >=0)
				{
					myCode[cIx].SetCode(Code);
				}
				return;
			}
		
			_UpdateFlg=true;
			// データがあった場合は表示する ※データの有効：無効を間違えないように
			_CurrentId = int.Parse(Ds.Tables[0].Rows[0]["_ID"].ToString());
			if(stat == -2)
			{
				if(mIx >= 0)
				{
					myRadio[mIx].Checked = true;
				}
			}

			_CurrentCode = Code;
			Ds.Tables[0].TableName=bufName;
         
			// Replaces any earlier buffer table of that name, since Add would fail on a duplicate
			// name.
			if(DataBuf.Tables.Contains(bufName))
			{
				DataBuf.Tables.Remove(DataBuf.Tables[bufName]);
			}
			DataBuf.Tables.Add(Ds.Tables[0].Copy());	// Bufに転送

			this._errPoint= "EEBaseForm.GetCode";
			DispData();			//データの表示
			this._errPoint = "";
		}

		public virtual DataSet GetDbData(string Code,int stat)
		{
			return defCls.ReadData(defCls.Id,Code,stat,userAuth);	// データを読み出し
		}

		public bool CheckValidate(out int stat)
		{
			// stat stays 1 when Validate_Date lies in the future. A blank or past date asks for
			// confirmation: for example, yesterday's date answered Yes gives stat 0 and true,
			// while No gives false.
			stat = 1;
			if( DataBuf.Tables[DataBufName].Rows[0]["Validate_Date"].ToString() == "" ||
				DateTime.Parse(DataBuf.Tables[DataBufName].Rows[0]["Validate_Date"].ToString()) <= DateTime.Now )
			{
				if(MessageBox.Show("登録内容は即時反映されます。宜しいですか？", "確認", MessageBoxButtons.YesNo) == DialogResult.No)
				{
					return false;
				}
				stat = 0;
			}
			return true;
		}
		/// <summary>
		/// Empty hooks wired by OriginalEvent for subclasses to fill.
		/// </summary>
		public virtual void Acc_Click(object sender, System.EventArgs e)
		{
		}
		public virtual void AccCancel_Click(object sender, System.EventArgs e)
		{
		}

		public virtual void BaseForm_CheckedChanged(object sender, System.EventArgs e)
		{
			RadioButton rbn;
			rbn = (RadioButton)sender;
			// Only DispOnlyRadio is handled, since its Checked value changes in both directions
			// when the user switches modes.
			if(rbn.Name == "DispOnlyRadio")
			{
				DispChange();
			}
		}

		public virtual void AccHistory_Click(object sender, System.EventArgs e)
		{
		}
	}
}
