/*
 * Builds a master-maintenance screen on a Spread grid: records are read into the DataBuf table and
 * shown in the grid, and a clicked record is loaded into the form's text, combo and date controls.
 * Control edits go back to the grid only through Apply_Click, which marks a saved row's header
 * "*". New_Click and Copy_Click add rows marked "New", and deletion marks rows "Del". SaveExecFunc
 * then walks the grid by those marks, validates rows and sorts them into Update, Insert and Delete
 * tables, which ExecDb sends in one batch before reloading. editFlag and _UpdateFlg drive the
 * discard prompts, and EventOk switches handlers off while the code itself changes controls or the
 * grid.
 */
namespace EEControl {
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Data.OleDb;
	using ExcelAcc;

	/// <summary>
	/// MastB を使いマスタ画面を作成する親クラス
	/// </summary>
	public class MastFrm:SearchBase {
        /// <summary>一覧編集モード</summary>
        private const int MODE_EDITLIST = 0;
        /// <summary>参照のみモード</summary>
        private const int MODE_DISPONLY = 1;
        /// <summary>テキスト</summary>
        private const int OBJ_TEXT = 0;
        /// <summary>コンボ</summary>
        private const int OBJ_COMBO = 1;
        /// <summary>日付</summary>
        private const int OBJ_TIMEPICKER = 8;
        /// <summary>Parts</summary>
        private const int DATA_PARTS = 1;

        /// <summary>0:一覧編集モード 1:参照のみモード</summary>
        private int _CurrentMode;
        /// <summary>現在のスプレッドの位置</summary>
        private int _CurrentRow = -1;
        /// <summary>
        /// 0-based grid column of the Validate_Date field, found in InitData from its 1-based
        /// DataPosX; it stays 0 if no such field exists.
        /// </summary>
        private int _CodeCol;
        /// <summary>
        /// 0-based grid column of the CodeTxt field, found the same way; Apply_Click compares codes
        /// in this column and Copy_Click leaves it blank in the copy.
        /// </summary>
        private int _ValidCol;
        /// <summary>編集データが有る場合 TRUE</summary>
        public bool _UpdateFlg;
        /// <summary>
        /// Designer container, created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

		/// <summary>
		/// パターン定義ファイルから該当画面のフォームを作成し、初期設定を行います
		/// </summary>
		public MastFrm():base() {
			InitializeComponent();
			_SearchFlg = false;
			_ResTableNmae = "Data1";
		}

		/// <summary>
		/// フォームの状態初期化
		/// </summary>
		public override void InitData() {
			// DataBufName must be set before ReadData, because GetListData stores the fetched
			// table under this name.
			DataBufName = "Data1";
			SetEventFlag(true);
			_CurrentId = 0;
			_RestSpreadIdx=0;	//master spread1
			// Single selection keeps one record selected, which is the one a click loads into the
			// controls.
			mySpread[_RestSpreadIdx].Sheets[0].OperationMode = FarPoint.Win.Spread.OperationMode.SingleSelect;
			ReadData();
			DispData(_RestSpreadIdx);
			// DataPosX is 1-based, so subtracting 1 gives the grid column; e.g. DataPosX 3 gives
			// column 2.
			for(int i = 0; i < SpreadMem[_RestSpreadIdx].ObjNum; i++) {
				if(SpreadMem[_RestSpreadIdx][i].Id == "Validate_Date") {//有効期限 index
					_ValidCol =(int)SpreadMem[_RestSpreadIdx][i].DataPosX-1;
                } else if(SpreadMem[_RestSpreadIdx][i].Id == "CodeTxt") {//コードindex
					_CodeCol =(int)SpreadMem[_RestSpreadIdx][i].DataPosX-1;
				}
			}
			// From here on EventOk is true, so the grid and radio handlers respond to the user.
			EventOk = true;
		}
		
