/*
 * A base for Windows Forms search screens built on BaseForm. The search button copies the
 * condition inputs into the DataBufName buffer and passes them to defCls.SearchData. The first
 * returned table is stored in DataBuf under _ResTableNmae and shown in the spread at
 * _RestSpreadIdx. Other wired buttons save that spread to Excel or write data from GetDbData2 to a
 * CSV file. Delete and screen-transition buttons need exactly one selected result row and read its
 * _ID and _Code. A transition sets nextPanelNo and closes the form, and a successful delete reruns
 * the search so the list is refreshed.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;




namespace EEControl
{
    /// <summary>
    /// フォーム共通機能を作成します。
    /// </summary>
    /// <remarks>
    /// </remarks>
	public class SearchBase : EEControl.BaseForm
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// While true, InitData switches the result spread to single-row selection; when false the
		/// spread keeps its own settings.
		/// </summary>
		public bool _SearchFlg = true;		//副表で使用している表は検索専用なので、メモデータ反映処理を飛ばす
		/// <summary>
		/// Stays -1 until InitData sets it to 0, and GetDbData2 reads nothing while it is still
		/// negative.
		/// </summary>
		public int _RestSpreadIdx = -1;		//検索表の配列番号を保存
		/// <summary>
		/// SearchExecFunc stores the result table under this name, and DeleteExec and MovePrevData
		/// look up a row in it using the index GetSelectRow derives from the spread.
		/// </summary>
		public string _ResTableNmae = "Result";  //検索結果DataTable格納用

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SearchBase()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		//旧：呼び出し時に、既にレコードを表示した状態で遷移する場合
		public virtual int StartForm( string code, string Auth,  string userName,
			EELib.Enviroment env, int frmno, ref int nextid, ref bool copyFlg, ref string ecode  )
		{
			// The buffer name is fixed to DispData here, which is the table SearchDb copies as the
			// search condition.
			DataBufName = "DispData";
			_CurrentCode = ecode;
			_CurrentId = nextid;
			// The caller's code and id are seeded first and copied back through the ref parameters
			// afterwards, so the caller receives the record chosen on this screen.
			int ret = StartForm( code,  Auth, userName, env, frmno, ref nextid, ref copyFlg);
			ecode = _CurrentCode;
			nextid = _CurrentId;
			return ret;
		}

		//================================================
		// Functions :初期化用
		//================================================
		/// <summary>
		/// 画面ボタン初期化
		/// </summary>
		/// <remarks>
		/// </remarks>
		public override void InitData()
		{
			_RestSpreadIdx = 0;
			SetEventFlag( false );
			_CurrentId = 0;

			//日付クリア
			for ( int i = 0; i < defCls.TimePickerNum; i++ )
			{
				// Each date picker is cleared to null so CheckTimeSpan finds no range until the
				// user enters one.
				myTimePicker[ i ].Value = null;
			}

			//表の設定
			if ( defCls.SpreadNum > 0 && _SearchFlg )
			{
				mySpread[ _RestSpreadIdx ].Sheets[0].OperationMode = OperationMode.SingleSelect;	//画面設計書参照
				mySpread[ _RestSpreadIdx ].Sheets[0].SelectionUnit = SelectionUnit.Row;	//画面設計書参照
			}
		}
		/// <summary>
		/// OriginalEvent画面ボタン拡張機能
		/// </summary>
		/// <remarks>
		/// </remarks>
		public override bool OriginalEvent( EEMess.FormDetailCls detail, int i )
		{
			// Three button Ids get this class's handlers. Any other Id goes to the base
			// implementation, and its result is returned unchanged.
			if ( detail.Id == "SearchBtn" )
				myButtons[ i ].Click += new EventHandler( Search_Click );
			else if ( detail.Id == "CSVOutputBtn" )
				myButtons[ i ].Click += new EventHandler( CSVOutputBtn_Click );
			else if ( detail.Id == "ResultOutBtn" )
				myButtons[ i ].Click += new EventHandler( Output_Click );
			else
				return base.OriginalEvent( detail, i );

			return true;
		}

		/// <summary>
		/// 検索結果画面での削除ボタン動作
		/// </summary>
		/// <remarks>
		/// </remarks>
		public override bool DeleteExec()
		{
			// The checks run in order: results exist, exactly one selection, then a usable row
			// index. Each failure shows a message and returns false.
			if ( DataBuf.Tables[ _ResTableNmae ] == null
				|| DataBuf.Tables[ _ResTableNmae ].Rows.Count == 0 )
			{
				MessageBox.Show( "検索データがありません。" );
				return false;
			}

			if ( GetSelectRowNum( _RestSpreadIdx ) != 1 )
			{
				MessageBox.Show( "削除したいデータを1件だけ選択してください。" );
				return false;
			}

			bool bret;
			// GetSelectRow maps the spread row to a record index in the result table, and returns
			// -1 when the spread index is out of range.
			int sidx = GetSelectRow( _RestSpreadIdx );
			if ( sidx < 0 )
			{
				MessageBox.Show( "選択されている行を取得できません。" );
				return false;
			}

			bret = DeleteExecFunc( DataBuf.Tables[ _ResTableNmae ].Rows[ sidx ] );

			// After a delete the search is rerun to refresh the list; SearchExec's own return
			// value is ignored.
			if ( bret == true )
				SearchExec();
			return bret;
		}

		/// <summary>
		/// 検索結果の出力
		/// </summary>
		/// <remarks>
		/// 
		/// </remarks>
		public virtual void Output_Click( Object sender, EventArgs e )
		{
			Button b = ( Button )sender;
			try
			{
				//	配列確認
				if ( mySpread[ _RestSpreadIdx ].Sheets[ 0 ].Rows.Count == 0 )
				{
					MessageBox.Show( "出力するデータがありません。検索を実行してください。" );
				}
				else
				{

					// An empty file name is treated as cancelled, and nothing is saved.
					string fileName = GetExcelFileName();

					if ( fileName != "" )
					{
						// Cell values are written without formulas and with the custom column
						// headers.
						mySpread[ _RestSpreadIdx ].SaveExcel( fileName,
							FarPoint.Excel.ExcelSaveFlags.NoFormulas | FarPoint.Excel.ExcelSaveFlags.SaveCustomColumnHeaders );
						MessageBox.Show( "Excelファイルに保存しました。" );
					}
				}
			}
			catch ( Exception err )
			{
				MessageBox.Show( "エラーが発生 " + err.Message );
			}
		}

		//================================================
		// Functions：入力制御用サブルーチン
		//================================================
		/// <summary>
		/// DBに対して削除を行います
		/// </summary>
		/// <remarks>
		/// DBからマスタ情報を削除する
		/// </remarks>
		public virtual bool DeleteExecFunc( DataRow dr )
		{
			//サブ帳票への遷移などは制御できない、、その場合はOverloadで
			int id;
			// No delete happens without an _ID column. Int32.Parse throws for a non-numeric value,
			// and nothing here catches it.
			if ( DataBuf.Tables[ _ResTableNmae ].Columns.Contains( "_ID" ) )
				id = Int32.Parse( dr[ "_ID" ].ToString() );
			else
				return false;

			return defCls.DeleteMasterData( id, userName );
		}

		/// <summary>
		/// 表のSelectionCountを返す
		/// </summary>
		/// <remarks>
		/// 選択した行の数を単行選択状態で調べる
		/// </remarks>
		public int GetSelectRowNum( int idx )
		{
			// An index beyond the configured spread count yields 0, which callers report as not
			// exactly one selection.
			if ( defCls.SpreadNum < idx + 1 )
				return 0;

			return mySpread[ idx ].Sheets[ 0 ].SelectionCount;
		}

		/// <summary>
		/// 表のActiveRowIndexを返す
		/// </summary>
		/// <remarks>
		/// 選択行の表行を調べる
		/// </remarks>
		public int GetSelectRow( int idx )
		{
			if ( defCls.SpreadNum < idx + 1 )
				return -1;

			// A record can span FormHeight sheet rows, so integer division turns the selection's
			// lead row into a record index. For example, with a FormHeight of 2, lead row 5 gives
			// 5 / 2 = 2.
			return (int)( mySpread[ idx ].ActiveSheet.Models.Selection.LeadRow / SpreadMem[ idx ].FormHeight );
		}

		//================================================
		// Functions 画面ボタン機能
		//================================================
		/// <summary>
		/// 検索ボタン動作
		/// </summary>
		/// <remarks>
		/// </remarks>
		public virtual void Search_Click(Object sender, EventArgs e)
		{
			try
			{
				SearchExec();
			}
			catch ( Exception err )
			{
				MessageBox.Show( "エラーが発生 " + err.Message );
			}
		}
		//================================================
		// Function FW Global
		//================================================
		/// <summary>
		/// 新規画面ボタン動作
		/// </summary>
		/// <remarks>
		/// </remarks>
		public override void New_Click( Object sender, EventArgs e )
		{
			// The button is routed through myButtons_Click, which clears the current code and id
			// for NewBtn.
			myButtons_Click( sender, e );
		}

		//================================================
		// Function　検索実行
		//================================================
		/// <summary>
		/// 検索を実行する
		/// </summary>
		/// <remarks>
		/// 条件部のチェック、DBの検索
		/// </remarks>
		public virtual bool SearchExec()
		{
			// A failed CheckExec ends quietly with true, while a failed required-field check
			// returns false.
			if ( CheckExec() == false )
				return true;

			int inputno;
			// Inputs are copied into the buffer first, because both CheckNeedsData and SearchDb
			// read from it.
			SetData( out inputno, 0 );

			//検索の必須チェック
			if ( CheckNeedsData() == false )
				return false;

			SearchExecFunc();
			return true;
		}

		/// <summary>
		/// DBに対して検索を行います
		/// </summary>
		/// <remarks>
		/// ユーザ定義画面ではオーバーロードは必須
		/// </remarks>
		public virtual DataSet SearchDb()
		{
			DataSet dset = new DataSet();
			// A copy is added because a DataTable can belong to only one DataSet, and adding the
			// buffer's own table would throw.
			dset.Tables.Add( DataBuf.Tables[ DataBufName ].Copy() );
			return defCls.SearchData( dset, SpreadMem[_RestSpreadIdx], userAuth);
		}

		/// <summary>
		/// 検索を実行します
		/// </summary>
		/// <remarks>
		/// 実行するSearchDb()に応じて作り分ける
		/// </remarks>
		public virtual void SearchExecFunc()
		{
			DataSet dset = SearchDb();
			if ( dset != null )
			{
				// The copy keeps the TableName of SearchData's first table, so later lookups by
				// _ResTableNmae find it only when that name matches.
				if ( DataBuf.Tables.Contains( _ResTableNmae ) == true )
					DataBuf.Tables.Remove( _ResTableNmae );
				DataBuf.Tables.Add( dset.Tables[ 0 ].Copy() );

				// A null DataSet and an empty table both show the no-match message and clear the
				// spread, but an empty table is still stored in the buffer.
				if ( dset.Tables[ 0 ].Rows.Count > 0 )
					DispSearchData( _RestSpreadIdx, _ResTableNmae );	//画面に表示
				else		//対象データ数ゼロ
				{
					MessageBox.Show( "条件に一致するデータはありませんでした。" );
					SpreadClear( _RestSpreadIdx );
				}
			}
			else
			{
				MessageBox.Show( "条件に一致するデータはありませんでした。" );
				SpreadClear( _RestSpreadIdx );
			}
		}


		/// <summary>
		/// Returns true on every path, including errors, so myButtons_Click never reaches its
		/// confirmation loop for the buttons routed here.
		/// </summary>
		public virtual bool MovePrevData( Button btn )
		{
			//検索結果を格納したすべてのテーブルを確認、選択している行のRowIDを取得する
			try
			{
				//表示データが1件でなければ遷移不可
				if ( DataBuf == null || DataBuf.Tables.Contains( _ResTableNmae ) == false
					|| DataBuf.Tables[ _ResTableNmae ] == null
					|| DataBuf.Tables[ _ResTableNmae ].Rows.Count == 0 )
				{
					MessageBox.Show( "検索データがありません。" );
					return true;
				}

				if ( GetSelectRowNum( _RestSpreadIdx ) != 1 )
				{
					MessageBox.Show( "表示したいデータを1件だけ選択してください。" );
					return true;
				}

				int sidx = GetSelectRow( _RestSpreadIdx );
				if ( sidx < 0 )
				{
					MessageBox.Show( "選択されている行を取得できません。" );
					return true;
				}

				
				// If a column is missing, the previous _CurrentId or _CurrentCode is left as it
				// was.
				if ( DataBuf.Tables[ _ResTableNmae ].Columns.Contains( "_ID" ) == true )
					_CurrentId = Int32.Parse( DataBuf.Tables[ _ResTableNmae ].Rows[ sidx ][ "_ID" ].ToString() );
				if ( DataBuf.Tables[ _ResTableNmae ].Columns.Contains( "_Code" ) == true )
					_CurrentCode = DataBuf.Tables[ _ResTableNmae ].Rows[ sidx ][ "_Code" ].ToString();

				// A matching button with a nonzero InputRestrict closes the form without the
				// ConfMovePanel prompt, and that InputRestrict becomes the next panel number.
				for ( int i = 0; i < defCls.ButtonNum; i++ )
				{
					if ( btn.Name == defCls[ EEMess.FormDefCls.cButtonType, i ].Id && defCls[ EEMess.FormDefCls.cButtonType, i ].InputRestrict != 0 )		//入力中データ破棄のダイアログを出さない
					{
						nextPanelNo = defCls[ EEMess.FormDefCls.cButtonType, i ].InputRestrict;
						this.Close();
					}
				}
				return true;
			}
			catch ( Exception err )
			{
				MessageBox.Show( "エラーが発生 " + err.Message );
				return true;

			}
		}

		/// <summary>
		/// 表ソートイベント (SPSearch用)
		/// </summary>
		/// <remarks>
		/// ソート時はデフォルトの選択状態が解除れる(エラーで途中でとまる)ので、強制的にもう一度選択させる
		/// </remarks>
		public override void mySpread_Sort( object sender, AutoSortedColumnEventArgs e )
		{
			//ソート後の項目を再度設定する
			mySpread_CellClick( mySpread[ _RestSpreadIdx ], new CellClickEventArgs( null, 0, 0, 0, 0, MouseButtons.Right, false, false ) );
		}
		//================================================
		// 各ボタンクリック 処理
		//================================================
		/// <summary>
		/// ボタン：何らかの遷移が発生
		/// </summary>
		/// <remarks>
		/// </remarks>
		public override void myButtons_Click(Object sender, EventArgs e)
		{
			Button b = (Button)sender;
			int i;
			bool bret = false;

			try
			{
				//メニュー遷移以外は選択しているレコードのIDを保存する
				if ( b.Name != "NewBtn" && b.Name != "MenuMoveBtn" )
					bret = MovePrevData( b );				//MenuMoveBtn以外はResultTableからコードとIDを取得して遷移がある
				else if ( b.Name == "NewBtn" )		//新規登録はIDとコードをクリア
				{
					// A new record starts with an empty code and id 0, so the next screen opens
					// blank.
					_CurrentCode = "";
					_CurrentId = 0;
				}

				// Because MovePrevData always returns true, only NewBtn and MenuMoveBtn get here
				// with false.
				if ( bret == false )
				{
					for ( i = 0; i < defCls.ButtonNum; i++ )
					{
						if ( b.Name == defCls[ EEMess.FormDefCls.cButtonType, i ].Id && defCls[ EEMess.FormDefCls.cButtonType, i ].InputRestrict != 0 )		//入力中データ破棄のダイアログを出さない
						{
							// The transition happens only after ConfMovePanel agrees, and the
							// first matching button ends the loop.
							if ( ConfMovePanel() == true )
							{
								nextPanelNo = defCls[ EEMess.FormDefCls.cButtonType, i ].InputRestrict;
								this.Close();
								break;
							}
						}
					}
				}
			}
			catch ( Exception err )
			{
				MessageBox.Show( "エラーが発生 " + err.Message );
			}
		}

		//================================================
		// Functions 入力制御用サブルーチン
		//================================================
		/// <summary>
		/// 日付の範囲指定不備チェック
		/// </summary>
		/// <remarks>
		/// 開始終了日付を比較して、入力値が不正であれば指定された文言で警告を出す
		/// </remarks>
		public bool CheckTimeSpan( string name1, string name2)
		{
			//DateTimePickerの配列番号
			int idx1 = SearchIndexPicker( name1 );
			// A picker name that is not found skips the check and counts as valid.
			if ( idx1 < 0 )
				return true;

			int idx2 = SearchIndexPicker( name2 );
			if ( idx2 < 0 )
				return true;

			DateTime s, e;
			// The range is compared only when both pickers have a value and both parse as dates.
			if ( myTimePicker[ idx1 ].Value != null && myTimePicker[ idx2 ].Value != null
				&& DateTime.TryParse( myTimePicker[ idx1 ].Value.ToString(), out s )
				&& DateTime.TryParse( myTimePicker[ idx2 ].Value.ToString(), out e ) )		//開始と終了指定があるかどうか確認
			{
				// A start later than the end warns using the first picker's name, while equal
				// dates pass.
				if ( s > e )
				{
					MessageBox.Show( myTimePicker[ idx1 ].Name + "は開始<=終了となるように設定してください。" );
					return false;
				}
			}
			return true;		//対象ではない
		}

		// Functions -csv入力-------------------------------
		/// <summary>
		/// csv取込フォルダ選択処理
		/// </summary>
		/// <remarks>
		/// csv取込ボタンの選択時処理
		/// </remarks>
		public virtual void CsvReg_Click( Object sender, EventArgs e )
		{
			if ( mySpread.Length == 0 )
				return;

			string path1 = GetFileName( "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*" );

			// The file is loaded into the first spread whatever _RestSpreadIdx holds, using CRLF
			// as the row separator and commas between columns.
			if ( path1 != "" )
				mySpread[ 0 ].ActiveSheet.LoadTextFile( path1, false,
					IncludeHeaders.BothCustomOnly, "\r\n", ",", "" );
		}
		/// <summary>
		/// CSV出力時のDB取得
		/// </summary>
		/// <remarks>
		/// 画面ごとにDBからデータを取得する必要があるので、デフォルト画面の場合はNULL
		/// </remarks>
		public virtual DataSet GetDbData2()
		{
			// Stays null when SpreadMem is missing or the result index is negative, and
			// CSVOutputBtn_Click then reports failure.
			DataSet dset = null;
			//全件出力する場合の処理->デフォルトの場合
			if ( SpreadMem != null && _RestSpreadIdx >= 0 )
				dset = defCls.ReadDataComAll( GetStat(), SpreadMem[ _RestSpreadIdx ].Id, userAuth );
			return dset;
		}
		//CSVOutputBtn_Click
		public virtual void CSVOutputBtn_Click( Object sender, EventArgs e )
		{
			bool bret = false;
			string filePath = GetFileName( "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*" );
			if ( filePath == "" )
				return;

			try
			{
				DataSet dset = GetDbData2();

				if ( dset != null )
				{
					// The ImportDac object is disposed by the using block, and the result of
					// ImportData alone decides which message is shown.
					using ( EEMess.ImportDac imp = new EEMess.ImportDac( envCls ) )
						bret = imp.ImportData( filePath, dset.Tables[ 0 ] );
				}

				if ( bret == true )
					MessageBox.Show( "CSVファイルに出力しました。" );
				else
					MessageBox.Show( "CSVファイルの出力に失敗しました。" );
			}
			catch ( Exception err )
			{
				// Unlike the other handlers, an exception here is only logged through OutputLog
				// and shows no message box.
				OutputLog( err.Message, "" );
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, and the base class
			// always gets its turn.
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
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

	}

}
