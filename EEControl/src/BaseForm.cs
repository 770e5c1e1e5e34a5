/*
 * Builds a data-entry screen at runtime from a screen definition (EEMess.FormDefCls), shows it
 * modally and returns the number of the screen to open next. StartForm loads the definition,
 * CreateNewControl creates each kind of control into the public arrays, and AddControl sizes and
 * places them in grid units of cMarginX by cMarginY pixels, either on the form or inside a group
 * box. Once the form is shown, InitData reads data into the DataBuf DataSet and DispData copies it
 * into the controls. SetData copies control values back, CheckExec validates them against the
 * definition, and SaveExec chains validation, confirmation and SaveExecFunc. User edits set
 * editFlag through SetEditFlg, which only acts while EventOk and priv_EventFlg are both true, so
 * values the code writes itself are not counted as edits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.IO;

namespace EEControl
{
    /// <summary>
    /// Most members are public or virtual: derived screens fill and save data by overriding
    /// ReadData, SaveExecFunc, DeleteExec and PrevData, and take over control events by returning
    /// true from OriginalEvent.
    /// </summary>
    public class BaseForm : System.Windows.Forms.Form 
    {

        /// <summary>
        /// Name of the DataBuf table that holds the single record behind the plain controls.
        /// DispData reads its row 0, SetData rebuilds it and rewrites row 0, and CheckNeedsData
        /// inspects it. Grid data lives in the separate tables "Data1", "Data2" and so on.
        /// </summary>
        public string DataBufName = "DispData";
        /// <summary>
        /// Holds the label of the method that last set it. OutputLog writes it after the message,
        /// so a logged exception names the step that was running.
        /// </summary>
        public string _errPoint;

        /// <summary>
        /// Used only by GetFileName, which sets its filter on each call.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog saveFileDlg;
        /// <summary>
        /// Shared by GetReadExcelFileName and GetReadFileName, each of which replaces the filter
        /// before showing it.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog openFileDlg;
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// Null until the Load event creates an empty DataSet. DispData, SetInitData and SetData
        /// return early while it is null, and anything assigned to it before ShowDialog is replaced
        /// on Load.
        /// </summary>
        public DataSet DataBuf;
        /// <summary>
        /// Supplies Outform, the folder that image names and output templates are resolved against,
        /// and LogFileName for OutputLog. It is also passed to every definition and data-access
        /// object the form creates.
        /// </summary>
        public EELib.Enviroment envCls; // 環境設定
        /// <summary>
        /// Returned by StartForm. A navigation button sets it to that button's InputRestrict, and a
        /// plain close or a failed definition load sets it to -1. FormClosing treats 0 as "no
        /// target chosen yet".
        /// </summary>
        public int nextPanelNo; // 0:遷移画面
        /// <summary>
        /// Set by SetEditFlg and cleared after a successful save or a confirmed delete. While it is
        /// true, ConfMovePanel asks before edits are discarded.
        /// </summary>
        public bool editFlag;
        public string userCode; // 作業者コード
        public string userName; // 作業者名
        /// <summary>
        /// Permission value given to StartForm. It is copied into dispAuth and used again if
        /// dispAuth is found empty.
        /// </summary>
        public string userAuth;  // 権限設定
        /// <summary>
        /// Permission value actually passed to GetFormData when the definition is loaded.
        /// </summary>
        public string dispAuth; // 権限設定

        // フォームオプション
        public int optFlg  ; // 0:フォーム 1:表示のみ 2:印刷 3:サーチ入力画面
        /// <summary>
        /// Gate for SetEditFlg and zip_Validated. DispData, ClearData, Save_Click and New_Click set
        /// it to false while the code itself changes control values. It is set back to true after
        /// the Shown handler's InitData, after a save and after New.
        /// </summary>
        public bool EventOk;

        // 各コントロール
        public System.Windows.Forms.Button[] myButtons ;
        /// <summary>
        /// One text box per text definition, in the same order as defCls[cTextType, i]. The index i
        /// is shared with localLabel[cTextType], which holds the caption labels.
        /// </summary>
        public System.Windows.Forms.TextBox[] myText ;
        /// <summary>
        /// Check boxes indexed like defCls[cCheckType, i]. Their state is saved as "1" or "0" by
        /// SetData but never loaded by DispData.
        /// </summary>
        public System.Windows.Forms.CheckBox[] myCheck;
        /// <summary>
        /// Radio buttons indexed like defCls[cRadioType, i]. Radio buttons in the same container
        /// (the form or one group box) exclude each other.
        /// </summary>
        public System.Windows.Forms.RadioButton[] myRadio;
        /// <summary>
        /// Combo boxes indexed like defCls[cComboType, i]. An entry skipped in CreateComboBox still
        /// exists but has no name, list or handler.
        /// </summary>
        public System.Windows.Forms.ComboBox[] myCombo ;
        public System.Windows.Forms.Label[] myLabel;
        /// <summary>
        /// Date pickers indexed like defCls[cTimePicker, i]. A null Value means "no date"
        /// throughout DispData, ClearData and SetData.
        /// </summary>
        public NullableDateTimePicker[] myTimePicker ;
        /// <summary>
        /// Caption labels for each control, keyed first by the object-type constant and then by the
        /// control index. Only the text, combo, spread and time-picker slots are ever filled. Any
        /// type constant used as a key must be below 9, and entries may be null where no label was
        /// created.
        /// </summary>
        public Label[][] localLabel = new Label[9][];
        /// <summary>
        /// Composite code controls. Their sub-parts are configured from child definitions in
        /// CreateCodeEach.
        /// </summary>
        public CodeControl[] myCode;
        public System.Windows.Forms.PictureBox [] myImage ;
        /// <summary>
        /// Spread grids indexed like defCls[cSpreadType, i]. Each grid shows the rows of the
        /// DataBuf table "Data" plus its 1-based number.
        /// </summary>
        public FarPoint.Win.Spread.FpSpread[] mySpread;
        public System.Windows.Forms.GroupBox [] myGroup ;
        /// <summary>
        /// Column definitions per grid, loaded from the screen id stored in the grid's InputCond3.
        /// The entry stays null for grids whose InputRestrict is not 0.
        /// </summary>
        public EEMess.FormDefCls[] SpreadMem;
        /// <summary>
        /// Definition of this screen. defCls[type, i] returns the i-th detail of one object type,
        /// and defCls[i] walks all objects regardless of type (0 to ObjNum-1).
        /// </summary>
        public EEMess.FormDefCls defCls ;

        /// <summary>
        /// Pixel height of one grid row. Definition Y positions and heights are multiples of it:
        /// DataPosY 3 starts at y = 78.
        /// </summary>
        public int cMarginY = 26;
        /// <summary>
        /// Pixel width of one grid column. Definition X positions and widths are multiples of it:
        /// DataPosW 10 gives 130 pixels.
        /// </summary>
        public int cMarginX = 13;

        /// <summary>
        /// Copied from the caller's nextid when the form starts and copied back when ShowDialog
        /// returns. Any value a derived form stores here while open reaches the caller.
        /// </summary>
        public int _CurrentId;
        public string _CurrentCode="";
        /// <summary>
        /// Round-tripped through StartForm's copyflg argument like _CurrentId. Copy_Click sets it
        /// to true.
        /// </summary>
        public bool _copyFlg;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Second gate for SetEditFlg, changed only through SetEventFlag. It starts true.
        /// </summary>
        private bool priv_EventFlg = true;

        public BaseForm()
        {
            // Creates only the file dialogs, the image list and the Load, Shown and FormClosing
            // wiring. All screen controls are built later by StartForm.
            InitializeComponent();
        }

        #region 画面処理制御

        /// <summary>
        /// Stores the user and environment, then runs the main StartForm. Auth goes into both
        /// userAuth and dispAuth, so the definition is loaded with the caller's own permission.
        /// </summary>
        public int StartForm(string code, string Auth,string userName, EELib.Enviroment env, int frmno, ref int nextid,ref bool copyFlg)
        {
            this.userCode=code;
            this.userName=userName;
            this.userAuth = Auth;
            this.dispAuth = Auth;
            this.envCls = env;
            return StartForm(frmno,ref nextid,ref copyFlg);
        }

        /// <summary>
        /// 画面起動
        /// </summary>
        /// <param name="frmno">起動する画面ID</param>
        /// <returns>次の画面ID</returns>
        public int StartForm(int frmno,ref int nextid,ref bool copyflg)  // フォーム起動
        {
            // A new definition is created for frmno on every call. When it loads, the controls are
            // built and placed, and then ShowDialog blocks until the user leaves, so nextid,
            // copyflg and the return value all reflect the state at close.
            _errPoint = "BaseForm.StartForm";
            this.defCls = new EEMess.FormDefCls(this.envCls);
            this.defCls.Id = frmno;
            this._CurrentId = nextid;
            this._copyFlg = copyflg;
            try
            {
                // An empty display permission falls back to the user's permission before the
                // definition is requested.
                if (this.dispAuth == "") {
                    this.dispAuth = this.userAuth;
                }
                // A false return from GetFormData skips building the form entirely: a message is
                // shown and -1 is returned without the form ever being displayed.
                bool ret = this.defCls.GetFormData(this.optFlg,this.dispAuth,"");
                if (ret) {
                    // CreateNewControl must come first because AddControl only places the controls
                    // found in the arrays it fills. ShowDialog then raises Load, which creates
                    // DataBuf, and Shown, which loads and displays the data.
                    this.CreateNewControl();
                    this.AddControl();
                    this.ShowDialog();
                }
                else {
                    MessageBox.Show("画面データの取得に失敗しました。");
                    this.nextPanelNo = -1; // 閉じる
                }
                // Read after ShowDialog returns, so changes made by event handlers while the form
                // was open are handed back through the ref parameters.
                nextid = this._CurrentId;
                copyflg = _copyFlg;
                return this.nextPanelNo;
            }
            catch (Exception ex)
            {
                // The log entry includes _errPoint, which by now names the creation or placement
                // method that failed. This path returns 0 rather than nextPanelNo.
                this.OutputLog(ex.Message, "");
                MessageBox.Show("画面の準備中にエラーが発生しました。画面の定義を見直してください。\nプログラムを終了します。");
                return 0;
            }
        }

        #endregion

        #region 初期化

        /// <summary>
        /// 初期処理
        /// </summary>
        public virtual void InitData()
        {
            // Runs from the Shown handler. ReadData is empty here, so a derived form fills DataBuf
            // in its override before DispData copies row 0 into the controls.
            this.ReadData();
            this.DispData();
        }
        /// <summary>
        /// データ読込
        /// </summary>
        public virtual void ReadData()
        {
        }

        /// <summary>
        /// フォーム起動２
        /// </summary>
        public void StartForm() 
        {
            // Shows the form without loading a definition or creating controls. Whatever it
            // displays must already have been prepared by the caller or a derived form.
            this._errPoint = "BaseForm.StartForm2";
            this.ShowDialog();
        }

        /// <summary>
        /// 帳票ファイルの取得
        /// </summary>
        public string GetExcelFileName()
        {
            // Save dialog limited to .xls files. It returns "" when the user cancels, which
            // myButtons_Click treats as "stop".
            this._errPoint = "BaseForm.GetExcelFileName";
            return this.GetFileName("Excelファイル|*.xls");
        }

        /// <summary>
        /// Shows the save dialog with the given filter, written as "description|pattern", and
        /// returns the chosen path or "" on cancel.
        /// </summary>
        public string GetFileName(string Ext)
        {
            // The process working directory is saved before the dialog and restored afterwards,
            // because browsing in a file dialog can change it and relative paths used elsewhere
            // would then resolve against a different folder.
            string svCurDir = Directory.GetCurrentDirectory();
            this._errPoint = "BaseForm.GetExcelFileName";
            string ret = "";
            saveFileDlg.Filter = Ext;
            if (saveFileDlg.ShowDialog() == DialogResult.OK)
            {
                ret = saveFileDlg.FileName;
            }
            Directory.SetCurrentDirectory(svCurDir);
            return ret;
        }

        /// <summary>
        /// 帳票ファイルの取得
        /// </summary>
        public string GetReadExcelFileName() 
        {
            // Open dialog for .xls files that returns "" on cancel. Unlike GetReadFileName, it
            // neither saves nor restores the working directory.
            this._errPoint = "BaseForm.GetReadExcelFileName";
            string excelFile = "";
            openFileDlg.Filter = "*.xls|*.xls";
            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                excelFile = openFileDlg.FileName;
            }
            return excelFile;
        }

        /// <summary>
        /// 読込ファイルの取得
        /// </summary>
        public string GetReadFileName(string filter)
        {
            // Open dialog with a caller-supplied filter. It returns the chosen path or "" on
            // cancel and restores the working directory, as GetFileName does.
            this._errPoint = "BaseForm.GetReadExcelFileName";
            string svCurDir = Directory.GetCurrentDirectory();
            string excelFile = "";
            openFileDlg.Filter = filter;
            if (openFileDlg.ShowDialog() == DialogResult.OK)
            {
                excelFile = openFileDlg.FileName;
            }
            Directory.SetCurrentDirectory(svCurDir);
            return excelFile;
        }

        public void SetEventFlag(bool eventFlag)
        {
            // Passing false stops SetEditFlg from marking edits even while EventOk is true.
            // Passing true lets EventOk decide again.
            this.priv_EventFlg = eventFlag;
        }

        #endregion

        #region ｺﾝﾄﾛｰﾙ作成

        /// <summary>
        /// 各コントロールの作成
        /// </summary>
        public void CreateNewControl()
        {
            // Layout is suspended while the form's size, colors and controls are set up. Each
            // control kind is created only when its definition count is above zero, so the array
            // for a kind with count 0 stays null, and every later loop checks the count before
            // touching that array.
            _errPoint = "BaseForm.CreateControl";
            this.SuspendLayout();

            // The title assigned a few lines below replaces this text, so FormTitle is what the
            // user sees.
            this.Text = this.defCls.FormName;
            // The client area is measured in grid units. FormWidth 40 and FormHeight 20 give 520
            // by 520 pixels.
            this.ClientSize = new System.Drawing.Size((int)(cMarginX * this.defCls.FormWidth), (int)(cMarginY * this.defCls.FormHeight));
            this.Name = this.defCls.FormObject;
            this.Text = this.defCls.FormTitle;
            // The color is written as three comma-separated components. An empty value assigns
            // Color.Empty, which returns the form to its default color.
            if (this.defCls.Backcolor != "")
            {
                this.BackColor = CreateBackColor(this.defCls.Backcolor);
            }
            else
            {
                this.BackColor = Color.Empty;
            }
            // The image name is resolved under envCls.Outform. GetBit returns null for a missing
            // file, which clears the background instead of failing.
            if (this.defCls.Image != "")
            {
                this.BackgroundImage = GetBit(defCls.Image);
            }
            else
            {
                this.BackgroundImage = null;
            }

            // Creation order matters to OriginalEvent overrides: buttons, texts, checks, radios,
            // combos, labels, spreads, groups, pickers, images, then code controls. When
            // OriginalEvent runs for one kind, the arrays of the kinds created later are still
            // null.
            if (this.defCls.ButtonNum > 0) {
                this.CreateBtn();
            }
            if (this.defCls.TextNum > 0)
            {
                this.CreateText();
            }
            if (this.defCls.CheckButtonNum > 0)
            {
                this.CreateCheckBox();
            }
            if (this.defCls.RadioButtonNum > 0)
            {
                this.CreateRadioButton();
            }
            if (this.defCls.ComboBoxNum > 0)
            {
                this.CreateComboBox();
            }
            if (this.defCls.LabelNum > 0)
            {
                this.CreateLabel();
            }
            if (this.defCls.SpreadNum > 0)
            {
                this.CreateSpread();
            }
            if (this.defCls.GroupNum > 0)
            {
                this.CreateGroup();
            }
            if (this.defCls.TimePickerNum > 0)
            {
                this.CreateTimePicker();
            }
            if (this.defCls.ImageNum > 0)
            {
                this.CreateImage();
            }
            if (this.defCls.CodeCtlNum > 0)
            {
                this.CreateCode();
            }
            this.ResumeLayout(false);
        }

        private Color CreateBackColor(string backcol)
        {
            // If the first component starts with "0x" or "0X", all three components are read as
            // hexadecimal, because Convert.ToInt32 with base 16 accepts that prefix: "0x10,20,30"
            // gives 16, 32, 48. Otherwise each component is parsed as decimal, and a component
            // that does not parse becomes 0: "255,abc,0" gives 255, 0, 0. Fewer than three parts
            // throws, and so does a component outside 0 to 255, which FromArgb rejects. A lone
            // "0x" fails the length test and is treated as decimal.
            int r = 0, g = 0, b = 0;
            string[] rgb = backcol.Split(',');
            if (rgb[0].Length > 2 && (rgb[0].Substring(0, 2) == "0x" || rgb[0].Substring(0, 2) == "0X"))
            {
                r = Convert.ToInt32(rgb[0], 16);
                g = Convert.ToInt32(rgb[1], 16);
                b = Convert.ToInt32(rgb[2], 16);
            }
            else
            {
                int.TryParse(rgb[0], out r);
                int.TryParse(rgb[1], out g);
                int.TryParse(rgb[2], out b);
            }
            return Color.FromArgb(r, g, b);
        }

        /// <summary>
        /// コントロールの配置
        /// </summary>
        public void AddControlEach(Control ctr, Control labelCtr, EEMess.FormDetailCls detail)
        {
            // Applies one definition entry to an already created control. It sizes and positions
            // the control and its optional caption label, applies the image and color, and
            // attaches both to the form or to the group box named by Parent_Object.
            int i;
            bool added = false;
            // The cast also succeeds when labelCtr is null, so the null check that follows is the
            // only guard needed. Any other control type passed as the label would throw here.
            Label lbl = (Label)labelCtr;
            if (labelCtr != null)
            {
                labelCtr.Text = detail.LabelName;
                lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                // The label is LabelPosW grid columns wide and exactly one grid row high.
                labelCtr.Size = new System.Drawing.Size((int)(this.cMarginX * detail.LabelPosW), this.cMarginY);
                // Label rows use the label's own height minus its top margin as the row pitch. The
                // height is already 26 here and a label's default top margin is 0, so LabelPosY 2
                // lands at y = 52, on the same row as a control at DataPosY 2.
                labelCtr.Location = new System.Drawing.Point((int)(this.cMarginX * detail.LabelPosX), (int)((labelCtr.Height - labelCtr.Margin.Top) * detail.LabelPosY));
            }
            // Multi-row text boxes multiply the box's current height, not cMarginY, by DataPosH.
            // Spread grids are left at the size CreateSpreadEach gave them, and every other
            // control gets DataPosW by DataPosH grid units.
            if (detail.ObjectType == EEMess.FormDefCls.cTextType && detail.DataPosH > 1)
            {
                ctr.Size = new System.Drawing.Size((int)(this.cMarginX * detail.DataPosW), (int)(ctr.Height * detail.DataPosH));
            }
            else if (detail.ObjectType != EEMess.FormDefCls.cSpreadType)
            {
                ctr.Size = new System.Drawing.Size((int)(this.cMarginX * detail.DataPosW), (int)(this.cMarginY * detail.DataPosH));
            }
            // Multi-row controls start at the top of their grid row. Single-row controls are
            // centered in the 26-pixel row with integer division: DataPosY 2 and a height of 20
            // give y = 52 + 3 = 55.
            if (detail.DataPosH > 1)
            {
                ctr.Location = new System.Drawing.Point((int)(this.cMarginX * detail.DataPosX), (int)(this.cMarginY * detail.DataPosY));
            }
            else
            {
                ctr.Location = new System.Drawing.Point((int)(this.cMarginX * detail.DataPosX), (int)(this.cMarginY * detail.DataPosY + (cMarginY - ctr.Height) / 2));
            }

            // Picture boxes already received their picture as Image in CreateImage. Every other
            // control takes the definition image as its background.
            if (detail.ObjectType != EEMess.FormDefCls.cImageBox)
            {
                if (detail.Image != "")
                {
                    ctr.BackgroundImage = GetBit(detail.Image);
                }
            }
            // The caption label takes the same background color as its control, so the pair looks
            // like a single field.
            if (detail.Backcolor != "")
            {
                ctr.BackColor = CreateBackColor(detail.Backcolor);
                if (labelCtr != null)
                {
                    labelCtr.BackColor = CreateBackColor(detail.Backcolor);
                }
            }

            // A blank Parent_Object, ignoring spaces, places the control on the form itself.
            // Otherwise the control goes into the first group box whose definition Id matches.
            // Group boxes pass through this method too, so a group can be nested inside another
            // group.
            if (detail.Parent_Object.Trim() == "")
            { //親なし コントロールに追加
                added = true;
                this.Controls.Add(ctr);
                if (labelCtr != null)
                {
                    this.Controls.Add(labelCtr);
                }
            }
            else
            { // グループに追加
                for (i = 0; i < this.defCls.GroupNum; i++)
                {
                    // Parent_Object is compared exactly as stored here, without the trimming used
                    // in the blank test above.
                    if (detail.Parent_Object == defCls[EEMess.FormDefCls.cGroupType,i].Id)
                    {
                        this.myGroup[i].Controls.Add(ctr);
                        if (labelCtr != null)
                        {
                            this.myGroup[i].Controls.Add(labelCtr);
                        }
                        added = true;
                        break;
                    }
                }
            }

            // A control whose parent group is not found ends up in no container, so it is never
            // shown. This message is the only sign of that.
            if (!added) {
                System.Windows.Forms.MessageBox.Show("コントロールへの追加に失敗しました。");
            }
        }

        /// <summary>
        /// Places every created control through AddControlEach. Group boxes come first, and each
        /// code control runs DispInit only after it has been placed, so its sub-parts are laid out
        /// with the settings CreateCodeEach stored. Text, combo, spread and picker controls pass
        /// their caption label, which may be null.
        /// </summary>
        public virtual void AddControl()
        {
            int i;
            _errPoint = "BaseForm.AddControl";
            if (defCls.GroupNum > 0)
            {
                // The loop bounds come from the arrays CreateNewControl built, and those arrays
                // are sized from the same counts tested just above.
                for (i = 0; i < myGroup.Length; i++)
                {
                    AddControlEach(myGroup[i], null, defCls[EEMess.FormDefCls.cGroupType,i]);
                }
            }
            if (defCls.ButtonNum > 0)
            {
                for (i = 0; i < myButtons.Length; i++)
                {
                    AddControlEach(myButtons[i], null, defCls[EEMess.FormDefCls.cButtonType, i]);
                }
            }
            if (defCls.TextNum > 0)
            {
                for (i = 0; i < myText.Length; i++)
                {
                    AddControlEach(myText[i], localLabel[EEMess.FormDefCls.cTextType][i], defCls[EEMess.FormDefCls.cTextType, i]);
                }
            }
            if (defCls.CheckButtonNum > 0)
            {
                for (i = 0; i < myCheck.Length; i++)
                {
                    if (myCheck[i] != null)
                    {
                        AddControlEach(myCheck[i], null, defCls[EEMess.FormDefCls.cCheckType, i]);
                    }
                }
            }
            if (defCls.RadioButtonNum > 0)
            {
                for (i = 0; i < myRadio.Length; i++)
                {
                    AddControlEach(myRadio[i], null, defCls[EEMess.FormDefCls.cRadioType, i]);
                }
            }
            if (defCls.ComboBoxNum > 0)
            {
                for (i = 0; i < myCombo.Length; i++)
                {
                    // For combos skipped in CreateComboBox the label entry is null, so the unnamed
                    // combo is placed without a caption.
                    AddControlEach(myCombo[i], localLabel[EEMess.FormDefCls.cComboType][i], defCls[EEMess.FormDefCls.cComboType, i]);
                }
            }
            if (defCls.LabelNum > 0)
            {
                for (i = 0; i < myLabel.Length; i++)
                {
                    if (myLabel[i] != null)
                    {
                        AddControlEach(myLabel[i], null, defCls[EEMess.FormDefCls.cLabelType, i]);
                    }
                }
            }
            if (defCls.SpreadNum > 0)
            {
                for (i = 0; i < mySpread.Length; i++)
                {
                    AddControlEach(mySpread[i], localLabel[EEMess.FormDefCls.cSpreadType][i], defCls[EEMess.FormDefCls.cSpreadType, i]);
                }
            }
            if (defCls.TimePickerNum > 0)
            {
                for (i = 0; i < myTimePicker.Length; i++)
                {
                    AddControlEach(myTimePicker[i], localLabel[EEMess.FormDefCls.cTimePicker][i], defCls[EEMess.FormDefCls.cTimePicker, i]);
                }
            }
            if (defCls.ImageNum > 0)
            {
                for (i = 0; i < myImage.Length; i++)
                {
                    AddControlEach(myImage[i], null, defCls[EEMess.FormDefCls.cImageBox, i]);
                }
            }
            if (defCls.CodeCtlNum > 0)
            {
                for (i = 0; i < myCode.Length; i++)
                {
                    AddControlEach(myCode[i], null, defCls[EEMess.FormDefCls.cCodeCtl, i]);
                    // DispInit must follow AddControlEach: the code control's own sub-parts are
                    // set up only after it has its final size and parent.
                    myCode[i].DispInit();
                }
            }
        }

        // ボタンの作成
        private void CreateBtn()
        {
            // Buttons with DataType 0 are disabled. Handlers are attached only on a normal input
            // screen (optFlg 0) and only when OriginalEvent returns false. The Ids SaveBtn,
            // CopyBtn, NewBtn and DeleteBtn get their dedicated handlers, and every other button
            // goes through myButtons_Click, which uses the definition's InputRestrict and
            // InputCond1.
            _errPoint = "BaseForm.CreateBtn";
            int i;
            this.myButtons = new Button[defCls.ButtonNum];
            EEMess.FormDetailCls detail ;

            for (i = 0; i < myButtons.Length; i++)
            {
                myButtons[i] = new Button();
                detail = this.defCls[EEMess.FormDefCls.cButtonType,i];
                myButtons[i].Name = detail.Id;
                myButtons[i].Text = detail.LabelName;

                if (detail.DataType == 0)
                {
                    myButtons[i].Enabled = false;
                }
                myButtons[i].TabIndex = detail.Tab_Index;

                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    if (detail.Id == "SaveBtn")
                    {
                        myButtons[i].Click += new System.EventHandler(this.Save_Click);
                    }
                    else if (detail.Id == "CopyBtn")
                    {
                        myButtons[i].Click += new System.EventHandler(this.Copy_Click);
                    }
                    else if (detail.Id == "NewBtn")
                    {
                        myButtons[i].Click += new System.EventHandler(this.New_Click);
                    }
                    else if (detail.Id == "DeleteBtn")
                    {
                        myButtons[i].Click += new System.EventHandler(this.Delete_Click);
                    }
                    else
                    {
                        myButtons[i].Click += new System.EventHandler(this.myButtons_Click);
                    }
                }
            }
        }

        /// <summary>
        /// Hook called for each control while it is being created, with its definition and its
        /// index within its own kind. Returning true tells the creator that the derived form wired
        /// its own events, so no default handler is attached. For code controls the return value is
        /// ignored.
        /// </summary>
        public virtual bool OriginalEvent(EEMess.FormDetailCls detail, int i)
        {
            return false;
        }

        /// <summary>
        /// Picture boxes get their picture from the image file named in the definition. A missing
        /// file leaves the box empty, because GetImage returns null.
        /// </summary>
        private void CreateImage()
        {
            int i;
            _errPoint = "BaseForm.CreateImage";
            this.myImage = new PictureBox[defCls.ImageNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myImage.Length; i++)
            {
                myImage[i] = new PictureBox();
                detail = this.defCls[EEMess.FormDefCls.cImageBox, i];
                myImage[i].Name = detail.Id;
                if (detail.Image != "")
                {
                    myImage[i].Image = GetImage(detail.Image);
                }
            }
        }
        // テキストボックスの作成
        private void CreateText()
        {
            // Creates each text box together with a caption label named "LcalT" plus its index. It
            // sets the length limit, the multi-line mode, the IME mode and read-only state, and
            // attaches the edit-tracking handler that matches the entry.
            int i ;
            _errPoint = "BaseForm.CreateText";
            this.myText = new TextBox[defCls.TextNum];
            this.localLabel[EEMess.FormDefCls.cTextType] = new Label[defCls.TextNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myText.Length; i++)
            {
                myText[i] = new TextBox();
                detail = this.defCls[EEMess.FormDefCls.cTextType,i];
                localLabel[EEMess.FormDefCls.cTextType][i] = new Label();
                localLabel[EEMess.FormDefCls.cTextType][i].Name = "LcalT" + i.ToString();
                myText[i].Name = detail.Id;

                // For text and non-numeric restrictions, InputCond1 is the maximum number of
                // characters. For numeric restrictions (1, 2 and 4), the limit is the length of the
                // longer bound written out. With bounds 0 and 99999, that is 5 characters.
                if (detail.InputRestrict == 0 || detail.InputRestrict == 3 || detail.InputRestrict == 5)
                {
                    myText[i].MaxLength = detail.InputCond1;
                }
                else
                {
                    // The ToString length includes a minus sign, so a lower bound of -100 allows
                    // four characters.
                    int len = detail.InputCond2.ToString().Length;
                    int len2 = detail.InputCond4.ToString().Length;
                    if (len < len2)
                    {
                        len = len2;
                    }
                    myText[i].MaxLength = len;
                }
                // A box taller than one grid row becomes multi-line. Single-line boxes with
                // restrictions 1 to 4 have the input method editor disabled, so the user types
                // characters directly.
                if (detail.DataPosH > 1)
                {
                    myText[i].Multiline = true;
                }
                else
                {
                    myText[i].Multiline = false;
                    if (detail.InputRestrict == 1 || detail.InputRestrict == 2 || detail.InputRestrict == 3 || detail.InputRestrict == 4)
                    {
                        myText[i].ImeMode = ImeMode.Disable;
                    }
                }
                // DataType 0 makes the text box read-only, which also makes CheckEachTxt skip it.
                if (detail.DataType == 0)
                {
                    myText[i].ReadOnly = true;
                }
                myText[i].TabIndex = detail.Tab_Index;

                // The "TextZip" ObjectID looks up an address once the box is validated.
                // Restriction 4 reformats the number with digit grouping on LostFocus. All other
                // boxes only record an edit on LostFocus.
                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    if (detail.ObjectID == "TextZip")
                    {
                        myText[i].Validated += new System.EventHandler(this.zip_Validated);
                    }
                    else if (detail.InputRestrict == 4)
                    {
                        myText[i].LostFocus += new System.EventHandler(this.myTextdec_TextChanged);
                    }
                    else
                    {
                        myText[i].LostFocus += new System.EventHandler(this.myText_LostFocus);
                    }
                }
            }
        }
        // チェックボタンの作成
        private void CreateCheckBox()
        { //チェックボックスの作成
            // Creates the check boxes with their caption as the control's own text. Disabled when
            // DataType is 0; on a normal input screen each checked-state change records an edit
            // unless OriginalEvent claims the box.
            int i;
            _errPoint = "BaseForm.CreateCheckBox";
            this.myCheck = new CheckBox[defCls.CheckButtonNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myCheck.Length; i++)
            {
                this.myCheck[i] = new CheckBox();
                detail = this.defCls[EEMess.FormDefCls.cCheckType,i];
                myCheck[i].Name = detail.Id;
                myCheck[i].Text = detail.LabelName;
                myCheck[i].TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                if (detail.DataType == 0)
                {
                    myCheck[i].Enabled = false;
                }
                myCheck[i].TabIndex = detail.Tab_Index;
                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    this.myCheck[i].CheckedChanged += new System.EventHandler(this.myCheck_Checked);
                }
            }
        }
        // グループボックスの作成
        private void CreateGroup()
        {
            // Creates group boxes with their caption text. They get no event handlers, and
            // AddControl places them before the other controls.
            int i;
            _errPoint = "BaseForm.GroupBox";
            this.myGroup = new GroupBox[defCls.GroupNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myGroup.Length; i++)
            {
                myGroup[i] = new GroupBox();
                detail = this.defCls[EEMess.FormDefCls.cGroupType,i];
                myGroup[i].Name = detail.Id;
                myGroup[i].Text = detail.LabelName;
                if (detail.DataType == 0) 
                {
                    myGroup[i].Enabled = false;
                }
                myGroup[i].TabIndex = detail.Tab_Index;
            }
        }
        // 日付
        private void CreateTimePicker()
        {
            // Creates each date picker together with a caption label named "LcalCC" plus its
            // index. NullValue is set to an empty string, and edits are tracked through
            // TextChanged on normal input screens.
            int i;
            _errPoint = "BaseForm.CreateTimePicker";
            this.myTimePicker = new NullableDateTimePicker[defCls.TimePickerNum];
            this.localLabel[EEMess.FormDefCls.cTimePicker] = new Label[defCls.TimePickerNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myTimePicker.Length; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTimePicker,i];
                localLabel[EEMess.FormDefCls.cTimePicker][i] = new Label();
                localLabel[EEMess.FormDefCls.cTimePicker][i].Name = "LcalCC" + i.ToString();
                myTimePicker[i] = new NullableDateTimePicker();
                this.myTimePicker[i].NullValue = "";
                myTimePicker[i].Name = detail.Id;
                if (detail.DataType == 0)
                {
                    myTimePicker[i].Enabled = false;
                }
                myTimePicker[i].TabIndex = detail.Tab_Index;
                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    this.myTimePicker[i].TextChanged += new System.EventHandler(this.myTimePicker_TextChanged);
                }
            }
        }
        /// <summary>
        /// Creates the radio buttons. Their checked state is never written back by SetData; GetStat
        /// reads two specific ones by name.
        /// </summary>
        private void CreateRadioButton()
        {
            int i;
            _errPoint = "BaseForm.CreateRadioButton";
            this.myRadio = new RadioButton[defCls.RadioButtonNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myRadio.Length; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cRadioType,i];
                myRadio[i] = new RadioButton();
                this.myRadio[i].Name = detail.Id;
                this.myRadio[i].Text = detail.LabelName;
                if (detail.DataType == 0)
                {
                    myRadio[i].Enabled = false;
                }
                myRadio[i].TabIndex = detail.Tab_Index;
                myRadio[i].TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    this.myRadio[i].CheckedChanged += new System.EventHandler(this.myRadio_Checked);
                }
            }
        }

        // コンボ
        private void CreateComboBox()
        {
            // Entries with SaveFlg 7 and DataType 0 still get a ComboBox object but no name,
            // label, list or handler. SearchIndexCmb can then never find them, and AddControl
            // places them without a caption.
            int i ;
            _errPoint = "BaseForm.CreateComboBox";
            this.myCombo = new ComboBox[defCls.ComboBoxNum];
            this.localLabel[EEMess.FormDefCls.cComboType] = new Label[defCls.ComboBoxNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myCombo.Length; i++)
            {
                myCombo[i] = new ComboBox();
                detail = this.defCls[EEMess.FormDefCls.cComboType,i];
                if (detail.SaveFlg == 7 && detail.DataType == 0)
                {
                    continue;
                }
                localLabel[EEMess.FormDefCls.cComboType][i] = new Label();
                localLabel[EEMess.FormDefCls.cComboType][i].Name = "LcalC" + i.ToString();
                myCombo[i].Name = detail.Id;
                if (detail.DataType == 0)
                {
                    myCombo[i].Enabled = false;
                }
                myCombo[i].TabIndex = detail.Tab_Index;
                // InputRestrict 0 makes the combo a select-only list. Any other value leaves it
                // editable, and a positive InputCond2 then limits the typed text length.
                if (detail.InputRestrict == 0)
                {
                    myCombo[i].DropDownStyle = ComboBoxStyle.DropDownList;
                }
                if ((int)detail.InputCond2 > 0)
                {
                    myCombo[i].MaxLength = (int)detail.InputCond2 ;
                }
                // The list is bound before the change handler is attached, so selection changes
                // caused by data binding do not record an edit.
                this.SetComblist(i);

                if (optFlg == 0 && !this.OriginalEvent(detail, i))
                {
                    myCombo[i].SelectedIndexChanged += new System.EventHandler(this.myCombo_SelectedIndexChanged);
                }
            }
        }
        /// <summary>
        /// Binds the combo at index idx to the selection table the definition returns for its Id.
        /// The table must have "Code" and "Value" columns: Value is shown and Code becomes
        /// SelectedValue. When InputCond3 is 1, a blank row with Code "0" is inserted at the top. A
        /// null table leaves the combo unbound and empty.
        /// </summary>
        public void SetComblist(int idx)
        {
            DataTable dt = this.defCls.GetSelData(defCls[EEMess.FormDefCls.cComboType,idx].Id);
            //　ソース
            if (dt != null)
            {
                this.myCombo[idx].DataSource = dt;
                if (defCls[EEMess.FormDefCls.cComboType,idx].InputCond3 == 1)
                {
                    // The blank row is inserted after binding, and the bound list picks up the new
                    // row because it reads from the same DataTable.
                    DataRow r = dt.NewRow();
                    r["Code"] = "0";
                    r["Value"] = "";
                    dt.Rows.InsertAt(r, 0);
                }
                myCombo[idx].ValueMember = "Code";
                myCombo[idx].DisplayMember = "Value";
            }
        }
        /// <summary>
        /// Creates free-standing labels with left-aligned text. They get no events and are not read
        /// back by SetData.
        /// </summary>
        private void CreateLabel()
        {
            int i;
            _errPoint = "BaseForm.CreateLabel";
            myLabel = new Label[defCls.LabelNum];
            EEMess.FormDetailCls detail;
            for (i = 0; i < myLabel.Length; i++)
            {
                myLabel[i] = new Label();
                detail = this.defCls[EEMess.FormDefCls.cLabelType,i];
                myLabel[i].Name = detail.Id;
                myLabel[i].Text = detail.LabelName;
                myLabel[i].TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            }
        }
        #endregion
        // スプレッドの作成
        public void CreateSpreadEach(int i)
        {
            // Configures grid i from its definition. For InputRestrict 0 it sizes the sheet from
            // SpreadMem[i], where FormWidth is the column count and FormHeight the sheet rows per
            // record, and registers one named cell style per column Id for AddSpreadRow to apply
            // later. Other grids only get their size. The row count is reset to 0 at the end,
            // because the data rows are added later by AddSpreadRow.
            int j;
            EEMess.FormDetailCls detail = this.defCls[EEMess.FormDefCls.cSpreadType,i];

            mySpread[i].Name = detail.Id;

            mySpread[i].Location = new System.Drawing.Point((int)(cMarginX * detail.DataPosX), (int)(cMarginY * detail.DataPosY));

            // Alternation is per sheet row: with two sheet rows per record, the two rows of a
            // record get different colors.
            this.mySpread[i].ActiveSheet.AlternatingRows.Count = 2;
            this.mySpread[i].ActiveSheet.AlternatingRows[0].BackColor = System.Drawing.Color.Empty;
            this.mySpread[i].ActiveSheet.AlternatingRows[1].BackColor = System.Drawing.Color.LightCyan;

            if (detail.InputRestrict == 0) 
            {
                mySpread[i].Sheets[0].ColumnCount = (int)this.SpreadMem[i].FormWidth;
                mySpread[i].Sheets[0].RowCount = (int)this.SpreadMem[i].FormHeight;
                mySpread[i].Width = (int)(detail.DataPosW * cMarginX);
                mySpread[i].Height = (int)(detail.DataPosH * cMarginY);
                this.mySpread[i].Sheets[0].ColumnHeader.RowCount = (int)this.SpreadMem[i].FormHeight;
                // Columns 0 to ObjNum-1 are numbered by definition order and get centered text and
                // auto sort. Widths and header cells below are instead addressed by each entry's
                // DataPosX.
                for (j = 0; j < this.SpreadMem[i].ObjNum; j++)
                {
                    mySpread[i].Sheets[0].Columns[j].VerticalAlignment = FarPoint.Win.Spread.CellVerticalAlignment.Center;
                    this.mySpread[i].ActiveSheet.Columns[j].AllowAutoSort = true;
                    // Entries with DataPosW 0 get no cell style, header text or width, and
                    // AddSpreadRow skips them only when their DataPosX is also 0.
                    if (this.SpreadMem[i][j].DataPosW != 0)
                    {
                        EEMess.FormDetailCls detCls = this.SpreadMem[i][j];
                        if (detCls.ObjectType == EEMess.FormDefCls.cComboType)
                        {
                            this.AddSpreadComboBox(this.mySpread[i], detCls, i);
                        }
                        else if (detCls.ObjectType == EEMess.FormDefCls.cTextType)
                        {
                            if (detCls.InputRestrict == 1 || detCls.InputRestrict == 2)
                            {
                                this.AddTextNum(this.mySpread[i], detCls, i);
                            }
                            else if (detCls.InputRestrict == 3)
                            {
                                this.AddTextAsc(this.mySpread[i], detCls, i);
                            }
                            else
                            {
                                this.AddTextAll(this.mySpread[i], detCls, i);
                            }
                        }
                        else if (detCls.ObjectType == EEMess.FormDefCls.cButtonType)
                        {
                            this.AddBtn(this.mySpread[i], detCls, i);
                        }
                        else if (detCls.ObjectType == EEMess.FormDefCls.cTimePicker)
                        {
                            this.AddTextDate(this.mySpread[i], detCls, i);
                        }
                        else if (detCls.ObjectType == EEMess.FormDefCls.cCheckType)
                        {
                            this.AddCheck(this.mySpread[i], detCls, i);
                        }
                        // Definition positions are 1-based. With Validate 1, DataPosY 1 and
                        // DataPosX 3, the caption goes into header cell (0, 2).
                        if (detCls.Validate == 1)
                        {
                            this.mySpread[i].Sheets[0].ColumnHeader.Cells[(int)detCls.DataPosY - 1, (int)detCls.DataPosX - 1].Value = detCls.LabelName;
                        }
                        // A positive DataPosW sets the column width: 8 gives 104 pixels. A
                        // negative value is a span count instead, so -3 makes the header cell
                        // cover three columns and leaves the width unchanged.
                        if (detCls.DataPosW > 0)
                        {
                            this.mySpread[i].Sheets[0].Columns[(int)detCls.DataPosX - 1].Width = (int)(detCls.DataPosW * cMarginX);
                        }
                        else if (detCls.DataPosW < 0) 
                        {
                            this.mySpread[i].Sheets[0].ColumnHeader.Cells.Get((int)(detCls.DataPosY - 1), (int)(detCls.DataPosX - 1)).ColumnSpan = (int)(detCls.DataPosW * -1);
                        }
                    }
                }
            }
            else 
            {
                // Grids without a column definition get only their outer size. DispData does not
                // fill them, so a derived form must load their contents.
                mySpread[i].Width = (int)(detail.DataPosW * cMarginX);
                mySpread[i].Height = (int)(detail.DataPosH * cMarginY);
            }
            if (detail.Backcolor != "")
            {
                // GrayAreaBackColor colors the empty area of the control beyond the last row and
                // column.
                this.mySpread[i].Sheets[0].GrayAreaBackColor = this.CreateBackColor(detail.Backcolor);
            }
            if (detail.DataType == 0)
            {
                mySpread[i].Enabled = false;
            }
            mySpread[i].TabIndex = detail.Tab_Index;
            mySpread[i].Visible = true;
            mySpread[i].HorizontalScrollBarPolicy = FarPoint.Win.Spread.ScrollBarPolicy.AsNeeded;
            // Setting RowCount to 0 removes any data rows but keeps the header rows configured
            // above.
            mySpread[i].Sheets[0].RowCount = 0;

            // On a normal input screen, cell clicks, sorts and cell changes are routed to virtual
            // handlers; only the change handler records an edit.
            if (optFlg == 0 && !this.OriginalEvent(detail, i))
            {
                this.mySpread[i].CellClick += new FarPoint.Win.Spread.CellClickEventHandler(this.mySpread_CellClick);
                this.mySpread[i].AutoSortedColumn += new FarPoint.Win.Spread.AutoSortedColumnEventHandler(this.mySpread_Sort);
                this.mySpread[i].Change += new FarPoint.Win.Spread.ChangeEventHandler(this.mySpread_Change);
            }
        }
        /// <summary>
        /// Shows row 0 of the DataBufName table in the text boxes, combos and date pickers whose
        /// SaveFlg is nonzero and which have no ParentControl, and fills each grid with a column
        /// definition from its "Data" table. Nothing happens on a display-only screen (optFlg 1) or
        /// when the table is missing or empty. Check boxes, radio buttons and code controls are not
        /// loaded here.
        /// </summary>
        public virtual void DispData() // データを表示
        {
            int i;
            EEMess.FormDetailCls detail;

            if (this.DataBuf == null || this.optFlg == 1)
            {
                return;
            }

            // Looking up a missing table name in a DataTableCollection returns null, so this test
            // covers a form whose data was never read.
            if (this.DataBuf.Tables[this.DataBufName] == null) // データバッファがない場合は終了
            {
                return;
            }
            else if (this.DataBuf.Tables[this.DataBufName].Rows.Count == 0)
            {
                return;
            }

            // EventOk stays false when this method returns: the value changes below fire change
            // events that must not count as edits. The Shown handler sets it back to true after
            // InitData.
            this.EventOk = false;
            this.ClearData();
            for (i = 0; i < this.defCls.TextNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTextType,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    if (this.DataBuf.Tables[this.DataBufName].Columns.Contains(detail.Id))
                    {
                        // A column missing from the table blanks the box, which keeps it from
                        // showing a value left over from an earlier record.
                        this.myText[i].Text = this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id].ToString();
                    }
                    else
                    {
                        this.myText[i].Text = "";
                    }
                }
            }
            for (i = 0; i < this.defCls.ComboBoxNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cComboType,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    // For SaveFlg 7 the value is written as text into the combo whose Name equals
                    // this entry's ObjectID, not into myCombo[i]. The column is read without a
                    // Contains check, so it must exist in the table.
                    if (detail.SaveFlg == 7)
                    {
                        int cmbIdx = SearchIndexCmb(detail.ObjectID);
                        if (cmbIdx >= 0) {
                            this.myCombo[cmbIdx].Text = this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id].ToString();
                        }
                        continue;
                    }
                    if (this.DataBuf.Tables[this.DataBufName].Columns.Contains(detail.Id))
                    {
                        // A DBNull value clears the selection when InputCond1 is 0 and clears the
                        // typed text otherwise. Any other value is matched against the Code column
                        // through SelectedValue.
                        if (this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id] == DBNull.Value)
                        {
                            if (detail.InputCond1 == 0)
                            {
                                this.myCombo[i].SelectedIndex = -1;
                            }
                            else
                            {
                                this.myCombo[i].Text = "";
                            }
                        }
                        else
                        {
                            this.myCombo[i].SelectedValue = this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id].ToString();
                        }
                    }
                    else
                    {
                        this.myCombo[i].SelectedIndex = -1;
                    }
                }
            }
            for (i = 0; i < this.defCls.TimePickerNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTimePicker,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    if (this.DataBuf.Tables[this.DataBufName].Columns.Contains(detail.Id))
                    {
                        // An empty string leaves the picker empty. A string that DateTime.TryParse
                        // rejects also leaves it empty, because ClearData already set Value to
                        // null.
                        if (this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id].ToString() == "")
                        {
                            this.myTimePicker[i].Value = null;
                        }
                        else
                        {
                            DateTime dt;
                            if (DateTime.TryParse(this.DataBuf.Tables[this.DataBufName].Rows[0][detail.Id].ToString(), out dt))
                            {
                                this.myTimePicker[i].Value = dt;
                            }
                        }
                    }
                    else
                    {
                        this.myTimePicker[i].Value = null;
                    }
                }
            }
            for (i = 0; i < this.defCls.SpreadNum; i++)
            {
                if (this.defCls[EEMess.FormDefCls.cSpreadType,i].InputRestrict == 0)
                {
                    // Grid i reads the table named "Data" plus i + 1, so the first grid reads
                    // "Data1".
                    this.DispSearchData(i, "Data" + (i + 1).ToString());
                }
            }
        }

        /// <summary>
        /// Resets every control kind to its blank state and leaves EventOk false for the caller to
        /// restore. Numeric text boxes (restrictions 1, 2 and 4) get "0" and others "". A combo
        /// with items selects its first row, which is the blank row when InputCond3 is 1. Pickers
        /// become null, grids lose all rows, and code controls are cleared. Check boxes and radio
        /// buttons keep their state.
        /// </summary>
        public virtual void ClearData()
        {
            int i;
            this.EventOk = false;
            EEMess.FormDetailCls detail;
            for (i = 0; i < this.defCls.TextNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTextType,i];
                if (detail.InputRestrict == 1 || detail.InputRestrict == 2 || detail.InputRestrict == 4)
                {
                    this.myText[i].Text = "0";
                }
                else
                {
                    this.myText[i].Text = "";
                }
            }
            for (i = 0; i < this.defCls.ComboBoxNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cComboType,i];
                if (this.myCombo[i].Items.Count > 0)
                {
                    this.myCombo[i].SelectedIndex = 0;
                }
            }
            for (i = 0; i < this.defCls.TimePickerNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTimePicker,i];
                this.myTimePicker[i].Value = null;
            }
            for (i = 0; i < this.defCls.SpreadNum; i++)
            {
                if (this.mySpread[i] != null)
                {
                    this.mySpread[i].Sheets[0].Rows.Count = 0;
                }
            }
            for (i = 0; i < this.defCls.CodeCtlNum; i++)
            {
                if (myCode[i] != null) {
                    myCode[i].ClearCode();
                }
            }
        }

        /// <summary>
        /// Loads every row of the named table into grid i, then labels each record's first sheet
        /// row with its 1-based record number and spans the row header over the record's rows. With
        /// FormHeight 2, record j = 2 starts at sheet row 4, is labeled "3" and spans two rows.
        /// </summary>
        public virtual void DispSearchData(int i, string Dtname) 
        {
            AddSpreadRow(i, 0, 0, Dtname);
            int j;
            for (j = 0; j < DataBuf.Tables[Dtname].Rows.Count; j++) 
            {
                mySpread[i].Sheets[0].RowHeader.Cells[(int)(j*this.SpreadMem[i].FormHeight), 0].RowSpan = (int)this.SpreadMem[i].FormHeight;
                mySpread[i].Sheets[0].RowHeader.Rows[j * (int)this.SpreadMem[i].FormHeight].Label = (j + 1).ToString();
            }
        }
        /// <summary>
        /// Writes records into grid spidx in one of two modes. When count is positive, count * rowH
        /// blank rows are inserted at sheet row idx and the defined cells are set to "". When count
        /// is 0, the sheet is resized to the table's row count times rowH and every record is
        /// copied from the table. Either way each written cell gets the named style registered
        /// under its column Id, and its row-header text is cleared.
        /// </summary>
        public void AddSpreadRow(int spidx, int idx, int count, string Dtname) 
        {
            int j,k;
            int l;
            int startRow, endRow;
            EEMess.FormDetailCls detail;
            FarPoint.Win.Spread.StyleInfo style;
            FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel;
            FarPoint.Win.Spread.Model.DefaultSheetStyleModel styleModel;
            int rowH;

            // An index past the last grid returns without doing anything.
            if (this.mySpread.Length <= spidx)
            {
                return;
            }

            // rowH is the number of sheet rows one record occupies, taken from the column
            // definition's FormHeight.
            rowH = (int)this.SpreadMem[spidx].FormHeight;
            if (count > 0)
            {
                this.mySpread[spidx].ActiveSheet.Rows.Add(idx, count * rowH);
                startRow = idx;
                endRow = idx + count;
            }
            else 
            {
                startRow = 0;
                // The table named by Dtname must exist in DataBuf in this mode; there is no null
                // check.
                endRow = DataBuf.Tables[Dtname].Rows.Count;
                mySpread[spidx].Sheets[0].RowCount = DataBuf.Tables[Dtname].Rows.Count * rowH;
            }

            FarPoint.Win.Spread.SheetView sh = this.mySpread[spidx].ActiveSheet;
            // Writing through the sheet's data and style models sets each cell's value and style
            // by row and column.
            dataModel = sh.Models.Data as FarPoint.Win.Spread.Model.DefaultSheetDataModel;
            styleModel = sh.Models.Style as FarPoint.Win.Spread.Model.DefaultSheetStyleModel;
            for (j = 0; j < SpreadMem[spidx].ObjNum; j++) 
            {
                detail = this.SpreadMem[spidx][j];
                // Definition entries with DataPosX 0 have no column and are skipped. Column idx2
                // is the 1-based DataPosX minus one.
                if ( detail.DataPosX != 0)
                {
                    int idx2 = (int)detail.DataPosX - 1;
                    // This looks up the style that one of the Add helpers registered under the
                    // same Id in CreateSpreadEach, so the cell gets that column's cell type.
                    style = this.mySpread[spidx].NamedStyles.Find(detail.Id);
                    for (k = startRow; k < endRow; k++)
                    {
                        // k counts records from startRow, whose block begins at sheet row
                        // startRow. The cell row is startRow + DataPosY - 1 + (k - startRow) *
                        // rowH. With startRow 0, rowH 2, DataPosY 2 and k 3, l = 1 + 6 = 7.
                        l = startRow + (int)detail.DataPosY - 1 + (k - startRow) * rowH;
                        styleModel.SetDirectInfo(l, idx2, style);
                        if (detail.DataPosW < 0) 
                        {
                            // The value is cast to int before the sign is flipped, so DataPosW -2
                            // spans the data cell over two columns.
                            mySpread[spidx].Sheets[0].Cells[l, idx2].ColumnSpan = (int)detail.DataPosW * -1;
                        }
                        if (count > 0)
                        {
                            dataModel.SetValue(l, idx2, "");
                        }
                        else if (this.DataBuf.Tables[Dtname].Columns.Contains(detail.Id))
                        {
                            // The stored value is written as it is, including DBNull, and the cell
                            // type decides how it is shown.
                            dataModel.SetValue(l, idx2, this.DataBuf.Tables[Dtname].Rows[k][detail.Id]);
                        }
                        else
                        {
                            dataModel.SetValue(l,idx2, "");
                        }
                        this.mySpread[spidx].ActiveSheet.RowHeader.Cells[l, 0].Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Removes all rows of the grid's first sheet but keeps its columns, styles and header
        /// rows.
        /// </summary>
        public void SpreadClear(int idx) 
        {
            this.mySpread[idx].Sheets[0].Rows.Count = 0;
        }
        /// <summary>
        /// Drops any table with this name and adds a fresh one built by CreateBufTbl. Values held
        /// in the old table are lost, so SetData and SetInitData always start from the column
        /// layout in the definition.
        /// </summary>
        public void AddDataBuf(string name) 
        {
            if (this.DataBuf.Tables[name] != null)
            {
                this.DataBuf.Tables.Remove(name);
            }
            DataTable dt = defCls.CreateBufTbl();
            dt.TableName = name;
            DataBuf.Tables.Add(dt);
        }

        /// <summary>
        /// Prepares a blank record to be edited. Nothing happens on a display-only screen or before
        /// DataBuf exists. The table is rebuilt and row 0 is made sure to exist, and then every
        /// defined object with a nonzero SaveFlg that has a matching column gets its start value.
        /// </summary>
        public virtual void SetInitData(string name) 
        {
            if (this.DataBuf == null || this.optFlg == 1)
            {
                return;
            }

            this.AddDataBuf(name);
            if (DataBuf.Tables[name].Rows.Count == 0)
            {
                DataBuf.Tables[name].Rows.Add(DataBuf.Tables[name].NewRow());
            }
            // チェック区分初期化
            for (int i = 0; i < this.defCls.ObjNum; i++)
            {
                if (defCls[i].SaveFlg != 0)
                {
                    EEMess.FormDetailCls detail = this.defCls[i];
                    if (DataBuf.Tables[name].Columns.Contains(detail.Id))
                    {
                        // Check and radio columns start as false. The "NationalityCmbNg" entry
                        // starts with the fixed string "392", and every other column starts as
                        // DBNull.
                        if (defCls[i].ObjectType == EEMess.FormDefCls.cCheckType || defCls[i].ObjectType == EEMess.FormDefCls.cRadioType)
                        {
                            this.DataBuf.Tables[name].Rows[0][detail.Id] = false;
                        }
                        else if(defCls[i].ObjectID == "NationalityCmbNg")
                        {
                            this.DataBuf.Tables[name].Rows[0][detail.Id] = "392";
                        }
                        else
                        {
                            this.DataBuf.Tables[name].Rows[0][detail.Id] = DBNull.Value;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Returns 1 when the radio button named "DispOnlyRadio" is checked and -2 otherwise. A
        /// checked "ModeRadio" forces -2 even if both are checked, and either button may be absent.
        /// </summary>
        public int GetStat()
        {
            int enteridx,dispidx;
            int st = -2;
            enteridx = this.SearchIndexRadio("ModeRadio");
            dispidx = this.SearchIndexRadio("DispOnlyRadio");
            if (dispidx >= 0 && myRadio[dispidx].Checked)
            {
                st = 1;
            }
            if (enteridx >= 0 && myRadio[enteridx].Checked)
            {
                st = -2; //以前は擬似登録も明細があったので-1だが、-2に変える。
            }
            return st;
        }

        // スプレッドの作成
        private void CreateSpread() 
        {
            // For each grid this creates the control with one added sheet, a caption label named
            // "LcalG" plus its index only when LabelName is not empty (otherwise the label slot
            // stays null), and, for InputRestrict 0, the column definition. SpreadMem[i] has to be
            // loaded before CreateSpreadEach, which reads its sizes and entries.
            _errPoint = "BaseForm.CreateSpread";
            this.mySpread = new FarPoint.Win.Spread.FpSpread[defCls.SpreadNum];
            this.localLabel[EEMess.FormDefCls.cSpreadType] = new Label[defCls.SpreadNum];
            this.SpreadMem = new EEMess.FormDefCls[defCls.SpreadNum];

            EEMess.FormDetailCls detail;
            FarPoint.Win.Spread.SheetView fp;
            int i;
            for (i = 0; i < this.mySpread.Length; i++) 
            {
                mySpread[i] = new FarPoint.Win.Spread.FpSpread();
                detail = this.defCls[EEMess.FormDefCls.cSpreadType,i];
                fp = new FarPoint.Win.Spread.SheetView();
                mySpread[i].Sheets.Add(fp);
                if (detail.LabelName != "")
                {
                    this.localLabel[EEMess.FormDefCls.cSpreadType][i] = new Label();
                    this.localLabel[EEMess.FormDefCls.cSpreadType][i].Name = "LcalG" + i.ToString();
                }
                if (detail.InputRestrict == 0)
                {
                    this.SpreadMem[i] = new EEMess.FormDefCls(this.envCls);
                    this.SpreadMem[i].Id = detail.InputCond3;
                    // The grid's column layout is a screen definition of its own, identified by
                    // InputCond3 and loaded with option 0 and permission "*".
                    this.SpreadMem[i].GetFormData(0, "*","");
                }
                this.CreateSpreadEach(i);
            }
        }
        // コードコントロールの作成
        private void CreateCode()
        {
            // sp is declared once, outside the loop, and passed by reference. Whatever position
            // GetChildControl leaves in it carries over from one code control to the next.
            int i, sp = 0;
            _errPoint = "BaseForm.CreateCode";
            EEMess.FormDetailCls detail;
            myCode = new CodeControl[this.defCls.CodeCtlNum];
            for (i = 0; i < myCode.Length; i++)
            {
                myCode[i] = new CodeControl();
                myCode[i].Visible = true;
                myCode[i].envCls = this.envCls;
                detail = this.defCls[EEMess.FormDefCls.cCodeCtl,i];
                myCode[i].Name = detail.Id;
                // The code control's list comes from the same selection data the definition
                // provides for plain combos, looked up by the control's Id.
                myCode[i].CmbSource = this.defCls.GetSelData(detail.Id);
                EEMess.FormDetailCls codeMem;
                // Each child entry returned for this control's Id configures one sub-part, until
                // GetChildControl returns null.
                while ((codeMem = this.defCls.GetChildControl(ref sp, detail.Id)) != null) {
                    this.CreateCodeEach(detail, myCode[i],codeMem);
                }

                // OriginalEvent is only called for its side effects here. There is no default
                // handler for code controls to skip.
                if (optFlg == 0)
                {
                    this.OriginalEvent(detail, i);
                }
            }
        }

        /// <summary>
        /// Copies one child definition into the matching sub-part of a code control, chosen by
        /// ObjectID: "CodeTxt", "CodeCmb", "NameTxt" or "CodeBtn". Any other ObjectID is ignored.
        /// Positions and sizes are passed in grid units as they stand in the definition.
        /// </summary>
        private void CreateCodeEach(EEMess.FormDetailCls detail, CodeControl myctl,EEMess.FormDetailCls codeMem)
        {
            if (codeMem.ObjectID == "CodeTxt")
            {
                if (codeMem.LabelName != "")
                {
                    myctl.CodeLabelWidth = codeMem.LabelPosW;
                    myctl.CodeLabelX = codeMem.LabelPosX;
                    myctl.CodeLabelY = codeMem.LabelPosY;
                    myctl.CodeLabelText = codeMem.LabelName;
                }
                myctl.CodeTextHeight = codeMem.DataPosH;
                // The code box's length limit comes from the parent entry's InputCond2, the
                // combo's limit from the parent's InputCond4, and the name box's limit from the
                // child's own InputCond1.
                myctl.CodeTextMaxLength = (int)detail.InputCond2;
                // DataType 1 means editable for the code box and the combo, but for the name box
                // DataType 1 disables it.
                if (codeMem.DataType == 1)
                {
                    myctl.CodeTextReadOnly = false;
                }
                else
                {
                    myctl.CodeTextReadOnly = true;
                }
                myctl.CodeTextWidth = codeMem.DataPosW;
                myctl.CodeTextX = codeMem.DataPosX;
                myctl.CodeTextY = codeMem.DataPosY;
            }
            else if (codeMem.ObjectID == "CodeCmb")
            {
                if (codeMem.LabelName != "")
                {
                    myctl.ComboLabelWidth = codeMem.LabelPosW;
                    myctl.ComboLabelX = codeMem.LabelPosX;
                    myctl.ComboLabelY = codeMem.LabelPosY;
                    myctl.ComboLabelText = codeMem.LabelName;
                }
                if (codeMem.DataType == 1)
                {
                    myctl.ComboStyle = ComboBoxStyle.DropDown;
                }
                else
                {
                    myctl.ComboStyle = ComboBoxStyle.DropDownList;
                }
                myctl.ComboWidth = codeMem.DataPosW;
                myctl.ComboX = codeMem.DataPosX;
                myctl.ComboY = codeMem.DataPosY;

                myctl.ComboMaxLength = (int)detail.InputCond4;
            }
            else if (codeMem.ObjectID == "NameTxt")
            {
                if (codeMem.LabelName != "")
                {
                    myctl.NameLabelWidth = codeMem.LabelPosW;
                    myctl.NameLabelX = codeMem.LabelPosX;
                    myctl.NameLabelY = codeMem.LabelPosY;
                    myctl.NameLabelText = codeMem.LabelName;
                }
                myctl.NameTextHeight = codeMem.DataPosH;
                myctl.NameTextMaxLength = codeMem.InputCond1;
                if (codeMem.DataType == 1)
                {
                    myctl.NameTextEnabled = false;
                }
                else
                {
                    myctl.NameTextEnabled = true;
                }
                myctl.NameTextWidth = codeMem.DataPosW;
                myctl.NameTextX = codeMem.DataPosX;
                myctl.NameTextY = codeMem.DataPosY;
            }
            else if (codeMem.ObjectID == "CodeBtn")
            {
                myctl.ButtonHeight = codeMem.DataPosH;
                myctl.ButtonWidth = codeMem.DataPosW;
                myctl.ButtonX = codeMem.DataPosX;
                myctl.ButtonY = codeMem.DataPosY;
            }
        }

        // スプレッドにコンボボックスを追加する
        private void AddSpreadComboBox(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            //  FarPoint.Win.Spread.CellType.ComboBoxCellType
            FarPoint.Win.Spread.NamedStyle namedStyle = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            // Registers a combo cell type as a named style under the column Id. InputRestrict 1
            // lets the user type into the cell; any other value allows only picking from the list.
            FarPoint.Win.Spread.CellType.ComboBoxCellType comboBoxCell1 = new FarPoint.Win.Spread.CellType.ComboBoxCellType();
            if (detail.InputRestrict == 1)
            {
                comboBoxCell1.Editable = true;
                comboBoxCell1.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.ItemData;
            }
            else
            {
                comboBoxCell1.Editable = false;
            }
            DataTable detDt = this.SpreadMem[SpreadIdx].GetSelData(detail.Id);
            // Display texts and codes are collected into two parallel arrays in table order.
            // EditorValue ItemData makes the cell's value the code of the chosen item. DBNull
            // entries turn into "" through ToString. An empty or null table leaves the cell
            // without items.
            if (detDt != null && detDt.Rows.Count > 0)
            {
                string[] key = new string[detDt.Rows.Count];
                string[] value = new string[detDt.Rows.Count];
                int cnt = 0;
                foreach (DataRow row in detDt.Rows)
                {
                    if (row["Code"] != null)
                    {
                        key[cnt] = row["Code"].ToString();
                    }
                    else
                    {
                        key[cnt] = "";
                    }
                    if (row["Value"] != null)
                    {
                        value[cnt] = row["Value"].ToString();
                    }
                    else
                    {
                        value[cnt] = "";
                    }
                    cnt++;
                }
                comboBoxCell1.Items = value;
                comboBoxCell1.ItemData = key;
                comboBoxCell1.EditorValue = FarPoint.Win.Spread.CellType.EditorValue.ItemData;
            }
            if (detail.Image != "")
            {
                comboBoxCell1.BackgroundImage = new FarPoint.Win.Picture(GetImage(detail.Image));
            }
            else
            {
                comboBoxCell1.BackgroundImage = null;
            }
            namedStyle.CellType = comboBoxCell1;
            spobj.NamedStyles.Add(namedStyle);
        }

        // スプレッドテキストボックス（日付型）の追加
        private void AddTextDate(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            // Registers a date cell style under the column Id. InputRestrict 0 shows year, month
            // and day; any other value adds hours, minutes and seconds. DataType 0 makes the cell
            // read-only.
            FarPoint.Win.Spread.NamedStyle namedStyle = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.DateTimeCellType CellType3 = new FarPoint.Win.Spread.CellType.DateTimeCellType();
            CellType3.DateTimeFormat = FarPoint.Win.Spread.CellType.DateTimeFormat.UserDefined;
            if (detail.InputRestrict == 0)
            {
                CellType3.UserDefinedFormat = "yyyy年MM月dd日";
            }
            else
            {
                CellType3.UserDefinedFormat = "yyyy年MM月dd日 HH:mm:ss";
            }
            if (detail.DataType == 0)
            {
                CellType3.ReadOnly = true;
            }
            else
            {
                CellType3.ReadOnly = false;
            }
            // This helper loads the image itself and silently skips a file that is not under
            // Outform.
            if (detail.Image != "")
            {
                string fname = Path.Combine(this.envCls.Outform, detail.Image);
                if (File.Exists(fname))
                {
                    Image img = Image.FromFile(fname); 
                    CellType3.BackgroundImage = new FarPoint.Win.Picture(img);
                }
            }
            else {
                CellType3.BackgroundImage = null;
            }
            namedStyle.CellType = CellType3;
            spobj.NamedStyles.Add(namedStyle);
        }
        // スプレッドのチェックボタンの追加
        private void AddCheck(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            // Registers a check box cell style under the column Id, with an optional background
            // image.
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.CheckBoxCellType checkBoxCell1 = new FarPoint.Win.Spread.CellType.CheckBoxCellType();
            if (detail.Image != "")
            {
                checkBoxCell1.BackgroundImage = new FarPoint.Win.Picture(this.GetImage(detail.Image));
            }
            else
            {
                checkBoxCell1.BackgroundImage = null;
            }
            namedStyle2.CellType = checkBoxCell1;
            spobj.NamedStyles.Add(namedStyle2);
        }
        // ビットマップの取得
        private Bitmap GetBit(string imagename)
        {
            // Loads the named image from envCls.Outform as a Bitmap. It returns null when the file
            // does not exist, and callers treat null as "no image".
            Bitmap bit = null;
            string aImageFileName = System.IO.Path.Combine(this.envCls.Outform, imagename);
            if (File.Exists(aImageFileName))
            {
                bit = new Bitmap(aImageFileName);
            }
            return bit;
        }
        /// <summary>
        /// Same lookup as GetBit, but it returns an Image. Used where an Image is expected, such as
        /// picture boxes and spread cell backgrounds.
        /// </summary>
        private Image GetImage(string imagename)
        {
            Image img = null;
            string aImageFileName = System.IO.Path.Combine(this.envCls.Outform, imagename);
            if (File.Exists(aImageFileName))
            {
                img = Image.FromFile(aImageFileName);
            }
            return img;
        }
        /// <summary>
        /// Registers an unrestricted text cell style under the column Id. CreateSpreadEach uses it
        /// for text columns whose restriction is not 1, 2 or 3.
        /// </summary>
        private void AddTextAll(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            //  FarPoint.Win.Spread.CellType.TextCellType すべて
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.TextCellType textCell = new FarPoint.Win.Spread.CellType.TextCellType();
            if (detail.DataType == 0)
            {
                textCell.ReadOnly = true;
            }
            else
            {
                textCell.ReadOnly = false;
            }

            if (detail.Image != "")
            {
                textCell.BackgroundImage = new FarPoint.Win.Picture(this.GetImage(detail.Image));
            }
            else
            {
                textCell.BackgroundImage = null;
            }

            namedStyle2.CellType = textCell;
            spobj.NamedStyles.Add(namedStyle2);
        }
        //  FarPoint.Win.Spread.CellType.NumberCellType 数値
        private void AddTextNum(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            // Numeric cell style used for text columns with restriction 1 or 2. DataType 0 makes
            // the cell read-only.
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.NumberCellType NumberCell1 = new FarPoint.Win.Spread.CellType.NumberCellType();
            if (detail.DataType == 0)
            {
                NumberCell1.ReadOnly = true;
            }
            else
            {
                NumberCell1.ReadOnly = false;
            }

            if (detail.Image != "")
            {
                NumberCell1.BackgroundImage = new FarPoint.Win.Picture(this.GetImage(detail.Image));
            }
            else
            {
                NumberCell1.BackgroundImage = null;
            }

            namedStyle2.CellType = NumberCell1;
            spobj.NamedStyles.Add(namedStyle2);
        }
        //  FarPoint.Win.Spread.CellType.TextCellType すべて
        private void AddTextAsc(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            // Text cell style limited to ASCII characters, used for text columns with restriction
            // 3.
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.TextCellType textCell = new FarPoint.Win.Spread.CellType.TextCellType();
            textCell.CharacterSet = FarPoint.Win.Spread.CellType.CharacterSet.AllASCII;
            if (detail.DataType == 0)
            {
                textCell.ReadOnly = true;
            }
            else
            {
                textCell.ReadOnly = false;
            }

            if (detail.Image != "")
            {
                textCell.BackgroundImage = new FarPoint.Win.Picture(this.GetImage(detail.Image));
            }
            else
            {
                textCell.BackgroundImage = null;
            }

            namedStyle2.CellType = textCell;
            spobj.NamedStyles.Add(namedStyle2);
        }
        // スプレッドボタンの追加
        private void AddBtn(FarPoint.Win.Spread.FpSpread spobj, EEMess.FormDetailCls detail, int SpreadIdx)
        {
            // Button cell style whose caption is the entry's LabelName. Unlike the other helpers
            // it sets no read-only state and no image.
            FarPoint.Win.Spread.NamedStyle namedStyle2 = new FarPoint.Win.Spread.NamedStyle(detail.Id);
            FarPoint.Win.Spread.CellType.ButtonCellType btnCell2 = new FarPoint.Win.Spread.CellType.ButtonCellType();
            btnCell2.Text = detail.LabelName;
            namedStyle2.CellType = btnCell2;
            spobj.NamedStyles.Add(namedStyle2);
        }

        /// <summary>
        /// スプリット印クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void mySpread_Sort(Object sender, FarPoint.Win.Spread.AutoSortedColumnEventArgs e)
        {
        }

        /// <summary>
        /// 汎用ボタンクリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void myButtons_Click(Object sender, EventArgs e)
        {
            // Default handler for buttons that are not Save, Copy, New or Delete. A matching entry
            // with InputCond1 0 is a navigation button: after ConfMovePanel agrees, nextPanelNo
            // becomes its InputRestrict and the form closes, so StartForm returns that number.
            // Otherwise only "ScreenOutBtn" does anything. Entries with InputRestrict 0 are
            // ignored.
            Button aCtrl = (System.Windows.Forms.Button)sender;
            try
            {
                for (int i = 0; i < defCls.ButtonNum; i++)
                {
                    if (aCtrl.Name == defCls[EEMess.FormDefCls.cButtonType,i].Id && defCls[EEMess.FormDefCls.cButtonType,i].InputRestrict != 0)
                    {
                        if (defCls[EEMess.FormDefCls.cButtonType,i].InputCond1 == 0)
                        { // 画面遷移の場合 
                            if (ConfMovePanel()) // Save処理が必要な場合
                            {
                                this.nextPanelNo = defCls[EEMess.FormDefCls.cButtonType, i].InputRestrict;
                                // nextPanelNo is already nonzero here, so FormClosing does not ask
                                // about unsaved edits a second time.
                                this.Close();
                            }
                        }
                        else
                        {
                            if (aCtrl.Name == "ScreenOutBtn")
                            { // 画面出力    
                                string excelFile = this.GetExcelFileName();
                                if (excelFile == "")
                                {
                                    return;
                                }
                                int Stat;
                                // Option 1 makes SetData store each combo's displayed text instead
                                // of its code, so the output shows readable values.
                                if (SetData(out Stat, 1))
                                {
                                    // The button's caption doubles as the base name of the output
                                    // templates that CreateExcelOut looks for in Outform.
                                    this.CreateExcelOut(aCtrl.Text, excelFile, this.DataBuf.Tables[this.DataBufName], 0);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラーが発生 " + ex.Message);
            }
        }

        // EXCELの出力
        public void CreateExcelOut(string btnname, string excelfile, DataTable dt, int opt)
        {
            // Writes a table out and opens the result. Both template paths are built from btnname
            // in envCls.Outform: the ".txt" one is passed to ImportDac.ExcelData together with the
            // destination and the table, and the ".xls" one goes to ExcelApp.CreateExcel. The
            // destination is then opened with the program associated with its file type. An empty
            // table only shows a message.
            if (dt.Rows.Count == 0)
            {
                MessageBox.Show("出力するデータがありません。");
                return;
            }
            EEMess.ImportDac aExcel = new EEMess.ImportDac(envCls);
            try
            {
                string excelTEMP = btnname + ".txt";
                excelTEMP = System.IO.Path.Combine(this.envCls.Outform, excelTEMP);
                string excelTEMP2 = btnname + ".xls";
                excelTEMP2 = System.IO.Path.Combine(this.envCls.Outform, excelTEMP2);
                if (aExcel.ExcelData(excelTEMP, excelfile, dt, opt))
                {
                    ExcelAcc.ExcelApp.ExcelApp excel = new ExcelAcc.ExcelApp.ExcelApp();
                    excel.CreateExcel(excelTEMP2);

                    System.Diagnostics.Process.Start(excelfile);
                }
                else
                {
                    MessageBox.Show("帳票ファイルの作成に失敗しました。");
                }
            }
            finally
            {
                // The ImportDac is disposed on every path, also when the export throws.
                aExcel.Dispose();
            }
        }

        /// <summary>
        /// 削除イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Delete_Click(object sender, EventArgs e)
        {
            // After the user answers Yes, DeleteExec runs and editFlag is cleared even if
            // DeleteExec returns false. Exceptions become a message box rather than reaching the
            // caller.
            try
            {
                if (MessageBox.Show("削除しても宜しいですか？", "削除確認", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (this.DeleteExec()) {
                        MessageBox.Show("削除しました。");
                    }
                    this.editFlag = false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラーが発生 " + ex.Message);
            }
        }
        /// <summary>
        /// 削除イベント
        /// </summary>
        public virtual bool DeleteExec()
        {
            // Hook for the actual deletion. The base version deletes nothing and reports success.
            return true;
        }
        /// <summary>
        /// 保存イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Save_Click(object sender, EventArgs e)
        {
            // EventOk is off while SaveExec runs, so control changes made during the save are not
            // counted as edits. An exception skips the reset to true and shows a message instead.
            try
            {
                EventOk = false;
                this.SaveExec();
                EventOk = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラーが発生 " + ex.Message);
            }
        }

        // イベントフラグが入っている場合は、DataBindingを変更させない
        public void SetEditFlg()
        {
            // Marks the form as edited only when both gates are open. While DispData runs, EventOk
            // is false, so a combo's SelectedIndexChanged fires without changing editFlag.
            if (this.priv_EventFlg && this.EventOk)
            {
                this.editFlag = true;
            }
        }
        public virtual void myTimePicker_TextChanged(object sender, EventArgs e)
        {
            // Any text change of the picker while the gates are open counts as an edit.
            this.SetEditFlg();
        }
        /// <summary>
        /// 各アクションタイプ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void myTextdec_TextChanged(object sender, EventArgs e)
        {
            // LostFocus handler for restriction-4 boxes. When the user changed the text and it
            // parses as a decimal, it is rewritten with digit grouping and a trailing space,
            // rounded to a whole number: "1234.6" becomes "1,235 ". Text that does not parse is
            // left as typed.
            TextBox text = (System.Windows.Forms.TextBox)sender;
            if (text.Modified)
            {
                this.SetEditFlg();
                decimal val ;
                string txt = text.Text;
                // decimal.TryParse's default number style accepts group separators and surrounding
                // spaces, so the rewritten "1,235 " still passes the numeric check in
                // CheckEachTxt.
                if (txt != "" && decimal.TryParse(txt,out val)) 
                {
                    text.Text = string.Format("{0:#,0} ", val);
                }
            }
        }
        public virtual void myText_LostFocus(object sender, EventArgs e)
        {
            // Modified is set by user typing, so focus leaving an untouched box records no edit.
            TextBox text = (System.Windows.Forms.TextBox)sender;
            if (text.Modified)
            {
                this.SetEditFlg();
            }
        }
        public virtual void myCheck_Checked(object sender, EventArgs e)
        {
            // Each checked-state change counts as an edit while the gates are open.
            this.SetEditFlg();
        }
        public virtual void myRadio_Checked(object sender, EventArgs e)
        {
            // Checking one radio button also unchecks its neighbor, and both changes reach this
            // handler.
            this.SetEditFlg();
        }
        public virtual void myCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Includes selection changes made by code, which count only while EventOk is true.
            this.SetEditFlg();
        }
        public virtual void mySpread_Change(object sender, FarPoint.Win.Spread.ChangeEventArgs e)
        {
            // Every grid cell change is treated as an edit under the same gates.
            this.SetEditFlg();
        }
        public virtual void mySpread_CellClick(object sender, FarPoint.Win.Spread.CellClickEventArgs e)
        {
        }
        /// <summary>
        /// コピーイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void Copy_Click(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before PrevData runs and is handed back to StartForm's caller
                // when the form closes.
                _copyFlg = true;
                this.PrevData((Button)sender);
            }
            catch (Exception ex)
            {
                MessageBox.Show("エラーが発生 " + ex.Message);
            }
        }
        /// <summary>
        /// Hook for copying a record. The base version does nothing.
        /// </summary>
        public virtual void PrevData(Button btn) 
        {
        }

        /// <summary>
        /// 新規イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void New_Click(object sender, EventArgs e)
        {
            // After the user agrees to drop any unsaved edits, all controls are cleared with edit
            // tracking off. editFlag is not reset here.
            if (ConfMovePanel())
            {
                EventOk = false;
                this.ClearData();
                EventOk = true;
            }
        }
        /// <summary>
        /// 登録前のチェックルーチン
        /// </summary>
        public virtual bool CheckExec()
        {
            // Validates every defined object with a positive SaveFlg and no ParentControl, in
            // definition order. It stops at the first failure; the check that failed has already
            // shown its message.
            int i;
            for (i = 0; i < this.defCls.ObjNum; i++)
            {
                if (this.defCls[i].SaveFlg > 0 && this.defCls[i].ParentControl.Length == 0)
                {
                    if (!CheckEach(i)) {
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Finds the control behind definition entry i by its Id. Text boxes go to CheckEachTxt and
        /// pickers to CheckEachTime. A required combo (InputNess 1) fails when nothing is selected,
        /// which includes typed text that matches no list item. Other types, and entries whose
        /// control is not found, pass.
        /// </summary>
        public bool CheckEach(int i) {
            int k;
            if (this.defCls[i].ObjectType == EEMess.FormDefCls.cTextType)
            {
                k = this.SearchIndexTxt(this.defCls[i].Id);
                if (k >= 0)
                {
                    return this.CheckEachTxt(k);
                }
            }
            else if (this.defCls[i].ObjectType == EEMess.FormDefCls.cTimePicker)
            {//inputdatetimer
                k = this.SearchIndexPicker(this.defCls[i].Id);
                if (k >= 0)
                {
                    return this.CheckEachTime(k);
                }
            }
            else if (this.defCls[i].ObjectType == EEMess.FormDefCls.cComboType)
            {//inputcomboa
                if (this.defCls[i].InputNess == 1)
                {
                    k = this.SearchIndexCmb(this.defCls[i].Id);
                    if (k >= 0)
                    {
                        if (this.myCombo[k].SelectedIndex < 0)
                        {
                            System.Windows.Forms.MessageBox.Show(this.defCls[i].Comment + "は、必ず設定してください。");
                            return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Disabled pickers are not validated at all.
        /// </summary>
        public bool CheckEachTime(int i) {
            if (!this.myTimePicker[i].Enabled)
            {
                return true;
            }
            return this.CheckEachTime(this.defCls[EEMess.FormDefCls.cTimePicker, i], this.myTimePicker[i].Value);
        }
        /// <summary>
        /// Read-only text boxes, those with DataType 0, are not validated at all.
        /// </summary>
        public bool CheckEachTxt(int i)
        {
            if (this.myText[i].ReadOnly)
            {
                return true;
            }
            return this.CheckEachTxt(this.defCls[EEMess.FormDefCls.cTextType, i], this.myText[i].Text);
        }

        /// <summary>
        /// Builds the range wording used in error messages. InputCond1 0 or 1 gives the lower bound
        /// InputCond2 as "greater than" or "at least", and InputCond3 0 or 1 gives the upper bound
        /// InputCond4 as "less than" or "at most". Any other mode value leaves that side out. With
        /// InputCond1 1, InputCond2 0, InputCond3 1 and InputCond4 100 the result is "0以上で100以下";
        /// with no bounds it is "".
        /// </summary>
        public string CreateRangeStr(EEMess.FormDetailCls detail)
        {
            string retStr = "",work2="";
            if (detail.InputCond1 == 0)
            {
                retStr = detail.InputCond2.ToString() + "より大";
            }
            else if (detail.InputCond1 == 1)
            {
                retStr = detail.InputCond2.ToString() + "以上";
            }
            if (detail.InputCond3 == 0)
            {
                work2 = detail.InputCond4.ToString() + "より小さい";
            }
            else if (detail.InputCond3 == 1)
            {
                work2 = detail.InputCond4.ToString() + "以下";
            }
            if (retStr != "" && work2 != "")
            {
                retStr = retStr + "で" + work2;
            }
            else if(retStr == "" && work2 != "")
            {
                retStr =  work2;
            }
            return retStr;
        }

        /// <summary>
        /// データ入力関連の不整合チェック
        /// </summary>
        /// <returns></returns>
        public bool CheckEachTime(EEMess.FormDetailCls detail,object val)
        {
            // A required date must be set. With InputCond1 1, the date must also be strictly later
            // than today.
            if (detail.InputNess == 1)
            {
                if (val == null)
                {
                    System.Windows.Forms.MessageBox.Show(detail.Comment + "は、必ず設定してください。");
                    return false;
                }
            }
            if (detail.InputCond1 == 1)
            {
                if (val != null)
                {
                    // Only the date is compared, so today is rejected whatever its time of day.
                    // val must be a DateTime, or the cast throws.
                    int res = System.DateTime.Today.CompareTo(((System.DateTime)val).Date);
                    if (res >= 0)
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "は明日以降の日付を設定してください。");
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// データ入力関連の不整合チェック
        /// </summary>
        /// <returns></returns>
        public bool CheckEachTxt(EEMess.FormDetailCls detail,object val)
        {
            // A null value is checked as "". A required field must not be empty. An empty optional
            // field passes without any further check. Otherwise the value is checked against its
            // restriction: length for 0 and 3, decimal range for 1 and 4, floating-point range for
            // 2. After that, the format is checked for the zip, phone and e-mail ObjectIDs.
            // Restriction 5 only gets the format checks.
            int pos;
            decimal valDec;
            double valReal;

            string valStr = ""; 
            if (val != null) {
                valStr = val.ToString();
            }

            if (detail.InputNess == 1)
            {
                if (valStr.Length == 0)
                {
                    System.Windows.Forms.MessageBox.Show(detail.Comment + "は、必ず設定してください。");
                    return false;
                }
            }
            if (valStr.Length > 0)
            {
                if (detail.InputRestrict == 0 || detail.InputRestrict == 3)
                {
                    // InputCond1 is the character limit: with a limit of 10, an 11-character value
                    // is rejected.
                    if (valStr.Length > detail.InputCond1)
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "は最大" + detail.InputCond1.ToString() + "文字までにしてください。");
                        return false;
                    }
                }
                else if (detail.InputRestrict == 1 || detail.InputRestrict == 4)
                {
                    string rangeStr = this.CreateRangeStr(detail);
                    // decimal parsing also accepts a fraction such as 12.5. With bounds "0以上" and
                    // "100より小さい", 0 and 99.9 pass and 100 is rejected.
                    if (!decimal.TryParse(valStr, out valDec))
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の整数で指定してください。");
                        return false;
                    }
                    if (rangeStr != "")
                    {
                        // Mode 0 (より大) rejects values at or below InputCond2 and mode 1 (以上)
                        // rejects values below it. The upper-bound modes mirror this with InputCond4.
                        if (detail.InputCond1 == 0)
                        {
                            if ((decimal)detail.InputCond2 >= valDec)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の整数で指定してください。");
                                return false;
                            }
                        }
                        else if (detail.InputCond1 == 1)
                        {
                            if ((decimal)detail.InputCond2 > valDec)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の整数で指定してください。");
                                return false;
                            }
                        }
                        if (detail.InputCond3 == 0)
                        {
                            if ((decimal)detail.InputCond4 <= valDec)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の整数で指定してください。");
                                return false;
                            }
                        }
                        else if (detail.InputCond3 == 1)
                        {
                            if ((decimal)detail.InputCond4 < valDec)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の整数で指定してください。");
                                return false;
                            }
                        }
                    }
                }
                else if (detail.InputRestrict == 2)
                {
                    string rangeStr = this.CreateRangeStr(detail);
                    if (!double.TryParse(valStr, out valReal))
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の実数で指定してください。");
                        return false;
                    }
                    if (rangeStr != "")
                    {
                        if (detail.InputCond1 == 0)
                        {
                            // Both sides are compared as float, so the typed value is rounded to
                            // float precision before the bound test.
                            if (detail.InputCond2 >= (float)valReal)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の実数で指定してください。");
                                return false;
                            }
                        }
                        else if (detail.InputCond1 == 1)
                        {
                            if (detail.InputCond2 > (float)valReal)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の実数で指定してください。");
                                return false;
                            }
                        }
                        if (detail.InputCond3 == 0)
                        {
                            if (detail.InputCond4 <= (float)valReal)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の実数で指定してください。");
                                return false;
                            }
                        }
                        else if (detail.InputCond3 == 1)
                        {
                            if (detail.InputCond4 < (float)valReal)
                            {
                                System.Windows.Forms.MessageBox.Show(detail.Comment + "は" + rangeStr + "の実数で指定してください。");
                                return false;
                            }
                        }
                    }
                }
                if (detail.ObjectID == "TextZip")
                {
                    // The pattern is not anchored, so any run of seven digits passes: "1234567"
                    // and "x12345678" match, while "123-4567" does not.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(valStr, @"\d\d\d\d\d\d\d"))
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "はxxxxxxxの形式で指定してください。");
                        return false;
                    }
                }
                else if (detail.ObjectID == "TextTel" || detail.ObjectID == "TextCell")
                {
                    // Also unanchored: "03-1234-5678" and "090-1234-5678" pass, and "0312345678"
                    // fails because it has no hyphens.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(valStr, @"\d{2,4}-\d{2,4}-\d{4}"))
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "はxxx-xxx-xxxx等の形式で指定してください。");
                        return false;
                    }
                }
                else if (detail.ObjectID == "TextEMail")
                {
                    // Only the position of '@' is checked: "a@b" passes, while "@b" (position 0)
                    // and "abc" (position -1) fail.
                    pos = valStr.IndexOf('@');
                    if (pos <= 0 || pos >= valStr.Length)
                    {
                        System.Windows.Forms.MessageBox.Show(detail.Comment + "はxxx@xxxx等の形式で指定してください。");
                        return false;
                    }
                }
            }

            return true;
        }

        //  ==　データバッファにデータをセットする　==
        public virtual bool SetData(out int stat, int opt)
        {
            // Copies the controls back into DataBuf. It returns false only on a display-only
            // screen or before DataBuf exists. The DataBufName table is rebuilt and row 0 receives
            // the text, combo, picker, check and code-control values; each grid writes into its
            // own "Data" table. stat is 1 unless the "Validate_Date" picker holds today or a later
            // date, which gives 0. With opt 1, combos store their displayed text instead of their
            // code.
            int i, j, k, l, r, c;
            EEMess.FormDetailCls detail, detail2;
            string dataName = DataBufName;
            stat = 1;
            if (this.DataBuf == null || this.optFlg == 1)
            {
                return false;
            }

            this.AddDataBuf(dataName);

            if (DataBuf.Tables[dataName].Rows.Count == 0)
                DataBuf.Tables[dataName].Rows.Add();
            for (i = 0; i < this.defCls.TextNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTextType,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    if (this.myText[i].Text != "")
                    {
                        // Line breaks are removed before storing, so "ab\r\ncd" is stored as
                        // "abcd", and an empty box is stored as DBNull. The column is assumed to
                        // exist in the table CreateBufTbl built.
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = this.myText[i].Text.Replace("\r\n", "");
                    }
                    else
                    {
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = DBNull.Value;
                    }
                }
            }
            for (i = 0; i < this.defCls.ComboBoxNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cComboType,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    // For SaveFlg 7 the text comes from the combo whose Name equals this entry's
                    // ObjectID, mirroring DispData.
                    if (detail.SaveFlg == 7)
                    {
                        int cmbIdx = SearchIndexCmb(detail.ObjectID);
                        if (cmbIdx >= 0) {
                            this.DataBuf.Tables[dataName].Rows[0][detail.Id] = myCombo[cmbIdx].Text;
                        }
                        continue;
                    }
                    if (opt == 1)
                    {
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = this.myCombo[i].Text;
                        continue;
                    }
                    // A selected combo stores its Code value as a string. With nothing selected,
                    // only InputRestrict 1 writes DBNull; otherwise the column keeps whatever the
                    // freshly built row holds.
                    if (this.myCombo[i].SelectedIndex >= 0) 
                    {
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = this.myCombo[i].SelectedValue.ToString();
                    }
                    else 
                    {
                        if (detail.InputRestrict == 1)
                        {
                            this.DataBuf.Tables[dataName].Rows[0][detail.Id] = DBNull.Value;
                        }
                    }
                }
            }
            for (i = 0; i < this.defCls.TimePickerNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cTimePicker,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    if (this.myTimePicker[i].Value == null)
                    {
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = DBNull.Value;
                    }
                    else
                    {
                        DateTime dt = (System.DateTime)this.myTimePicker[i].Value;
                        // Dates are stored as "yyyy-MM-dd HH:mm:ss" text, not as DateTime values.
                        this.DataBuf.Tables[dataName].Rows[0][detail.Id] = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        if (detail.Id == "Validate_Date")
                        {
                            // Only the date part is compared. With today the 10th, a date of the
                            // 10th or later sets stat to 0, and the 9th leaves it at 1.
                            if (System.DateTime.Today.Date <= dt.Date)
                            {
                                stat = 0;
                            }
                        }
                    }
                }
            }
            for (i = 0; i < this.defCls.SpreadNum; i++)
            {
                // The loop stops once the buffer holds fewer than i + 1 tables. A grid whose own
                // table is missing from the buffer is skipped below.
                if (this.DataBuf.Tables.Count < (i + 1)) 
                {
                    break;
                }

                if (this.defCls[EEMess.FormDefCls.cSpreadType,i].SaveFlg != 0 && this.defCls[EEMess.FormDefCls.cSpreadType,i].ParentControl.Length <= 0)
                {
                    if (this.DataBuf.Tables["Data" + (i + 1).ToString()] != null)
                    {
                        // k becomes the largest DataPosY among the grid's columns, used as the
                        // number of sheet rows per record. Columns at DataPosY 1, 1 and 2 give k =
                        // 2.
                        k = 0;
                        for (j = 0; j < this.SpreadMem[i].ObjNum; j++)
                        {
                            if (k < this.SpreadMem[i][j].DataPosY)
                            {
                                k = (int)this.SpreadMem[i][j].DataPosY;
                            }
                        }
                        for (j = 0; j < this.SpreadMem[i].ObjNum; j++)
                        {
                            detail2 = this.SpreadMem[i][j];
                            c = (int)detail2.DataPosX - 1;
                            // Grid i is written back to the table DispData filled it from, "Data"
                            // plus its 1-based number.
                            for (r = 0; r < this.DataBuf.Tables["Data" + (i + 1).ToString()].Rows.Count; r++)
                            {
                                // Sheet row of record r for this column: with k 2, DataPosY 2 and
                                // r 3, l = 1 + 6 = 7, the same row AddSpreadRow filled when
                                // FormHeight is also 2.
                                l = (int)detail2.DataPosY - 1 + r * k;
                                // Only columns whose SaveFlg is nonzero are written back, each
                                // cell's value to the column named by the grid column's Id.
                                if (detail2.SaveFlg != 0)
                                {
                                    this.DataBuf.Tables["Data" + (i + 1).ToString()].Rows[r][detail2.Id] = this.mySpread[i].Sheets[0].Cells[l, c].Value ?? DBNull.Value;
                                }
                            } 
                        }
                    }
                }
            }
            for (i = 0; i < this.defCls.CheckButtonNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cCheckType,i];
                if (detail.SaveFlg != 0 && detail.ParentControl.Length == 0)
                {
                    // Check boxes are stored as the strings "1" and "0", not as booleans.
                    if (this.myCheck[i].Checked)
                    {
                        DataBuf.Tables[dataName].Rows[0][detail.Id] = "1";
                    }
                    else
                    {
                        DataBuf.Tables[dataName].Rows[0][detail.Id] = "0";
                    }
                }
            }
            for (i = 0; i < this.defCls.CodeCtlNum; i++)
            {
                detail = this.defCls[EEMess.FormDefCls.cCodeCtl,i];
                // Only code controls without a parent of their own are saved. Their values go to
                // the columns of the child entries that name them in ParentControl and have a
                // nonzero SaveFlg.
                if (detail.ParentControl.Length == 0)
                {
                    for (j = 0; j < this.defCls.ObjNum; j++)
                    {
                        if (this.defCls[j].ParentControl == detail.Id && this.defCls[j].SaveFlg != 0)
                        {
                            if (this.defCls[j].ObjectID == "CodeTxt")
                            {
                                // The code box supplies the code and the name box supplies the
                                // name. The combo's name is written only with opt 1; otherwise its
                                // column is left as the new row holds it.
                                DataBuf.Tables[dataName].Rows[0][this.defCls[j].Id] = this.myCode[i].GetCode();
                            }
                            else if (defCls[j].ObjectID == "CodeCmb")
                            {
                                if (opt == 1)
                                {
                                    DataBuf.Tables[dataName].Rows[0][this.defCls[j].Id] = this.myCode[i].GetName();
                                }
                            }
                            else if (defCls[j].ObjectID == "NameTxt")
                            {
                                DataBuf.Tables[dataName].Rows[0][this.defCls[j].Id] = this.myCode[i].GetName();
                            }
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs after SetData. Every required entry (InputNess 1) whose column exists in the
        /// DataBufName table must hold a value in row 0 that is neither DBNull nor "". Columns that
        /// are not in the table are not checked. The first failure shows a message and returns
        /// false.
        /// </summary>
        public virtual bool CheckNeedsData()
        {
            for (int j = 0; j < this.defCls.ObjNum; j++)
            {
                if (this.defCls[j].InputNess == 1)
                {
                    if (this.DataBuf.Tables[DataBufName].Columns.Contains(defCls[j].Id))
                    {
                        if (this.DataBuf.Tables[DataBufName].Rows[0][defCls[j].Id] == DBNull.Value || this.DataBuf.Tables[DataBufName].Rows[0][defCls[j].Id].ToString() == "")
                        {
                            MessageBox.Show(this.defCls[j].Comment + "は必ず入力してください");
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 郵便番号のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void zip_Validated(object sender, EventArgs e)
        {
            // Fills the matching address box after a postal code is entered. The address box's
            // name is the part of the code box's name before the first "_" plus "_Address"
            // ("Home_Zip" gives "Home_Address"), or just "Address" when there is no underscore.
            // Nothing happens while EventOk is false or when that box does not exist.
            TextBox aCtrl = (TextBox)sender;
            if (this.EventOk == false)
            {
                return;
            }

            string addrname = "";
            int k = aCtrl.Name.IndexOf("_");
            if (k >= 0)
            {
                addrname = aCtrl.Name.Substring(0, k) + "_Address";
            }
            else
            {
                addrname = "Address";
            }
            int txtIdx = this.SearchIndexTxt(addrname);
            if (txtIdx < 0)
            {
                return;
            }

            // EventOk is false while the address is written, so handlers raised by that change do
            // not act on it. It is set back to true before the edit is recorded. Modified is reset
            // so that a later pass without edits does not look the address up again.
            this.EventOk = false;
            if (aCtrl.Modified)
            {
                aCtrl.Modified = false;
                if (aCtrl.Text != "")
                {
                    EEMess.CommonDac aDac = new EEMess.CommonDac(this.envCls);
                    // The address looked up for the typed code replaces whatever the address box
                    // held. An empty code leaves the address as it is but still records an edit.
                    this.myText[txtIdx].Text = aDac.GetAddr(aCtrl.Text);
                }
                this.EventOk = true;
                this.SetEditFlg();
            }
            this.EventOk = true;
        }
        /// <summary>
        /// 保存イベント
        /// </summary>
        public virtual void SaveExec()
        {
            // Runs the validation checks, asks for confirmation, then calls SaveExecFunc. Only a
            // true result shows the success message and clears editFlag. A failed check has
            // already shown its own message, and answering No does nothing.
            if (this.CheckExec())
            {
                if (MessageBox.Show("データベースに登録します。", "登録確認", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    if (this.SaveExecFunc())
                    {
                        MessageBox.Show("登録しました。");
                        this.editFlag = false;
                    }
                    else
                    {
                        MessageBox.Show("登録に失敗しました。");
                    }
                }
            }
        }

        /// <summary>
        /// 保存処理標準メソッド
        /// </summary>
        /// <returns></returns>
        public virtual bool SaveExecFunc() 
        {
            // The base save only copies the controls into DataBuf and reports whether required
            // values are present; nothing is stored anywhere else. The return value and stat from
            // SetData are not used. Derived forms override this to persist the record.
            int res;

            this.SetData(out res,0);
            return CheckNeedsData();
        }

        #region コントロールの検索

        /// <summary>
        /// Searches all defined objects by Id and returns the first index usable with defCls[i], or
        /// -1 when none matches.
        /// </summary>
        public int SearchIndex(string name)
        {
            for (int i = 0; i < this.defCls.ObjNum; i++)
            {
                if (this.defCls[i].Id == name)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Each of these searches compares control Names, which were set from the definition Ids,
        /// returns the first match or -1, and expects the array to exist whenever its count is
        /// above zero.
        /// </summary>
        public int SearchIndexTxt(string name)
        {
            for (int i = 0; i < this.defCls.TextNum; i++)
            {
                if (this.myText[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexCmb(string name)
        {
            for (int i = 0; i < this.defCls.ComboBoxNum; i++)
            {
                if (this.myCombo[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexBtn(string name)
        {
            for (int i = 0; i < this.defCls.ButtonNum; i++)
            {
                if (this.myButtons[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexCheck(string name)
        {
            for (int i = 0; i < this.defCls.CheckButtonNum; i++)
            {
                if (this.myCheck[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexCode(string name)
        {
            for (int i = 0; i < this.defCls.CodeCtlNum; i++)
            {
                if (this.myCode[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexSpread(string name)
        {
            for (int i = 0; i < this.defCls.SpreadNum; i++)
            {
                if (this.mySpread[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexRadio(string name)
        {
            for (int i = 0; i < this.defCls.RadioButtonNum; i++)
            {
                if (this.myRadio[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }
        public int SearchIndexPicker(string name)
        {
            for (int i = 0; i < this.defCls.TimePickerNum; i++)
            {
                if (this.myTimePicker[i].Name == name)
                {
                    return i;
                }
            }
            return -1;
        }

        #endregion

        /// <summary>
        /// A new log writer is created for each call. The entry is the text, a line break, the
        /// current _errPoint and detailPoint.
        /// </summary>
        public void OutputLog(string txt, string detailPoint)
        {
            EELib.LogOut aLog = new EELib.LogOut();
            aLog.LogFileName = this.envCls.LogFileName;

            aLog.DebugLogWrite(txt + "\n" + this._errPoint + " " + detailPoint + "\n");
        }

        /// <summary>
        /// nextPanelNo 0 means the form is closing without a navigation target, for example from
        /// the title bar. If the user declines to discard edits, the close is canceled and the form
        /// stays open. Otherwise nextPanelNo becomes -1, which StartForm returns.
        /// </summary>
        private void BaseForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            _errPoint = "BaseForm.BaseForm_FormClosing";
            if (nextPanelNo == 0) //Closeが押された場合
            {
                if (!ConfMovePanel())
                {
                    e.Cancel = true;
                    return;
                }
                nextPanelNo = -1; // CloseのときはnextPanel = -1
            }
         }

        /// <summary>
        /// Returns true without asking when there are no unsaved edits. With edits, OK allows
        /// leaving and Cancel returns false.
        /// </summary>
        public virtual bool ConfMovePanel()
        {
            _errPoint = "BaseForm.ConfMovePanel";
            if(editFlag)
            {
                DialogResult res = MessageBox.Show("編集内容を破棄してもよろしいですか", "破棄確認", MessageBoxButtons.OKCancel);
                if (res == DialogResult.Cancel)
                {
                    return false;
                }
            }
            return true;
        }

        private void BaseForm_Load(object sender, EventArgs e)
        {
            // Each load starts with an empty DataSet; ReadData and SetInitData add tables to it
            // afterwards.
            DataBuf = new DataSet();
        }

        private void BaseForm_Shown(object sender, EventArgs e)
        {
            // Shown fires after the form is first displayed. Only once InitData has finished does
            // EventOk open, so only later changes count as edits.
            this.InitData();
            this.EventOk = true;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Releases the components container created in InitializeComponent before the base
			// form disposes itself.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer-style setup of the dialogs, the image list and the form's defaults.
        /// StartPosition is Manual, and the size set here is replaced by CreateNewControl when a
        /// definition is loaded.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.saveFileDlg = new System.Windows.Forms.SaveFileDialog();
            this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // openFileDlg
            // 
            this.openFileDlg.FileName = "openFileDialog1";
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // BaseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(416, 323);
            this.Name = "BaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "BaseForm";
            this.Load += new System.EventHandler(this.BaseForm_Load);
            this.Shown += new System.EventHandler(this.BaseForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BaseForm_FormClosing);
            this.ResumeLayout(false);

        }

    }
}
