/*
 * Drives the employee screens end to end against the seeded database. Each test passes its body to
 * Ui, which runs it on its own STA thread, builds a screen with Open as the start form would, then
 * calls the screen's handlers directly. It then checks controls, grid rows, database rows and the
 * message texts gathered in Msgs. A timer closes message boxes so that modal prompts never block.
 * Env, Exec, List, Rows, Dir, PathOf and Sjis come from the DbTest base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using EEControl;
using EEMess;
using EEmpMng;
using FarPoint.Win.Spread;
using Xunit;

namespace EETests
{
	/// <summary>
	/// With parallelization disabled, this collection's tests never run alongside other test
	/// collections, so only one UI thread at a time opens forms.
	/// </summary>
	[CollectionDefinition("UI", DisableParallelization = true)]
	public class UiCollection { }

	/// <summary>
	/// The screen framework on the seeded definitions: each screen is built as StartForm builds it,
	/// but shown modeless (Load makes DataBuf, Shown runs InitData) and driven through its handlers.
	/// </summary>
	[Collection("UI")]
	public class ScreenTests : DbTest
	{
		/// <summary>Texts of the message boxes shown (and closed) during Ui.</summary>
		readonly List<string> Msgs = new List<string>();

		/// <summary>
		/// Runs body on its own STA thread. A timer closes every message box, keeping its text in
		/// Msgs; forms left open are closed afterwards without their discard prompt.
		/// </summary>
		void Ui(Action body)
		{
			// The exception is kept inside the thread and rethrown after Join, so a failing
			// assertion in body fails the test on the calling thread.
			Exception err = null;
			var thread = new Thread(() =>
			{
				// A Windows Forms timer ticks only while this thread pumps messages. A blocking
				// message box pumps them, so the tick can close boxes that a screen is still
				// waiting on.
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (s, e) =>
				{
					// The list is copied first because Close removes forms from
					// Application.OpenForms while the loop runs. The private msgbox_text field is
					// read when it exists; otherwise the window caption is used.
					foreach (Form m in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
					{
						FieldInfo text = m.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
						Msgs.Add(text != null ? (string)text.GetValue(m) : m.Text);
						m.Close();
					}
				};
				timer.Start();
				try
				{
					body();
				}
				catch (Exception ex)
				{
					err = ex;
				}
				// The list is copied again, since closing a form removes it from OpenForms.
				// nextPanelNo is set to -1 on each BaseForm before Close.
				foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
				{
					if (f is BaseForm)
					{
						((BaseForm)f).nextPanelNo = -1;
					}
					f.Close();
					f.Dispose();
				}
				timer.Dispose();
			});
			// Windows Forms controls need a single-threaded apartment. Join blocks the test until
			// body and the clean-up above have both finished.
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (err != null)
			{
				// Capture(...).Throw() rethrows with the stack trace from inside body rather than
				// from this line.
				ExceptionDispatchInfo.Capture(err).Throw();
			}
		}

		/// <summary>Screen id built from its rows like StartForm, for user 0001 (admin), shown modeless.</summary>
		T Open<T>(int id, string code = "") where T : BaseForm, new()
		{
			// code selects the record the screen opens on. The user is 0001, with admin as both
			// user and display authority.
			var f = new T { envCls = Env, userName = "0001", userAuth = "admin", dispAuth = "admin", _CurrentCode = code };
			f.defCls = new FormDefCls(Env) { Id = id };
			// This loads the definition rows of screen id for authority admin; a false return
			// means the screen cannot be built, so the test stops here.
			Assert.True(f.defCls.GetFormData(0, "admin", ""));
			// Controls are created from the rows first and then placed on the form. Show raises
			// Load and Shown, and DoEvents lets the Shown work finish before the form is returned.
			f.CreateNewControl();
			f.AddControl();
			f.Show();
			Application.DoEvents();
			return f;
		}

		/// <summary>The controls' names, sorted.</summary>
		static string Names(IEnumerable<Control> ctls) { return string.Join(",", ctls.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal)); }

		/// <summary>
		/// Every column's display text is joined with '|', so empty cells show as adjacent bars, as
		/// in "|2010年04月01日|異動|本社|営業部" for a new row with no ID.
		/// </summary>
		static string Row(SheetView sh, int r) { return string.Join("|", Enumerable.Range(0, sh.ColumnCount).Select(c => sh.Cells[r, c].Text)); }

		[Fact]
		public void ScreenIsBuiltFromItsRows()
		{
			Ui(() =>
			{
				var f = Open<EEmpMngFrm>(1000);
				Assert.Equal("社員検索", f.Text);
				Assert.Equal("Emp_Code,Emp_Name,Furigana", Names(f.myText));
				Assert.Equal("CSVOutputBtn,DeleteBtn,EmpAddrOutBtn,EmpDispBtn,EmpListOutBtn,EmpSheetOutBtn,MenuMoveBtn,NewBtn,OrgUserOutBtn,ResultOutBtn,SearchBtn", Names(f.myButtons));
				Assert.Equal("検索", f.myButtons[f.SearchIndexBtn("SearchBtn")].Text);
				// Text boxes and buttons are direct children of the form, not of a panel.
				Assert.All(f.myText.Concat<Control>(f.myButtons), c => Assert.Same(f, c.Parent));
				// the label of Emp_Code (label x 1, width 5; field x 6) stands left of its field
				int t = f.SearchIndexTxt("Emp_Code");
				Label lbl = f.localLabel[0][t];
				Assert.Same(f, lbl.Parent);
				Assert.Equal("社員コード", lbl.Text);
				// Label x 1 gives 13 and field x 6 gives 78, which fits 13 pixels per definition
				// unit: 1×13 and 6×13.
				Assert.Equal(13, lbl.Left);
				Assert.Equal(78, f.myText[t].Left);
				Assert.True(lbl.Right <= f.myText[t].Left);
				GroupBox grp = f.myGroup.Single();
				Assert.Equal("StatGrp", grp.Name);
				Assert.Equal("在籍・雇用区分", grp.Text);
				Assert.Equal("EStatChk1,EStatChk2,EStatChk3,EStatChk4,EStatChk5,EStatChk6,StatChk1,StatChk2", Names(f.myCheck.Where(c => c.Parent == grp)));
				// The eight check boxes found inside the group above are the form's only ones.
				Assert.Equal(8, f.myCheck.Length);
				Assert.Equal("正社員", f.myCheck[f.SearchIndexCheck("EStatChk1")].Text);
				FpSpread sp = f.mySpread.Single();
				Assert.Same(f, sp.Parent);
				Assert.Equal("ResultSpread", sp.Name);
				Assert.Equal("社員コード,氏名,フリガナ,入社日", string.Join(",", Enumerable.Range(0, sp.ActiveSheet.ColumnCount).Select(c => sp.ActiveSheet.ColumnHeader.Cells[0, c].Text)));

				// 2110: the code control's parts are placed from its child rows (code x 5 w 7, combo x 16 w 20, name w 0)
				var g = Open<EmpSetFrm>(2110);
				CodeControl cc = g.myCode.Single();
				Assert.Equal("BossCodeCt", cc.Name);
				Assert.Same(g, cc.Parent);
				Assert.Equal(13, cc.Left);
				// The code control keeps its widths and positions in definition units as floats,
				// unlike the pixel Left values.
				Assert.Equal(7f, cc.CodeTextWidth);
				Assert.Equal(5f, cc.CodeTextX);
				Assert.Equal("社員コード", cc.CodeLabelText);
				Assert.Equal(20f, cc.ComboWidth);
				Assert.Equal(16f, cc.ComboX);
				Assert.Equal("氏名", cc.ComboLabelText);
				// A name width of 0 is why NameTxt is hidden below.
				Assert.Equal(0f, cc.NameTextWidth);
				Assert.True(cc.Controls["CodeTxt"].Visible);
				Assert.True(cc.Controls["CodeCmb"].Visible);
				Assert.False(cc.Controls["NameTxt"].Visible);
			});
			// Msgs is read only after Ui has returned, when the UI thread has ended and can no
			// longer add to it.
			Assert.Empty(Msgs);
		}

		[Fact]
		public void SearchFillsGridAndHandsOnSelectedRow()
		{
			Ui(() =>
			{
				var f = Open<EEmpMngFrm>(1000);
				// A search with empty conditions finds the one seeded employee.
				Assert.True(f.SearchExec());
				SheetView sh = f.mySpread[0].ActiveSheet;
				Assert.Equal(1, sh.RowCount);
				// Only the first three columns are compared; the enter-date column is left out.
				Assert.Equal("0001|山田 太郎|ヤマダ タロウ", string.Join("|", Row(sh, 0).Split('|').Take(3)));
				// The whole row is selected because MovePrevData works from the selected grid row.
				sh.AddSelection(0, 0, 1, sh.ColumnCount);
				// The display button hands on the row's ID and code and sets the next panel to
				// 2110, the employee screen opened below.
				f.MovePrevData(f.myButtons[f.SearchIndexBtn("EmpDispBtn")]);
				int id = f._CurrentId;
				// List returns text, so the ID is compared as a string.
				Assert.Equal(List("SELECT ID FROM M_Emp WHERE Emp_Code='0001'"), id.ToString());
				Assert.Equal("0001", f._CurrentCode);
				Assert.Equal(2110, f.nextPanelNo);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void CheckEachTxtRefusesBadZipTelAndEmptyRequired()
		{
			Ui(() =>
			{
				var f = Open<EEBaseForm>(2140);
				FormDetailCls zip = f.defCls[f.SearchIndex("Zip")], tel = f.defCls[f.SearchIndex("TEL")], code = f.defCls[f.SearchIndex("Emp_Code")];
				// Each refusal shows one box, in the order of the expected list after Ui.
				// "123-4567" has 8 characters, over the maximum of 7. "123456x" breaks the digit
				// format, the telephone number lacks hyphens, and the empty code is required.
				Assert.False(f.CheckEachTxt(zip, "123-4567"));
				Assert.False(f.CheckEachTxt(zip, "123456x"));
				Assert.True(f.CheckEachTxt(zip, "1000001"));
				Assert.False(f.CheckEachTxt(tel, "0312345678"));
				Assert.True(f.CheckEachTxt(tel, "03-1234-5678"));
				Assert.False(f.CheckEachTxt(code, ""));
				Assert.True(f.CheckEachTxt(code, "0001"));
			});
			Assert.Equal(new[] { "郵便番号は最大7文字までにしてください。", "郵便番号はxxxxxxxの形式で指定してください。",
				"電話番号はxxx-xxx-xxxx等の形式で指定してください。", "社員コードは、必ず設定してください。" }, Msgs);
		}

		[Fact]
		public void ZipFillsAddressOnlyAfterItIsEdited()
		{
			Ui(() =>
			{
				var f = Open<EEBaseForm>(2140, "0001");
				TextBox zip = f.myText[f.SearchIndexTxt("Zip")], addr = f.myText[f.SearchIndexTxt("Address")];
				zip.Text = "5300001";
				// Setting Text from code leaves Modified false, so it is set here as typing would
				// set it.
				zip.Modified = true;
				// Leave raises Validated, which is where the zip lookup fills the address.
				Leave(zip);
				Assert.Equal("大阪府大阪市北区梅田", addr.Text);
				// the street typed after the lookup stays when the user passes through the zip again
				addr.Text += "1-2-3";
				Leave(zip);
				Assert.Equal("大阪府大阪市北区梅田1-2-3", addr.Text);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void MastFrmAppliesMarksAndSavesGridRows()
		{
			Ui(() =>
			{
				var f = Open<EEmpHistSetFrm>(2200, "0001");
				SheetView sh = f.mySpread[0].ActiveSheet;
				string seededId = List("SELECT ID FROM T_Career");
				// The seeded row shows its ID, the date in yyyy年MM月dd日 form, Stat as the text 入社,
				// an empty company name and the job.
				Assert.Equal(seededId + "|2005年04月01日|入社||総務部", Row(sh, 0));

				// The new row is inserted at the top and marked New; the seeded row moves down to
				// row 1.
				f.New_Click(null, EventArgs.Empty);
				Assert.Equal(2, sh.RowCount);
				Assert.Equal("New", sh.RowHeader.Cells[0, 0].Text);
				f.myTimePicker[f.SearchIndexPicker("EnterDate")].Value = new DateTime(2010, 4, 1);
				f.myCombo[f.SearchIndexCmb("Stat_Kbn")].SelectedValue = "20";
				f.myText[f.SearchIndexTxt("Corp_Name")].Text = "本社";
				f.myText[f.SearchIndexTxt("Job")].Text = "営業部";
				// Apply copies the edit fields into the selected new row, and value 20 is shown as
				// 異動.
				f.Apply_Click(null, EventArgs.Empty);
				Assert.Equal("|2010年04月01日|異動|本社|営業部", Row(sh, 0));
				Assert.Equal("New", sh.RowHeader.Cells[0, 0].Text);
				Assert.True(f.SaveExecFunc());
				// the date is written in the current culture's format (see the report), so it is read back by parsing
				Assert.Equal("0001|20|本社|営業部", List("SELECT Emp_Code||'|'||Stat_Kbn||'|'||Corp_Name||'|'||Job FROM T_Career WHERE Corp_Name='本社'"));
				Assert.Equal(new DateTime(2010, 4, 1), DateTime.Parse(List("SELECT EnterDate FROM T_Career WHERE Corp_Name='本社'")));
				// After saving, both rows remain and neither keeps its New mark.
				Assert.Equal(2, sh.RowCount);
				Assert.DoesNotContain("New", Enumerable.Range(0, 2).Select(r => sh.RowHeader.Cells[r, 0].Text));

				// an existing row changed and applied is marked "*" and saved as an update
				int old = Enumerable.Range(0, 2).Single(r => sh.Cells[r, 0].Text == seededId);
				sh.AddSelection(old, 0, 1, sh.ColumnCount);
				// The click loads the row into the edit fields, as the Job check below confirms.
				f.mySpread_CellClick(f.mySpread[0], new CellClickEventArgs(null, old, 0, 0, 0, MouseButtons.Left, false, false));
				Assert.Equal("総務部", f.myText[f.SearchIndexTxt("Job")].Text);
				f.myText[f.SearchIndexTxt("Job")].Text = "人事部";
				f.Apply_Click(null, EventArgs.Empty);
				Assert.Equal("*", sh.RowHeader.Cells[old, 0].Text);
				Assert.Equal("人事部", sh.Cells[old, 4].Text);
				Assert.True(f.SaveExecFunc());
				Assert.Equal("人事部", List("SELECT Job FROM T_Career WHERE ID=" + seededId));
				// A count of two shows that the second save updated a row rather than adding one.
				Assert.Equal(2, int.Parse(List("SELECT count(*) FROM T_Career")));
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void CodeControlGivesCodeAndName()
		{
			Ui(() =>
			{
				var f = Open<EmpSetFrm>(2110, "0001");
				CodeControl cc = f.myCode[f.SearchIndexCode("BossCodeCt")];
				// The control shows the boss of employee 0001 as a code together with its name.
				Assert.Equal("0001", cc.GetCode());
				Assert.Equal("山田 太郎", cc.GetName());
				// An empty code clears the name; setting a known code fills the name again from
				// its list.
				cc.SetCode("");
				Assert.Equal("", cc.GetCode());
				Assert.Equal("", cc.GetName());
				cc.SetCode("0001");
				Assert.Equal("山田 太郎", cc.GetName());
				cc.ClearCode();
				Assert.Equal("", cc.GetCode());
				Assert.Equal("", cc.GetName());
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void NewEmployeeRedrawsEmptiedDatePicker()
		{
			Ui(() =>
			{
				var f = Open<EmpSetFrm>(2110, "0001");
				NullableDateTimePicker birth = f.myTimePicker[f.SearchIndexPicker("Birth")];
				Assert.Equal(new DateTime(1980, 4, 1), birth.Value);
				bool redrawn = false;
				// The picker's Invalidated event marks that it was redrawn.
				birth.Invalidated += (s, e) => redrawn = true;
				f.New_Click(f.myButtons[f.SearchIndexBtn("NewBtn")], EventArgs.Empty);
				Assert.Null(birth.Value);
				Assert.True(redrawn);
				// back to 0001 as the code control's Yes does: the same date as before must be drawn too
				redrawn = false;
				// The same reload the code control performs restores the date that was there
				// before New emptied it.
				f.GetCodeData("0001", "BossCodeCt");
				Assert.Equal(new DateTime(1980, 4, 1), birth.Value);
				Assert.True(redrawn);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void EmployeeCopySavesAndReportsSuccess()
		{
			Ui(() =>
			{
				var f = Open<EmpSetFrm>(2110, "0001");
				// Copy keeps the loaded field values for a new record, which is then given code
				// 0003 and a new name.
				f.Copy_Click(f.myButtons[f.SearchIndexBtn("CopyBtn")], EventArgs.Empty);
				CodeControl cc = f.myCode[f.SearchIndexCode("BossCodeCt")];
				cc.SetCode("0003");
				cc.SetName("複写 太郎");
				Assert.True(f.SaveExecFunc());
				// the code the next screen is opened for
				Assert.Equal("0003", f._CurrentCode);
			});
			Assert.Empty(Msgs);
			// The saved copy is the current row (Status_Flg=1) in M_Emp and also has an M_Emp_Ext
			// row.
			Assert.Equal("複写 太郎", List("SELECT Emp_Name FROM M_Emp WHERE Emp_Code='0003' AND Status_Flg=1"));
			Assert.Equal("0003", List("SELECT Emp_Code FROM M_Emp_Ext WHERE Emp_Code='0003'"));
		}

		[Fact]
		public void OrgScreenKeepsBossAndRecordsEachTransferOnce()
		{
			// Employee 0002 is added in organization 10 and made the boss of 0001.
			Exec("INSERT INTO M_Emp (Emp_Code,Emp_Name,Stat,Emp_Stat,Status_Flg,Delete_Flg) VALUES ('0002','鈴木 一郎',0,1,1,0);" +
				"INSERT INTO M_Emp_Ext (Emp_Code,Org_Code,Status_Flg,Delete_Flg) VALUES ('0002','10',1,0);" +
				"UPDATE M_Emp_Ext SET Boss_Code='0002' WHERE Emp_Code='0001'");
			Ui(() =>
			{
				var f = Open<EEmpExtSetFrm>(2120, "0001");
				Assert.Equal("0002", f.myCombo[f.SearchIndexCmb("CodeCmb2")].SelectedValue);
				// 総務部 to 営業部, saved twice, then back to 総務部
				ComboBox org = f.myCombo[f.SearchIndexCmb("OrgNameCmbNg2")];
				org.SelectedValue = "20";
				Assert.True(f.SaveExecFunc());
				// Saving twice with the same organization must not record the transfer twice.
				Assert.True(f.SaveExecFunc());
				org.SelectedValue = "10";
				Assert.True(f.SaveExecFunc());
			});
			Assert.Empty(Msgs);
			// The first 総務部 is the seeded career row; 営業部 appears once despite two saves, then 総務部
			// again.
			Assert.Equal("総務部,営業部,総務部", List("SELECT Job FROM T_Career WHERE Emp_Code='0001' ORDER BY ID"));
		}

		[Fact]
		public void ReportIsWrittenThroughImportDacAndExcelStandIn()
		{
			Ui(() =>
			{
				// Outform is where the report text file 画面出力.txt is written.
				Env.Outform = Dir;
				var f = Open<EmpSetFrm>(2110, "0001");
				int stat;
				// as ScreenOutBtn does, without its file dialog: the buffer with combo texts (opt 1)
				Assert.True(f.SetData(out stat, 1));
				try
				{
					f.CreateExcelOut("画面出力", PathOf("out.xls"), f.DataBuf.Tables[f.DataBufName], 0);
				}
				catch (Win32Exception)
				{
					// Process.Start(excelfile) at the end: "Access denied" under Mono 6.8
				}
			});
			Assert.Empty(Msgs);
			Assert.True(File.Exists(PathOf("画面出力.txt")));
			// captions line, then one line per record; 13 fields spread over three 5-field lines of the report text
			string[] lines = File.ReadAllLines(PathOf("out.xls"), Sjis);
			Assert.Equal(2, lines.Length);
			// Caption line and value line are paired by position into one map from field name to
			// value.
			var rec = lines[0].Split('\t').Zip(lines[1].Split('\t'), (k, v) => new { k, v }).ToDictionary(p => p.k, p => p.v);
			Assert.Equal(13, rec.Count);
			Assert.Equal("0001", rec["Emp_Code"]);
			Assert.Equal("山田 太郎", rec["Emp_Name"]);
			Assert.Equal("ヤマダ タロウ", rec["Furigana"]);
			Assert.Equal("男", rec["Sex"]);
			Assert.Equal("在職", rec["Stat"]);
		}

		// ---- BaseForm: start, number fields, grid buffer ----

		[Fact]
		public void StartFormKeepsUserCodeAndName()
		{
			Ui(() =>
			{
				var f = new BaseForm();
				// The form closes itself as soon as it is shown, so StartForm returns with no user
				// input.
				f.Shown += (s, e) => f.Close();
				int id = 0;
				bool copy = false;
				f.StartForm("0001", "admin", "山田 太郎", Env, 100, ref id, ref copy);
				Assert.Equal("0001", f.userCode);
				// userName holds the display name passed in, not the authority.
				Assert.Equal("山田 太郎", f.userName);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void NumberFieldsTakeTheirBoundsAsDefined()
		{
			// 携帯電話: integer (restriction 4) 0以上で99999以下; メール: real 0.1以上で9.9以下
			Exec("INSERT INTO M_Object_Define VALUES ('TextNum',0,4,1,0,1,99999,'数値'),('TextReal',0,2,1,0.1,1,9.9,'実数');" +
				"UPDATE M_Form_Define_Sys SET Object_ID='TextNum' WHERE Form_Id=2140 AND ID='Cellphone';" +
				"UPDATE M_Form_Define_Sys SET Object_ID='TextReal' WHERE Form_Id=2140 AND ID='EMail';");
			Ui(() =>
			{
				var f = Open<EEBaseForm>(2140);
				// A maximum of 99999 gives the field five characters.
				Assert.Equal(5, f.myText[f.SearchIndexTxt("Cellphone")].MaxLength);
				FormDetailCls num = f.defCls[f.SearchIndex("Cellphone")], real = f.defCls[f.SearchIndex("EMail")];
				Assert.True(f.CheckEachTxt(num, "0"));
				Assert.True(f.CheckEachTxt(num, "99999"));
				Assert.True(f.CheckEachTxt(real, "0.1"));
				Assert.True(f.CheckEachTxt(real, "9.9"));
				// mode 0 leaves the bound itself out
				num.InputCond1 = num.InputCond3 = real.InputCond1 = real.InputCond3 = 0;
				Assert.False(f.CheckEachTxt(num, "0"));
				Assert.False(f.CheckEachTxt(num, "99999"));
				Assert.False(f.CheckEachTxt(real, "0.1"));
				Assert.False(f.CheckEachTxt(real, "9.9"));
			});
			// Each value refused in mode 0 shows one box naming the bounds as exclusive.
			Assert.Equal(new[] { "携帯電話は0より大で99999より小さいの整数で指定してください。", "携帯電話は0より大で99999より小さいの整数で指定してください。",
				"メールは0.1より大で9.9より小さいの実数で指定してください。", "メールは0.1より大で9.9より小さいの実数で指定してください。" }, Msgs);
		}

		[Fact]
		public void SetDataWritesGridBackToItsOwnTable()
		{
			// Marking the grid for saving makes SetData write it back into its own buffer table.
			Exec("UPDATE M_Form_Define_Sys SET DB_Save_Flg=1 WHERE Form_Id=2200 AND ID='HistSpread'");
			Ui(() =>
			{
				var f = Open<BaseForm>(2200);
				int stat;
				// the buffer holds only the main table
				Assert.True(f.SetData(out stat, 0));
				DataTable hist = Rows("SELECT ID,Emp_Code,EnterDate,Stat_Kbn,Corp_Name,Job FROM T_Career");
				// The grid's table is added to the buffer under the name Data1, which is the name
				// SetData and DispData look for.
				hist.TableName = "Data1";
				f.DataBuf.Tables.Add(hist);
				// DispData fills the grid from Data1, and a cell is then changed in the grid.
				f.DispData();
				f.mySpread[0].ActiveSheet.Cells[0, 4].Value = "人事部";
				Assert.True(f.SetData(out stat, 0));
				// The second SetData writes the changed cell back into the table that was added.
				Assert.Equal("0001|人事部", hist.Rows[0]["Emp_Code"] + "|" + hist.Rows[0]["Job"]);
				// The main table still holds exactly one row.
				Assert.Equal(1, f.DataBuf.Tables[f.DataBufName].Rows.Count);
			});
			Assert.Empty(Msgs);
		}

		// ---- screen framework: code control, one-record form and grid-list form ----

		/// <summary>Raises Validated on c, as focus leaving it does.</summary>
		static void Leave(Control c) { typeof(Control).GetMethod("OnValidated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { EventArgs.Empty }); }

		[Fact]
		public void CodeControlRaisesChangeOnlyForTypedCode()
		{
			Ui(() =>
			{
				var f = Open<EmpSetFrm>(2110);
				var codes = new List<string>();
				// a code control given its list as CreateCode gives it: binding the list is no code change
				using (var built = new CodeControl { CodeTextWidth = 5, ComboWidth = 10 })
				{
					built.OnChangeCode += (s, code) => codes.Add(code);
					// Binding the list as CreateCode does must not raise OnChangeCode or select a
					// code.
					built.CmbSource = f.defCls.GetSelData("BossCodeCt");
					Assert.Equal("", built.GetCode());
					Assert.Empty(codes);
				}
				// a new employee: the user types a code and leaves the box, later passes through it without edits
				CodeControl cc = f.myCode[f.SearchIndexCode("BossCodeCt")];
				cc.OnChangeCode += (s, code) => codes.Add(code);
				var txt = (TextBox)cc.Controls["CodeTxt"];
				txt.Text = "0009";
				txt.Modified = true;
				Leave(txt);
				// The second pass has no edit, so only one change is expected.
				Leave(txt);
				Assert.Equal(new[] { "0009" }, codes);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void ReloadWithoutValidRowOnFormWithoutDisplayRadio()
		{
			// Removing DispOnlyRadio gives a 2110 screen without its display radio.
			Exec("DELETE FROM M_Form_Define WHERE Form_Id=2110 AND ID='DispOnlyRadio'");
			Ui(() =>
			{
				var f = Open<EmpSetFrm>(2110, "0001");
				// With Status_Flg=2, employee 0001 has no current row, so the reload shows one
				// message and goes no further.
				Exec("UPDATE M_Emp SET Status_Flg=2 WHERE Emp_Code='0001'");
				f.GetCodeData("0001", "BossCodeCt");
			});
			Assert.Equal(new[] { "現在有効なデータはありません。" }, Msgs);
		}

		[Fact]
		public void MastFrmSaveChecksEveryFieldOfRow()
		{
			Ui(() =>
			{
				var f = Open<EEmpHistSetFrm>(2200, "0001");
				SheetView sh = f.mySpread[0].ActiveSheet;
				f.New_Click(null, EventArgs.Empty);
				f.myTimePicker[f.SearchIndexPicker("EnterDate")].Value = new DateTime(2010, 4, 1);
				f.myCombo[f.SearchIndexCmb("Stat_Kbn")].SelectedValue = "20";
				f.Apply_Click(null, EventArgs.Empty);
				// a grid value that only its column's check sees (as a CSV load leaves it): 41 characters in 職務
				sh.Cells[0, 4].Value = new string('長', 41);
				Assert.False(f.SaveExecFunc());
			});
			Assert.Equal(new[] { "職務は最大40文字までにしてください。" }, Msgs);
			// The refused save wrote nothing, and only the seeded row remains.
			Assert.Equal("1", List("SELECT count(*) FROM T_Career"));
		}

		[Fact]
		public void MastFrmCopiesFieldsIntoTheirColumns()
		{
			Ui(() =>
			{
				var f = Open<EEmpHistSetFrm>(2200, "0001");
				SheetView sh = f.mySpread[0].ActiveSheet;
				// Copy appends a copy of the seeded row with an empty ID, marked New.
				f.Copy_Click(null, EventArgs.Empty);
				Assert.Equal("|2005年04月01日|入社||総務部", Row(sh, 1));
				Assert.Equal("New", sh.RowHeader.Cells[1, 0].Text);
			});
			Assert.Empty(Msgs);
		}

		[Fact]
		public void MastFrmDeletedRowsKeepGridResponsiveAndClearIt()
		{
			// A second career row is added so there is a row still to click after the first
			// deletion.
			Exec("INSERT INTO T_Career (Emp_Code,EnterDate,Stat_Kbn,Corp_Name,Job,Update_Emp_Name) VALUES ('0001','2010-04-01 00:00:00',20,'本社','営業部','0001')");
			Ui(() =>
			{
				var f = Open<EEmpHistSetFrm>(2200, "0001");
				SheetView sh = f.mySpread[0].ActiveSheet;
				TextBox job = f.myText[f.SearchIndexTxt("Job")];
				Action<int> click = r =>
				{
					sh.AddSelection(r, 0, 1, sh.ColumnCount);
					f.mySpread_CellClick(f.mySpread[0], new CellClickEventArgs(null, r, 0, 0, 0, MouseButtons.Left, false, false));
				};
				Assert.Equal(2, sh.RowCount);
				click(0);
				f.DeleteExecFunc(null);
				f.editFlag = false;		// the discard prompt answered OK
				click(0);
				click(1);
				// Clicking row 1 after a deletion still loads its job, so the grid keeps
				// responding.
				Assert.Equal(sh.Cells[1, 4].Text, job.Text);
				f.DeleteExecFunc(null);
				Assert.True(f.SaveExecFunc());
				// The save removes both deleted rows from the grid, and New then starts with empty
				// fields.
				Assert.Equal(0, sh.RowCount);
				f.New_Click(null, EventArgs.Empty);
				Assert.Equal("", job.Text);
			});
			Assert.Empty(Msgs);
			Assert.Equal("0", List("SELECT count(*) FROM T_Career"));
		}
	}
}
