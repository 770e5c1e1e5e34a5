/*
 * Ties a code text box, a combo box of code and name pairs, a read-only name box, three labels and
 * a search button into one entry row whose layout is given in grid units and scaled to pixels by
 * cMarginX and cMarginY. A width of 0 hides a part, and the pixel widths also decide which part
 * GetCode, GetName, SetCode and the handlers read or write. The combo list comes from CmbSource,
 * and a code typed or set is looked up in it to find the name shown. The _EventOk flag is cleared
 * while the control changes its own parts, so the handlers these changes trigger return early and
 * do not raise OnChangeCode a second time.
 */
using System;
using System.Windows.Forms;

namespace EEControl
{
    /// <summary>
    /// これは、区分コード置き場のコントロールです.
    /// 呼ばれ方は設定にもよりますが、コード入力後のイベントOnChangeCodeで値を取得して下さい.
    /// </summary>
    public partial class CodeControl : UserControl
    {
        /// <summary>
        /// Pixels per layout unit: each Calc method multiplies by these and each Get method
        /// divides, so setting CodeTextWidth to 6 gives 6 * 13 = 78 px and reading it back gives 78
        /// / 13 = 6; 6.5 gives 84.5, truncated to 84, which reads back as about 6.46.
        /// </summary>
        public float cMarginY = 26;
        public float cMarginX = 13;

        /// <summary>
        /// False while the control writes to its own parts; CodeTxt_Validated and CodeCmb_Validated
        /// return at once while it is false, and every method that clears it sets it back to true
        /// at its end.
        /// </summary>
        bool _EventOk = true;
        /// <summary>
        /// Combo text as it was at the previous Leave; CodeCmb_Leave compares against it to decide
        /// whether OnChangeName fires.
        /// </summary>
        string _SaveName = "";

        public CodeControl()
        {
            InitializeComponent();
        }

        #region ラベル

        // ・コード
        [System.ComponentModel.DefaultValue(0)]
        public float CodeLabelWidth
        {
            get
            {
                return GetX(CodeLbl.Width);
            }
            set
            {
                // A unit value of 0 hides the label and any other value shows it; a very small
                // value such as 0.05 still shows it but gives 0.65 px, truncated to 0.
                CodeLbl.Width = CalcX(value);
                if (value == 0) { CodeLbl.Visible = false; } else { CodeLbl.Visible = true; }
            }
        }
        public float CodeLabelHeight
        {
            get
            {
                return GetY(CodeLbl.Height);
            }
            set
            {
                CodeLbl.Height = CalcY(value);
            }
        }
        public string CodeLabelText
        {
            get
            {
                return CodeLbl.Text;
            }
            set
            {
                CodeLbl.Text = value;
            }
        }
        public float CodeLabelX
        {
            get
            {
                return GetX(CodeLbl.Left);
            }
            set
            {
                CodeLbl.Left = CalcX(value);
            }
        }
        public float CodeLabelY
        {
            get
            {
                return GetY(CodeLbl.Top);
            }
            set
            {
                // Unlike the other Y setters, label tops go through CalcTxtY, which also resets
                // the label height, so a CodeLabelHeight set before this is overwritten.
                CodeLbl.Top = CalcTxtY(value, CodeLbl);
            }
        }
        // ・名前Cmb
        [System.ComponentModel.DefaultValue(0)]
        public float ComboLabelWidth
        {
            get
            {
                return GetX(CmbLbl.Width);
            }
            set
            {
                CmbLbl.Width = CalcX(value);
                if (value == 0) { CmbLbl.Visible = false; } else { CmbLbl.Visible = true; }
            }
        }
        public float ComboLabelHeight
        {
            get
            {
                return GetY(CmbLbl.Height);
            }
            set
            {
                CmbLbl.Height = CalcY(value);
            }
        }
        public string ComboLabelText
        {
            get
            {
                return CmbLbl.Text;
            }
            set
            {
                CmbLbl.Text = value;
            }
        }
        public float ComboLabelX
        {
            get
            {
                return GetX(CmbLbl.Left);
            }
            set
            {
                CmbLbl.Left = CalcX(value);
            }
        }
        public float ComboLabelY
        {
            get
            {
                return GetY(CmbLbl.Top);
            }
            set
            {
                CmbLbl.Top = CalcTxtY(value, CmbLbl);
            }
        }
        // ・名前Txt
        [System.ComponentModel.DefaultValue(0)]
        public float NameLabelWidth
        {
            get
            {
                return GetX(TextLbl.Width);
            }
            set
            {
                TextLbl.Width = CalcX(value);
                if (value == 0) { TextLbl.Visible = false; } else { TextLbl.Visible = true; }
            }
        }
        public float NameLabelHeight
        {
            get
            {
                return GetY(TextLbl.Height);
            }
            set
            {
                TextLbl.Height = CalcY(value);
            }
        }
        public string NameLabelText
        {
            get
            {
                return TextLbl.Text;
            }
            set
            {
                TextLbl.Text = value;
            }
        }
        public float NameLabelX
        {
            get
            {
                return GetX(TextLbl.Left);
            }
            set
            {
                TextLbl.Left = CalcX(value);
            }
        }
        public float NameLabelY
        {
            get
            {
                return GetY(TextLbl.Top);
            }
            set
            {
                TextLbl.Top = CalcTxtY(value, TextLbl);
            }
        }