		/// <summary>
		/// 内容を取得する
		/// </summary>
		public override void ReadData() {
			GetListData();
		}
		/// <summary>
		/// 機能別の処理を追加する。ボタンなどのイベント処理を行う
		/// </summary>
		/// <param name="detail">該当ボタンなどのパターン定義ファイル情報</param>
		/// <param name="i">該当部品のインデックス</param>
		public override bool OriginalEvent(EEMess.FormDetailCls detail,int i) {
			// Only ApplyBtn and the two mode radios are wired here; any other id goes to the base,
			// and true reports the part as handled.
			if(detail.Id == "ApplyBtn") {
				myButtons[i].Click +=new EventHandler(Apply_Click);
			} else if(detail.Id == "DispOnlyRadio" || detail.Id =="ModeRadio") {
				// Both radios share one handler, which acts only on DispOnlyRadio's change.
				myRadio[i].CheckedChanged +=new EventHandler(BaseForm_CheckedChanged);
			} else {
				return base.OriginalEvent(detail, i);
			}
			return true;
		}
		/// <summary>
		/// 画面のコントロール内容をspreadに反映」
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		public virtual void Apply_Click(object sender,EventArgs e) {
			int idx;
			int i;
			int re;
			int delIdx;
			int row;
			bool blCheckCode = false;
			bool blDelFlg = false;
			// _CurrentRow is set by mySpread_CellClick to the first grid row of the loaded record;
			// -1 means no record has been loaded yet.
			if(_CurrentRow <0) {
				MessageBox.Show("表を選択してください。");
				return ;
			}
			row = _CurrentRow;
			// The duplicate-code check runs only for unsaved rows marked "New" or " "; saved rows
			// keep their code because CodeTxt is read-only for them.
			if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row, 0].Text == "New"
			 ||mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row, 0].Text == " ") {
				idx = SearchIndexPicker("Validate_Date");
				re = SearchIndexTxt("CodeTxt");
				delIdx = SearchIndexCmb("DeletCmbNg");
				// A value in the DeletCmbNg combo marks the new row " " and skips the field checks
				// below; clearing it turns a " " row back into "New". SaveExecFunc writes no row
				// marked " ".
				if(delIdx >= 0) {
					if(myCombo[delIdx].Text != "") {
						mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row, 0].Text = " ";
						blDelFlg = true;
					} else {
						if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row, 0].Text == " ") {
							mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row, 0].Text = "New";
						}
					}
				}
				// Scans every other grid row with the same code. When a date picker exists, a
				// match counts only if both rows have a validity date or both lack one. E.g. an
				// existing "A01" with an empty date blocks a new "A01" with an empty picker, but
				// not one with a date set.
				if(re >= 0) {
					for(i = 0; i < mySpread[_RestSpreadIdx].ActiveSheet.Rows.Count; i++) {
						if(i != _CurrentRow
						 && mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _CodeCol].Value != null
						 && mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _CodeCol].Value.ToString() == myText[re].Text) {
							if(idx >= 0) {
								if(myTimePicker[idx].Value == null) {
									if(mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _ValidCol].Value != null
									 && mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _ValidCol].Value.ToString() != "") {
										continue;
									}
									blCheckCode = true;
									break;
								} else {
									if(mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _ValidCol].Value == null
									 || mySpread[_RestSpreadIdx].ActiveSheet.Cells[i, _ValidCol].Value.ToString() == "") {
										continue;
									}
									blCheckCode = true;
									break;
								}
							} else {
								blCheckCode = true;
								break;
							}
						}
					}
				}
				if(blCheckCode) {
					// defCls[OBJ_TEXT, re] is the definition of the CodeTxt control, and its
					// Comment names the field in the message.
					MessageBox.Show("設定されている" + defCls[OBJ_TEXT, re].Comment + "はすでに登録済みです。");
					return;
				}
			}
			// Copies each field's control value into the record's cells; fields with no matching
			// control leave their cells unchanged.
			for(i = 0; i < SpreadMem[_RestSpreadIdx].ObjNum; i++) {
				idx = SearchIndex(SpreadMem[_RestSpreadIdx][i].Id);
				if(idx >= 0) {
					// Field checks are skipped when the delete combo has marked the row " ".
					if(!blDelFlg) {
						// A failed check stops copying at this field and leaves the row unmarked;
						// fields before it are already written.
						if(!CheckEach(idx)) {
							return;
						}
					}
					// E.g. a record starting at grid row 4, with DataPosY 2 and DataPosX 3, writes
					// to cell (5, 2).
					int idxRow = row + (int)SpreadMem[_RestSpreadIdx][i].DataPosY-1;
					int idxCol =(int) SpreadMem[_RestSpreadIdx][i].DataPosX-1;
					if(defCls[idx].ObjectType == OBJ_TIMEPICKER) {
						re = SearchIndexPicker(SpreadMem[_RestSpreadIdx][i].Id);
						if(re >= 0) {
							mySpread[_RestSpreadIdx].ActiveSheet.Cells[idxRow
								, idxCol].Value = myTimePicker[re].Value;
						}
					} else if(defCls[idx].ObjectType == OBJ_TEXT) {
						re = SearchIndexTxt(SpreadMem[_RestSpreadIdx][i].Id);
						if(re >= 0) {
							mySpread[_RestSpreadIdx].ActiveSheet.Cells[idxRow
								, idxCol].Value = myText[re].Text;
						}
					} else if(defCls[idx].ObjectType == OBJ_COMBO) {
						re = SearchIndexCmb(SpreadMem[_RestSpreadIdx][i].Id);
						if(re >= 0) {
							// An unselected combo stores DBNull, and SetSpreadMem later sends that
							// as DBNull too.
							if(myCombo[re].SelectedValue == null) {
								mySpread[_RestSpreadIdx].ActiveSheet.Cells[idxRow
									, idxCol].Value = DBNull.Value;
							} else {
								mySpread[_RestSpreadIdx].ActiveSheet.Cells[idxRow
									, idxCol].Value = myCombo[re].SelectedValue.ToString();
							}
						}
					}
				}
			}
			// Only saved rows become "*"; "New", "Del" and " " keep their marks, so SaveExecFunc
			// still inserts, deletes or skips them.
			if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text != "New"
			 && mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text != "Del"
			 && mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text !=" ") {
				mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text = "*";
			}
			// _UpdateFlg records the pending grid change for ConfMovePanel; editFlag is cleared
			// because the controls now match the grid.
			_UpdateFlg = true;
			editFlag = false;
		}

		/// <summary>
		/// ラジオチェンジ時
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		public virtual void BaseForm_CheckedChanged(object sender, EventArgs e) {
			int re;
			RadioButton rdo =(RadioButton)sender;
			// EventOk is false while the code checks a radio back below, so that change is ignored
			// here.
			if(!EventOk) {
				return ;
			}
			// A switch raises CheckedChanged on both radios; acting only on DispOnlyRadio's event
			// reloads once.
			if(rdo.Name == "DispOnlyRadio") {
				if(ConfMovePanel()) {
					// ReadData reads the mode from the radios again through GetListData, so the
					// reload shows the grid and buttons for the new mode.
					ReadData();
					DispData(_RestSpreadIdx);
					_UpdateFlg = false;
					EventOk = true;
				} else {
					// On cancel the radio for the mode still held in _CurrentMode is checked back,
					// with events off so this does not prompt a second time.
					EventOk = false;
					if(_CurrentMode == MODE_EDITLIST) {
						re = SearchIndexRadio("ModeRadio");
						if(re >= 0) {
							myRadio[re].Checked = true;
						}
					} else {
						re = SearchIndexRadio("DispOnlyRadio");
						if(re >= 0) {
							myRadio[re].Checked = true;
						}
					}
					EventOk = true;
				}
			}
		}
		
		/// <summary>
		/// New_Clickイベント処理
		/// </summary>
		public override void New_Click(object sender, EventArgs e) {
			// Unapplied control edits must be confirmed as discarded first, because the simulated
			// click below reloads the controls.
			if(!ConfInputChange()) {
				return ;
			}
			// The new record is inserted at grid row 0, marked "New", selected, and loaded into
			// the controls by a simulated click.
			AddSpreadRow(_RestSpreadIdx, 0, 1, DataBufName);
			mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[0,0].Text = "New";
			mySpread[_RestSpreadIdx].ActiveSheet.AddSelection(0, 0, 1, mySpread[_RestSpreadIdx].ActiveSheet.ColumnCount);
			mySpread_CellClick(mySpread[_RestSpreadIdx], new FarPoint.Win.Spread.CellClickEventArgs(null,0, 0, 0, 0, MouseButtons.Right, false, false));
			// Set so that a mode switch asks before dropping the unsaved row.
			_UpdateFlg = true;
		}

		/// <summary>
		/// Delete_Clickイベント処理
		/// </summary>
		public override void Delete_Click(object sender, EventArgs e) {
			try{
				// Nothing leaves the database here; the row only gets the "Del" mark and is
				// deleted when saved.
				if(MessageBox.Show("「登録」ボタンをクリックすると実際に削除されます。" +
					"削除しても宜しいですか？", "削除確認", MessageBoxButtons.YesNo) == DialogResult.Yes) {
					DeleteExec();
					editFlag = true;
				}
			}catch(Exception ex) {
				// Any exception from the delete path is shown in a message and not rethrown.
				MessageBox.Show("エラーが発生 " + ex.Message);
			}
		}

		/// <summary>
		/// 削除処理を行います
		/// </summary>
		/// <param name="dr">データ行情報</param>
		/// <returns>処理フラグ OK:true NG:false</returns>
		public override bool DeleteExecFunc(DataRow dr) {
			// The passed DataRow is not used. The grid's selected row is marked "Del", which also
			// stops mySpread_CellClick from loading it.
			int row = GetSelectRow(_RestSpreadIdx);
			mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text = "Del";
			editFlag = true;
			return true;
		}

		/// <summary>
		/// 更新を行う
		/// </summary>
		/// <returns>true:成功 false:失敗</returns>
		public override bool SaveExecFunc() {
			// Counts the rows actually queued; zero means there is nothing to send and no batch is
			// run.
			int execCnt = 0;
			int idIndex = -1;
			DataSet ds = new DataSet();
			if(DataBuf == null) {
				DataBuf = new DataSet();
			}
			// When the buffer table is missing or has no rows, it is rebuilt from SpreadMem's
			// layout so the three clones below have the field columns.
			if(!DataBuf.Tables.Contains(DataBufName) || DataBuf.Tables[DataBufName].Rows.Count == 0) {
				if(DataBuf.Tables.Contains(DataBufName)) {
					DataBuf.Tables.Remove(DataBuf.Tables[DataBufName]);
				}
				DataTable basedt = SpreadMem[_RestSpreadIdx].CreateBufTbl();
				basedt.TableName = DataBufName;
				DataBuf.Tables.Add(basedt);
			}
			DataTable insertdt;
			// Clone copies only the schema, so each table starts empty with the buffer's columns
			// and is told apart by its name.
			insertdt = DataBuf.Tables[DataBufName].Clone();
			insertdt.TableName = "Insert";
			DataTable deletedt;
			deletedt = DataBuf.Tables[DataBufName].Clone();
			deletedt.TableName = "Delete";
			DataTable updatedt;
			updatedt = DataBuf.Tables[DataBufName].Clone();
			updatedt.TableName = "Update";
			// The column headed "ID" holds the key used to decide whether a "Del" row exists in
			// the database.
			for(int i=0; i<mySpread[_RestSpreadIdx].ActiveSheet.ColumnHeader.Columns.Count; i++) {
				if(mySpread[_RestSpreadIdx].ActiveSheet.ColumnHeader.Cells[0, i].Text == "ID") {
					idIndex = i;
					break;
				}
			}
			int row = 0;
			// Each record spans FormHeight grid rows, so only each record's first row is read for
			// its mark; e.g. with FormHeight 2, rows 0, 2 and 4 are visited.
			while(row < mySpread[_RestSpreadIdx].ActiveSheet.Rows.Count) {	//spreadのレコード数分ループ
				if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text == "*") {
					// Any failed check aborts the whole save before any table is sent; req 0 also
					// requires an ID on updated rows.
					if(!CheckSpreadMem(row, 0, _RestSpreadIdx)) {
						return false;
					}
					SetSpreadMem(ref updatedt, row, _RestSpreadIdx);
					execCnt ++;
				} else if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text == "New") {
					if(!CheckSpreadMem(row, 1, _RestSpreadIdx)) {
						return false;
					}
					SetSpreadMem(ref insertdt, row, _RestSpreadIdx);
					execCnt ++;
				} else if(mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[row,0].Text == "Del") {
					// A "Del" row without an ID was never saved, so it is dropped without being
					// queued. Rows marked " " or left unmarked match no branch and are not
					// written.
					if(idIndex >= 0 && mySpread[_RestSpreadIdx].ActiveSheet.Cells[row, idIndex].Value != null
						 && mySpread[_RestSpreadIdx].ActiveSheet.Cells[row, idIndex].Text != "") {
						SetSpreadMem(ref deletedt, row, _RestSpreadIdx);
						execCnt ++;
					}
				}
				row += (int)SpreadMem[_RestSpreadIdx].FormHeight;	//次の行へ
			}
			if(execCnt == 0) {
				MessageBox.Show("登録するデータがありません。");
				return false;
			}
			// Tables are added in the order Update, Insert, Delete, and ExecDb passes the whole
			// set in one call.
			ds.Tables.Add(updatedt);
			ds.Tables.Add(insertdt);
			ds.Tables.Add(deletedt);
			return ExecDb(ds);
		}

		/// <summary>
		/// DB更新処理を行います
		/// </summary>
		/// <param name="saveSet">更新データ行情報</param>
		/// <returns>処理フラグ OK:true False:false</returns>
		public virtual bool ExecDb(DataSet saveSet) {
			bool restFlg = true;
			// The batch runs with the current user name and authority; on failure the grid keeps
			// its marks so the save can be repeated.
			restFlg = SpreadMem[_RestSpreadIdx].UpdateMasterDataBatch(saveSet, userName, userAuth);
			if(!restFlg) {
				restFlg = false;
				MessageBox.Show("データの更新に失敗しました。");
			} else {	//全て成功
				// After success the grid is rebuilt from the database, which clears every row
				// mark, and the pending-change flag is reset.
				ReadData();
				DispData(_RestSpreadIdx);
				_UpdateFlg = false;
			}
			return restFlg;
		}
		
		/// <summary>
		/// Builds one DataRow from a record's grid cells. Only fields with a same-named column in
		/// dt and a DataPosX of at least 1 are filled; null or empty cells become DBNull and others
		/// keep the cell's value. The row is then appended to dt.
		/// </summary>
		private void SetSpreadMem(ref DataTable dt, int row, int idx) {	//Spread→メモリ
			int spos;
			int pos;
			int kCnt;
			DataRow dr = dt.NewRow();
			for(kCnt = 0; kCnt < SpreadMem[idx].ObjNum; kCnt ++) {	
				if(dt.Columns.Contains(SpreadMem[idx][kCnt].Id)) {	//スプレッドの行をtableにそのままコピー
					spos = (int)SpreadMem[idx][kCnt].DataPosX -1;
					if(spos >=0) {
						pos = row + (int)SpreadMem[idx][kCnt].DataPosY -1;
						if(mySpread[idx].ActiveSheet.Cells[pos, spos].Value == null
						 || mySpread[idx].ActiveSheet.Cells[pos, spos].Value.ToString() == "") {
							dr[SpreadMem[idx][kCnt].Id] = DBNull.Value;
						} else {
							dr[SpreadMem[idx][kCnt].Id] = mySpread[idx].ActiveSheet.Cells[pos, spos].Value;
						}
					}
				}
			}
			dt.Rows.Add(dr);
			return ;
		}
		/// <summary>
		/// req 0 means an updated row and req 1 a new row; the result is false at the first field
		/// that fails, and fields with DataPosX below 1 are skipped.
		/// </summary>
		private bool CheckSpreadMem(int row, int req, int idx) {
			int spos;
			int pos;
			int kCnt;
			string id;
			// Every text and date field is checked, and the first that fails decides the result;
			// the ID field is checked only on updates.
			for(kCnt = 0; kCnt < SpreadMem[idx].ObjNum; kCnt ++) {	//次に属性データ内の桁数だけチェック
				spos = (int)SpreadMem[idx][kCnt].DataPosX -1;
				if(spos >=0) {
					pos = row + (int)SpreadMem[idx][kCnt].DataPosY -1;
					// The Id is compared in upper case, so a field named "id" or "Id" also counts
					// as the key.
					id = SpreadMem[idx][kCnt].Id.ToUpper();
					if(id == "ID" && req == 0) {
						if(mySpread[idx].ActiveSheet.Cells[pos,spos].Value == null
						 || mySpread[idx].ActiveSheet.Cells[pos,spos].Value.ToString() == "")	{
							MessageBox.Show("IDが設定されていないデータを変更することはできません。");
							return false;
						}
					} else {
						if(SpreadMem[idx][kCnt].ObjectType == OBJ_TEXT) {
							if(!CheckEachTxt(SpreadMem[idx][kCnt], mySpread[_RestSpreadIdx].ActiveSheet.Cells[pos,spos].Value)) {
								return false;
							}
						} else if(SpreadMem[idx][kCnt].ObjectType == OBJ_TIMEPICKER) {
							if(!CheckEachTime(SpreadMem[idx][kCnt], mySpread[idx].ActiveSheet.Cells[pos, spos].Value)) {
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// リスト情報を取得するメソッド
		/// </summary>
		public virtual void GetListData() {
			// A reload replaces what the controls show, so editFlag is cleared at the start.
			editFlag = false;
			int rad = SearchIndexRadio("DispOnlyRadio");
			int rad2 = SearchIndexRadio("ModeRadio");
			int mode = -2;
			// The mode is display-only only when DispOnlyRadio exists and is checked; in every
			// other case, including no radio found, it is edit mode.
			if(rad >= 0) {
				if(myRadio[rad].Checked) {
					mode = MODE_DISPONLY;
				}
			}
			if(mode == MODE_DISPONLY) {
				_CurrentMode = MODE_DISPONLY;
			} else {
				_CurrentMode = MODE_EDITLIST;
			}
			// EventOk stays false through the load, and DispData turns it back on.
			EventOk = false;
			DataSet ds =  GetDbData();
			// With no result, an empty buffer table is created and the grid cleared, so
			// CheckDatabuf then reports no data.
			if(ds== null) {
				AddDataBuf(DataBufName);
				mySpread[_RestSpreadIdx].ActiveSheet.Rows.Count = 0;
				return;
			}
			// Only the first result table is kept; it is renamed to DataBufName and a copy
			// replaces the previous buffer table.
			ds.Tables[0].TableName = DataBufName;
			if(DataBuf.Tables.Contains(DataBufName)) {
				DataBuf.Tables.Remove(DataBuf.Tables[DataBufName]);
			}
			DataBuf.Tables.Add(ds.Tables[0].Copy());
			_errPoint = "EEBaseForm.GetCode";
			_errPoint = "";
		}
		/// <summary>
		/// データベースから取得を行います。
		/// </summary>
		/// <returns>検索結果</returns>
		public virtual DataSet GetDbData() {
			DataSet ds = null;
			// Returns null without a layout or a valid spread index, and GetListData treats that
			// as an empty result.
			if(SpreadMem != null && _RestSpreadIdx >= 0) {
				ds = defCls.ReadDataCom(GetStat(), SpreadMem[_RestSpreadIdx].Id, userAuth);
			}
			return ds;
		}
		/// <summary>
		/// 一覧へデータセットから表示を行います
		/// </summary>
		/// <param name="idx">Spread/Formのindex</param>
		public virtual void DispData(int idx) {
			// The grid is cleared first, so an empty buffer leaves no stale rows shown.
			EventOk = false;
			mySpread[idx].ActiveSheet.Rows.Count = 0;
			if(CheckDatabuf()) {
				DispSearchData(idx,DataBufName);
			}
			// Edit mode enables New, Copy, Save and Apply, and display-only mode disables all
			// four.
			if(_CurrentMode == MODE_EDITLIST) {
				bool blEnabled = true;
				ChangeBtn(blEnabled,"NewBtn", "CopyBtn","SaveBtn","ApplyBtn");
			} else {
				bool blEnabled = false;
				ChangeBtn(blEnabled,"NewBtn", "CopyBtn","SaveBtn","ApplyBtn");
			}
			// EventOk must be true before the simulated click, because mySpread_CellClick returns
			// at once otherwise.
			EventOk = true;
			// The previously selected record is loaded into the controls again; with no selection
			// row 0 is used, which loads nothing when the grid is empty.
			int selRow = GetSelectRow(idx);
			if(selRow >=0) {
				mySpread[idx].ActiveSheet.AddSelection(selRow, 0, 1, mySpread[idx].ActiveSheet.ColumnCount);
				mySpread_CellClick(mySpread[idx], new FarPoint.Win.Spread.CellClickEventArgs(null,selRow, 0, 0, 0, MouseButtons.Right,false,false));
			} else {
				mySpread[idx].ActiveSheet.AddSelection(0, 0, 1, mySpread[idx].ActiveSheet.ColumnCount);
				mySpread_CellClick(mySpread[idx], new FarPoint.Win.Spread.CellClickEventArgs(null, 0, 0, 0, 0, MouseButtons.Right,false,false));
			}
		}
		/// <summary>
		/// Buttons whose names are not found on the form are skipped.
		/// </summary>
		private void ChangeBtn(bool blEnabeld, params string[] btnname) {
			for(int i=0; i< btnname.Length; i++) {
				int btnIdx = SearchIndexBtn(btnname[i]);
				if(btnIdx >= 0) {
					myButtons[btnIdx].Enabled = blEnabeld;
				}
			}
		}
		/// <summary>
		///スプレッド列（レコード番号）からデータセットのインデックスを見つける。
		/// </summary>
		/// <param name="row">一覧のrow</param>
		/// <returns>一覧から何番レコードかの返答</returns>
		public virtual int SearchDataPos(int row) {
			int ret;
			int i;
			string sp0_1;
			// Returns -1 when the buffer is empty, the column-0 cell of the first spread is empty,
			// or no buffer row has that ID; otherwise the 0-based position of the first matching
			// buffer row.
			ret = -1;
			if(!CheckDatabuf()) {
				return ret;
			}
			if(mySpread.Length > 0) {
				sp0_1 = mySpread[0].ActiveSheet.Cells[row, 0].Value.ToString();
				if(sp0_1 != "") {
					i = 0;
					foreach(DataRow dr  in DataBuf.Tables[DataBufName].Rows) {
						if(sp0_1 == dr["ID"].ToString()) {
							ret = i;
							break;
						}
						i++;
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// データバッファがセットされているか
		/// </summary>
		/// <returns></returns>
		public bool CheckDatabuf() {
			// All three cases return false: no DataSet, no table named DataBufName (the Tables
			// indexer gives null for it), or a table with no rows.
			if(DataBuf ==null) {
				return false; 
			}
			if(DataBuf.Tables[DataBufName] == null) {
				return false;
			}
			if( DataBuf.Tables[DataBufName].Rows.Count == 0){
				return false;
			}
			return true;
		}
		/// <summary>
		/// スプレッドCellClickは編集・削除のイベント処理
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">e</param>
		public override void mySpread_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e) {
			int i;
			int idx;
			int row;
			int dataRow;
			int col;
			FarPoint.Win.Spread.FpSpread sp1;
			sp1 = (FarPoint.Win.Spread.FpSpread)sender;
			// Setting control values below can raise their own events, so EventOk is turned off
			// until the end to keep handlers from re-entering.
			if(!EventOk) {
				return ;
			}
			EventOk = false;
			row = e.Row;
			// A click past the last row (or on an empty grid) loads nothing.
			if(sp1.ActiveSheet.Rows.Count <= row) {
				EventOk = true;
				return ;
			}
			if(row >= 0) {
				// Moving to another record asks before discarding control edits; on cancel the
				// click is cancelled and the controls keep their values.
				if(!ConfInputChange()) {
					e.Cancel = true;
					EventOk = true;
					return ;
				}
				// Rows marked "Del" are not loaded into the controls.
				if(sp1.ActiveSheet.RowHeader.Cells[row, 0].Text == "Del") {
					EventOk = true;
					return ;
				}
				// The clicked row index becomes the record's first grid row; e.g. with FormHeight
				// 2, clicked row 3 gives grid row 6.
				row =row * (int)SpreadMem[_RestSpreadIdx].FormHeight;
				_CurrentRow = row;
				for(i = 0; i < SpreadMem[_RestSpreadIdx].ObjNum; i++) {	//一覧の項目data別にオブジェクトの定義情報のdataを見る
					idx = SearchIndex(SpreadMem[_RestSpreadIdx][i].Id);
					if(idx >= 0) {
						dataRow = row +(int)SpreadMem[_RestSpreadIdx][i].DataPosY-1;
						col = (int)SpreadMem[_RestSpreadIdx][i].DataPosX -1;
						if(defCls[idx].ObjectType == OBJ_TIMEPICKER) {
							int pi = SearchIndexPicker(SpreadMem[_RestSpreadIdx][i].Id);
							if(pi >= 0) {
								if(mySpread[_RestSpreadIdx].ActiveSheet.Cells[dataRow, col].Value == null
								 || mySpread[_RestSpreadIdx].ActiveSheet.Cells[dataRow, col].Value.ToString() == "") {
									// An empty cell clears the picker.
									myTimePicker[pi].Value = null;
								} else {
									myTimePicker[pi].Value = sp1.ActiveSheet.Cells[dataRow, col].Value;
								}
								// Display-only mode disables the control; in edit mode only
								// DATA_PARTS fields are enabled, and other fields keep their
								// current state. Text and combo controls follow the same rule.
								if(_CurrentMode == MODE_DISPONLY) {
									myTimePicker[pi].Enabled = false;
								} else if(defCls[idx].DataType == DATA_PARTS) {	//Partsならばアップデートできる
									myTimePicker[pi].Enabled = true;
								}
							}
						} else if(defCls[idx].ObjectType == OBJ_TEXT) {
							int ii =SearchIndexTxt(SpreadMem[_RestSpreadIdx][i].Id);
							if(ii >= 0) {
								if(mySpread[_RestSpreadIdx].ActiveSheet.Cells[dataRow, col].Value == null) {
									myText[ii].Text = "";
								} else {
									myText[ii].Text = sp1.ActiveSheet.Cells[dataRow, col].Value.ToString();
								}
								// The code becomes read-only once a saved record has one, so saved
								// codes cannot change; for "New" rows or empty codes it is
								// editable in edit mode, and otherwise left as it was.
								if(myText[ii].Name=="CodeTxt") {
									if(myText[ii].Text != ""
									 && mySpread[_RestSpreadIdx].ActiveSheet.RowHeader.Cells[dataRow, 0].Text != "New") {
										myText[ii].ReadOnly = true;
									} else if(_CurrentMode == MODE_EDITLIST){
										myText[ii].ReadOnly = false;
									}
								} else if(_CurrentMode == MODE_DISPONLY) {
									myText[ii].ReadOnly = true;
								} else if(defCls[idx].DataType == DATA_PARTS) {	//Partsならばアップデートできる
									myText[ii].ReadOnly = false;
								}
							}
						} else if(defCls[idx].ObjectType == OBJ_COMBO) {
							int ii2 =SearchIndexCmb(SpreadMem[_RestSpreadIdx][i].Id);
							if(ii2 >= 0) {
								// A stored value is matched through SelectedValue, and an empty
								// cell clears the selection with SelectedIndex -1.
								if(sp1.ActiveSheet.Cells[dataRow, col].Value != null
								 && sp1.ActiveSheet.Cells[dataRow, col].Value.ToString() != "") {
									myCombo[ii2].SelectedValue = sp1.ActiveSheet.Cells[dataRow, col].Value.ToString();
								} else {
									myCombo[ii2].SelectedIndex = -1;
								}
								if(_CurrentMode == MODE_DISPONLY) {
									myCombo[ii2].Enabled = false;
								} else if(defCls[idx].DataType == DATA_PARTS) {	//Partsならばアップデートできる
									myCombo[ii2].Enabled = true;
								}
							}
						}
					}
				}
			}
			EventOk = true;
		}
		/// <summary>
		/// Copy_Clickイベント処理
		/// </summary>
		public override void Copy_Click(object sender, EventArgs e) {
			int i;
			int row;
			int idIndex =0;
			try{
				// Nothing happens on an empty grid or when the user keeps the unapplied edits.
				if(mySpread[_RestSpreadIdx].ActiveSheet.Rows.Count <= 0) {
					return ;
				}
				if(!ConfInputChange()) {
					return ;
				}
				EventOk =false;
				// Layout is suspended during the insert and copy, and the finally block resumes it
				// even after an exception.
				mySpread[_RestSpreadIdx].SuspendLayout();
				row = GetSelectRow(_RestSpreadIdx);
				if(row >= 0) {
					// The selected record's first grid row; the copy is inserted right after it.
					row = row * (int)SpreadMem[_RestSpreadIdx].FormHeight;
					int pos;
					AddSpreadRow(_RestSpreadIdx, row + 1, 1, DataBufName);
					idIndex =0;
					// idIndex stays 0 when no field is named ID.
					for(i=0; i < SpreadMem[_RestSpreadIdx].ObjNum; i++) {	//ID項目のインデックスを探す
						if(SpreadMem[_RestSpreadIdx][i].Id == "ID") {
							idIndex = i;
						}
					}
					for(i = 0; i < SpreadMem[_RestSpreadIdx].ObjNum; i++) {	//ID・コード以外の項目をコピー
						pos = row + (int) SpreadMem[_RestSpreadIdx][i].DataPosY-1;
						// Each field is copied in its own grid column, which is what _CodeCol holds.
						int col = (int)SpreadMem[_RestSpreadIdx][i].DataPosX-1;
						// The ID and code are left out so the copy is a new record that needs its
						// own code; every other value is copied one record height below its
						// source.
						if(i != idIndex && col != _CodeCol) {
							mySpread[_RestSpreadIdx].ActiveSheet.Cells[pos + (int)SpreadMem[_RestSpreadIdx].FormHeight, col].Value = mySpread[0].ActiveSheet.Cells[pos, col].Value;
						}
					}
					// The "New" mark makes the copy go through the duplicate-code check in
					// Apply_Click and be inserted on save.
					mySpread[0].ActiveSheet.RowHeader.Cells[row + (int)SpreadMem[_RestSpreadIdx].FormHeight, 0].Text = "New";
				}
				_UpdateFlg = true;
				EventOk = true;
				// Selecting and clicking the copy loads it into the controls for editing.
				mySpread[_RestSpreadIdx].ActiveSheet.AddSelection(row + 1, 0, 1, mySpread[_RestSpreadIdx].ActiveSheet.ColumnCount);
				mySpread_CellClick(mySpread[_RestSpreadIdx], new FarPoint.Win.Spread.CellClickEventArgs(null,row + 1, 0, 0, 0, MouseButtons.Right, false, false));
			}catch(Exception ex) {
				MessageBox.Show("エラーが発生 " + ex.Message);
			}finally {
				mySpread[_RestSpreadIdx].ResumeLayout();
			}
		}
		/// <summary>
		/// New クリック時と一覧から表示対象項目を変える時　データが編集されたかを確認する
		/// </summary>
		/// <returns>True:処理を続行する False:キャンセルされた</returns>
		private bool ConfInputChange() {
			DialogResult res;
			_errPoint = "MastFrm.ConfMovePanel";
			// Only unapplied control edits (editFlag) prompt here; on continuing, editFlag is
			// cleared because the controls are about to be reloaded.
			if(editFlag) {
				res = MessageBox.Show("入力内容を破棄してもよろしいですか", "破棄確認", MessageBoxButtons.OKCancel);
				if(res == DialogResult.Cancel) {
					return false;
				}
			}
			editFlag = false;
			return true;
		}
		/// <summary>
		/// データセットを検索し直して見て良いか？
		/// </summary>
		/// <returns>True:検索し直しても良い False:検索し直さなくても良い</returns>
		public override bool ConfMovePanel() {
			DialogResult res;
			_errPoint = "BaseForm.ConfMovePanel";
			// Unlike ConfInputChange, applied but unsaved grid changes (_UpdateFlg) also prompt,
			// and no flag is cleared; callers reload when this returns true.
			if(editFlag || _UpdateFlg) {
				res = MessageBox.Show("編集内容を破棄してもよろしいですか", "破棄確認", MessageBoxButtons.OKCancel);
				if(res == DialogResult.Cancel) {
					return false;
				}
			}
			return true;
		}
		/// <summary>
		/// リソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose(bool disposing) {
			// The designer container is released before the base form's resources.
			if(disposing && components != null) {
				components.Dispose() ;
			}
			base.Dispose( disposing ) ;
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