        #endregion

        #region コードTXT

        [System.ComponentModel.DefaultValue(0)]
        public float CodeTextWidth
        {
            get
            {
                return GetX(CodeTxt.Width);
            }
            set
            {
                CodeTxt.Width = CalcX(value);
                // Width 0 hides the code box, and GetCode and GetName then fall back to the combo,
                // since they test the pixel width and not Visible.
                if (value == 0) { CodeTxt.Visible = false; } else { CodeTxt.Visible = true; }
            }
        }
        public float CodeTextHeight
        {
            get
            {
                return GetY(CodeTxt.Height);
            }
            set
            {
                CodeTxt.Height = CalcY(value);
            }
        }
        public float CodeTextY
        {
            get
            {
                return GetY(CodeTxt.Top);
            }
            set
            {
                // Text boxes, the combo and the button are placed by plain scaling, so a label and
                // a box given the same Y will not share the same top.
                CodeTxt.Top = CalcY(value);
            }
        }
        public float CodeTextX
        {
            get
            {
                return GetX(CodeTxt.Left);
            }
            set
            {
                CodeTxt.Left = CalcX(value);
            }
        }
        public int CodeTextMaxLength
        {
            get
            {
                return CodeTxt.MaxLength;
            }
            set
            {
                CodeTxt.MaxLength = value;
            }
        }
        public bool CodeTextReadOnly
        {
            get
            {
                return CodeTxt.ReadOnly;
            }
            set
            {
                CodeTxt.ReadOnly = value;
            }
        }
        public bool CodeTextEnabled
        {
            get
            {
                return CodeTxt.Enabled;
            }
            set
            {
                CodeTxt.Enabled = value;
            }
        }
        [System.ComponentModel.DefaultValue(System.Windows.Forms.ImeMode.Disable)]
        public System.Windows.Forms.ImeMode CodeTextIME
        {
            get
            {
                return CodeTxt.ImeMode;
            }
            set
            {
                CodeTxt.ImeMode = value;
            }
        }

        #endregion

        #region コードのCmb

        public float ComboHeight
        {
            get
            {
                return GetY(CodeCmb.Height);
            }
            set
            {
                CodeCmb.Height = CalcY(value);
            }
        }
        [System.ComponentModel.DefaultValue(0)]
        public float ComboWidth
        {
            get
            {
                return GetX(CodeCmb.Width);
            }
            set
            {
                CodeCmb.Width = CalcX(value);
                // When the combo width is 0, code typed in CodeTxt is no longer looked up and
                // CodeTxt_Validated raises no OnChangeCode.
                if (value == 0) { CodeCmb.Visible = false; } else { CodeCmb.Visible = true; }
            }
        }
        public float ComboX
        {
            get
            {
                return GetX(CodeCmb.Left);
            }
            set
            {
                CodeCmb.Left = CalcX(value);
            }
        }
        public float ComboY
        {
            get
            {
                return GetY(CodeCmb.Top);
            }
            set
            {
                CodeCmb.Top = CalcY(value);
            }
        }
        public System.Windows.Forms.ComboBoxStyle ComboStyle
        {
            get
            {
                return CodeCmb.DropDownStyle;
            }
            set
            {
                CodeCmb.DropDownStyle = value;
            }
        }
        public int ComboMaxLength
        {
            get
            {
                return CodeCmb.MaxLength;
            }
            set
            {
                CodeCmb.MaxLength = value;
            }
        }
        public bool ComboEnabled
        {
            get
            {
                return CodeCmb.Enabled;
            }
            set
            {
                CodeCmb.Enabled = value;
            }
        }
        /// <summary>
        /// Read-only; -1 when no row is selected, and in DropDownList style index 0 is the blank
        /// row added by CmbSource.
        /// </summary>
        public int ComboSelectIndex
        {
            get
            {
                return CodeCmb.SelectedIndex;
            }
        }

        #endregion

        #region 名前のTXT

        [System.ComponentModel.DefaultValue(0)]
        public float NameTextWidth
        {
            get
            {
                return GetX(NameTxt.Width);
            }
            set
            {
                NameTxt.Width = CalcX(value);
                if (value == 0) { NameTxt.Visible = false; } else { NameTxt.Visible = true; }
            }
        }
        public float NameTextHeight
        {
            get
            {
                return GetY(NameTxt.Height);
            }
            set
            {
                NameTxt.Height = CalcY(value);
            }
        }
        public float NameTextX
        {
            get
            {
                return GetX(NameTxt.Left);
            }
            set
            {
                NameTxt.Left = CalcX(value);
            }
        }
        public float NameTextY
        {
            get
            {
                return GetY(NameTxt.Top);
            }
            set
            {
                NameTxt.Top = CalcY(value);
            }
        }
        public int NameTextMaxLength
        {
            get
            {
                return NameTxt.MaxLength;
            }
            set
            {
                NameTxt.MaxLength = value;
            }
        }
        public bool NameTextReadOnly
        {
            get
            {
                return NameTxt.ReadOnly;
            }
            set
            {
                NameTxt.ReadOnly = value;
            }
        }
        public bool NameTextEnabled
        {
            get
            {
                return NameTxt.Enabled;
            }
            set
            {
                NameTxt.Enabled = value;
            }
        }

        #endregion

        #region 検索ボタン

        [System.ComponentModel.DefaultValue(0)]
        public float ButtonWidth
        {
            get
            {
                return GetX(CodeBtn.Width);
            }
            set
            {
                CodeBtn.Width = CalcX(value);
                if (value == 0) { CodeBtn.Visible = false; } else { CodeBtn.Visible = true; }
            }
        }
        public float ButtonHeight
        {
            get
            {
                return GetY(CodeBtn.Height);
            }
            set
            {
                CodeBtn.Height = CalcY(value);
            }
        }
        public float ButtonX
        {
            get
            {
                return GetX(CodeBtn.Left);
            }
            set
            {
                CodeBtn.Left = CalcX(value);
            }
        }
        public float ButtonY
        {
            get
            {
                return GetY(CodeBtn.Top);
            }
            set
            {
                CodeBtn.Top = CalcY(value);
            }
        }
        public string ButtonText
        {
            get
            {
                return CodeBtn.Text;
            }
            set
            {
                CodeBtn.Text = value;
            }
        }

        #endregion

        /// <summary>
        /// Binds a table with columns Code and Value, which are used as value and display members;
        /// null is ignored and leaves the current list in place. The blank row is inserted into the
        /// caller's own table, because tbl is the same reference.
        /// </summary>
        public System.Data.DataTable CmbSource
        {
            set
            {
                if (value != null)
                {
                    System.Data.DataTable tbl = value;
                    // A DropDownList cannot be typed into, so a blank first row is the way a user
                    // can choose no code; picking it raises OnChangeCode with an empty string.
                    if (CodeCmb.DropDownStyle == ComboBoxStyle.DropDownList)
                    {
                        System.Data.DataRow dr = tbl.NewRow();
                        dr["Code"] = "";
                        dr["Value"] = "";
                        tbl.Rows.InsertAt(dr, 0);
                    }
                    // DataSource is set before ValueMember and DisplayMember, and its selection
                    // change carries no code yet, so events are suppressed while the source is
                    // bound. Both member names must exist in the table.
                    _EventOk = false;
                    CodeCmb.DataSource = tbl;
                    CodeCmb.ValueMember = "Code";
                    CodeCmb.DisplayMember = "Value";
                    _EventOk = true;
                }
            }
        }
        
        public EELib.Enviroment envCls;

        /// <summary>
        /// As written it only leaves _EventOk true; being virtual, a derived control can override
        /// it.
        /// </summary>
        public virtual void DispInit()
        {
            _EventOk = false;
            _EventOk = true;
        }
        /// <summary>
        /// Reads the code box first when it has width; otherwise the combo's selected value, or an
        /// empty string if no row is selected. With the code box hidden and the row with Code "A1"
        /// selected, the result is "A1".
        /// </summary>
        public string GetCode()
        {
            string Ret = "";
            if (CodeTxt.Width > 0)
            {
                Ret = CodeTxt.Text;
            }
            else if (CodeCmb.Width > 0 && CodeCmb.SelectedIndex >= 0)
            {
                Ret = CodeCmb.SelectedValue.ToString();
            }
            return Ret;
        }
        /// <summary>
        /// Takes the name box when it has width, else the combo's shown text, which in an editable
        /// style can be text the user typed that matches no row.
        /// </summary>
        public string GetName()
        {
            string Ret = "";
            if (NameTxt.Width > 0)
            {
                Ret = NameTxt.Text;
            }
            else if (CodeCmb.Width > 0)
            {
                Ret = CodeCmb.Text;
            }
            return Ret;
        }
        /// <summary>
        /// クリア
        /// </summary>
        public virtual void ClearCode()
        {
            // Events are held off, so clearing the parts raises neither OnChangeCode nor any other
            // event; only visible parts are cleared.
            _EventOk = false;
            if (NameTxt.Width > 0) { NameTxt.Text = ""; }
            if (CodeCmb.Width > 0) { CodeCmb.Text = ""; }
            if (CodeTxt.Width > 0) { CodeTxt.Text = ""; }

            _EventOk = true;
        }
        public void SetCode(string Code)
        {
            // Writes a code from code without raising OnChangeCode, and fills the name parts from
            // the combo's matching row.
            _EventOk = false;
            if (CodeTxt.Width > 0)
            {
                CodeTxt.Text = Code;
            }
            
            // The combo is reset and set even when hidden, because SetName takes its text from the
            // combo. Clearing the index first means a code not in the list leaves no row selected
            // rather than the previous one.
            CodeCmb.SelectedIndex = -1;

            CodeCmb.SelectedValue = Code;
            SetName(CodeCmb.Text);

            _EventOk = true;
        }

        /// <summary>
        /// Copies the name only into parts with width; it does not touch _EventOk, which its
        /// callers in this class clear beforehand.
        /// </summary>
        public void SetName(string name)
        {
            if (CodeCmb.Width > 0)
            {
                CodeCmb.Text = name;
            }
            if (NameTxt.Width > 0)
            {
                NameTxt.Text = name;
            }
        }
        /// <summary>
        /// The cast truncates toward zero, so fractional units lose up to one pixel.
        /// </summary>
        protected int CalcX(float xval)
        {
            return (int)(xval * cMarginX);
        }
        protected int CalcY(float yval)
        {
            return (int)(yval * cMarginY);
        }
        /// <summary>
        /// Makes the label one row high (cMarginY px), centres its text vertically, and places its
        /// top at (height - Margin.Top) * yval. With cMarginY 26 and a top margin m, yval 1 gives
        /// 26 - m and yval 0 is first raised to 0.1, giving (26 - m) * 0.1.
        /// </summary>
        protected int CalcTxtY(float yval, Label lbl)
        {
            if (yval == 0)
            {
                yval = (float)0.1;
            }
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lbl.Height = (int)cMarginY;
            return (int)((float)(lbl.Height - lbl.Margin.Top) * yval);
        }
        /// <summary>
        /// Inverse of CalcX; used by every X and width getter, so a changed cMarginX also changes
        /// what those getters report.
        /// </summary>
        protected float GetX(int xval)
        {
            return (float)xval / cMarginX;
        }
        protected float GetY(int yval)
        {
            return (float)yval / cMarginY;
        }

        /// <summary>
        /// コードチェンジイベント ハンドラ
        /// </summary>
        /// <param name="code">区分コード</param>
        public event ChangeCodeHandler OnChangeCode;

        /// <summary>
        /// 検索イベント ハンドラ
        /// </summary>
        /// <param name="sender"></param>
        public event SearchBtnHandler OnSearch;
        /// <summary>
        /// 名前変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="name">外部文字</param>
        public event ChangeNameHandler OnChangeName;

        /// <summary>
        /// Runs after the code box loses focus and passes validation. It looks the typed code up in
        /// the combo, shows the matching name and raises OnChangeCode with the typed text, even
        /// when no row matches.
        /// </summary>
        private void CodeTxt_Validated(object sender, EventArgs e)
        {
            TextBox ctl = (TextBox)sender;
            if (!(_EventOk))
            {
                return;
            }
            // Setting SelectedValue below changes the selection and fires CodeCmb_Validated; with
            // the flag cleared that handler returns, so only one OnChangeCode goes out.
            _EventOk = false;
            // Modified is true only after user edits, so a code written from code does not raise
            // the event here. It is reset so that a later pass without edits does not raise it
            // again.
            if (ctl.Modified)
            {
                ctl.Modified = false;
                // With the combo hidden, a typed code is neither looked up nor reported.
                if (CodeCmb.Width > 0)
                {
                    // Cleared first so that an unknown code leaves no stale row selected and the
                    // names become the combo's empty text.
                    CodeCmb.SelectedIndex = -1;

                    CodeCmb.SelectedValue = ctl.Text;
                    SetName(CodeCmb.Text);
                    if (OnChangeCode != null)
                    {
                        OnChangeCode(this, ctl.Text);
                    }
                }
            }
            _EventOk = true;
        }

        /// <summary>
        /// Wired to SelectedIndexChanged. It copies the shown text to the name box on every change,
        /// then for a real selection writes the code into the code box and raises OnChangeCode with
        /// the selected value.
        /// </summary>
        private void CodeCmb_Validated(object sender, EventArgs e)
        {
            ComboBox ctl = (ComboBox)sender;
            if (!(_EventOk))
            {
                return;
            }
            if (NameTxt.Width > 0) { NameTxt.Text = ctl.Text; }
            // No selection stops here: the name box has been updated, but no code is written and
            // no event is raised.
            if (ctl.SelectedIndex < 0)
            {
                return;
            }
            // Held off while the code box is written and the event handlers run, so changes those
            // handlers make to the combo are not handled here again.
            _EventOk = false;
            if (CodeTxt.Width > 0)
            {
                CodeTxt.Text = ctl.SelectedValue.ToString();
            }
            if (OnChangeCode != null)
            {
                OnChangeCode(this, ctl.SelectedValue.ToString());
            }
            _EventOk = true;
        }

        /// <summary>
        /// Only forwards the click to OnSearch; the control itself changes nothing.
        /// </summary>
        private void CodeBtn_Click(object sender, EventArgs e)
        {
            if (OnSearch != null)
            {
                OnSearch(this);
            }
        }

        /// <summary>
        /// Raises OnChangeName when the combo text differs from its text at the previous Leave.
        /// Initially _SaveName is empty, so leaving with any text fires it the first time.
        /// </summary>
        private void CodeCmb_Leave(object sender, EventArgs e)
        {
            if (_EventOk)
            {
                if (_SaveName != CodeCmb.Text)
                {
                    if (OnChangeName != null)
                    {
                        OnChangeName(this, CodeCmb.Text);
                    }
                }
            }
            // Stored even while events are held off, so a change made then becomes the new
            // baseline and is never reported.
            _SaveName = CodeCmb.Text;
        }
    }

       
    /// <summary>
    /// コード変更ハンドラ
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="code">区分コード</param>
    public delegate void ChangeCodeHandler(CodeControl sender, string code);
    /// <summary>
    /// 検索ボタンハンドラ
    /// </summary>
    /// <param name="sender"></param>
    public delegate void SearchBtnHandler(CodeControl sender);
    /// <summary>
    /// 名前変更イベント
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="name">外部文字</param>
    public delegate void ChangeNameHandler(CodeControl sender, string name);
}
