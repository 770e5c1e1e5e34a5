/*
 * Loads a form layout from the data layer and turns it into an array of FormDetailCls control
 * definitions plus a per-type lookup table, then passes data reads, searches and saves for that
 * form on to the data layer's FormDefCls. GetFormData must run first: it fills the header fields,
 * builds _Detail through SetDetail and counts children. GetSysDefine, CreateBufTbl,
 * GetChildControl and both indexers all read _Detail after that. _SaveTable keeps the whole loaded
 * DataSet, so sub-forms and list tables can later be taken from it by name without another query.
 * The Id property selects the form for every call that passes _Id on.
 */
using System;
using System.Data;
using EELib;

namespace EEMess
{
    /// <summary>
    /// フォーム生成用クラス定義
    /// </summary>
    public class FormDefCls : DacBase
    {
        /* 部品種別定義 */
        public const int cTextType = 0;
        /// <summary>
        /// The type codes 0 to 10 are also indexes into _ControlNum and into the 11-slot counters
        /// in SetDetail and ResetObjNum. An ObjectType above 10 in the layout data therefore throws
        /// IndexOutOfRangeException there.
        /// </summary>
        public const int cComboType = 1;
        public const int cButtonType = 2;
        public const int cRadioType = 3;
        public const int cCheckType = 4;
        public const int cSpreadType = 5;
        public const int cLabelType = 6;
        public const int cGroupType = 7;
        public const int cTimePicker = 8;
        public const int cImageBox = 9;
        public const int cCodeCtl = 10;

        /// <summary>
        /// メンバー取得用変数
        /// </summary>
        private int _Id;
        private string _Form_Name;
        private string _Form_Object;
        private string _Form_Title;
        private float _Form_Width;
        private float _Form_Height;
        /// <summary>
        /// Holds one entry per detail row, in row order. It stays null until SetDetail runs, and
        /// most members below dereference it.
        /// </summary>
        private FormDetailCls[] _Detail;
        /// <summary>
        /// Whole DataSet from the last top-level GetFormData. Its tables are named by a prefix plus
        /// "_Head" or "_Detail", and any other tables are reached through GetSelData.
        /// </summary>
        private DataSet _SaveTable;
        private string _Backcolor;
        private String _Image;
        /// <summary>
        /// There is one slot per control type (11 types). Each slot maps a per-type number to an
        /// index in _Detail. A slot is null while the loaded layout has no control of that type.
        /// </summary>
        private int[][] _ControlNum = new int[11][];
        /// <summary>
        /// Filled from the eighth head column, index 7.
        /// </summary>
        private String _ReadSQL;
        /// <summary>
        /// Data-layer counterpart created with the same environment. Every data call in this class
        /// goes through it, and the finalizer disposes it.
        /// </summary>
        EEdb.FormDefCls oFdc;

        public FormDefCls(Enviroment env)
            : base(env)
        {
            oFdc = new EEdb.FormDefCls(env);
        }
        ~FormDefCls()
        {
            if (oFdc != null)
            {
                oFdc.Dispose();
            }
        }

        /// <summary>
        /// 抽出したデータを取得する
        /// </summary>
        public DataSet DetailTbl
        {
            get { return _SaveTable; }
            set { _SaveTable = value; }
        }
        /// <summary>
        /// FormObjectのID
        /// </summary>
        public Int32 Id
        {
            // A negative value makes GetFormData and GetSysDefine return false without a query;
            // the default value is 0.
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// Formの名称
        /// </summary>
        public String FormName
        {
            get { return _Form_Name; }
            set { _Form_Name = value; }
        }
        /// <summary>
        /// ベースFormNameの取得
        /// </summary>
        public String FormObject
        {
            get { return _Form_Object; }
            set { _Form_Object = value; }
        }
        /// <summary>
        /// Formのキャプション
        /// </summary>
        public String FormTitle
        {
            get { return _Form_Title; }
            set { _Form_Title = value; }
        }
        /// <summary>
        /// Formの幅
        /// </summary>
        public float FormWidth
        {
            get { return _Form_Width; }
            set { _Form_Width = value; }
        }
        /// <summary>
        /// Formの高さ
        /// </summary>
        public float FormHeight
        {
            get { return _Form_Height; }
            set { _Form_Height = value; }
        }
        /// <summary>
        /// Formの背景色
        /// </summary>
        public String Backcolor
        {
            get { return _Backcolor; }
            set { _Backcolor = value; }
        }
        /// <summary>
        /// Formの背景イメージ
        /// </summary>
        public String Image
        {
            get { return _Image; }
            set { _Image = value; }
        }
        /// <summary>
        /// 種別ごとのコントロール
        /// </summary>
        /// <param name="itype">部品種別</param>
        /// <param name="idx">種別内の番号</param>
        public FormDetailCls this[int itype, int idx]
        {
            get
            {
                // _ControlNum[itype] is null for a type with no top-level controls, so this line
                // then throws NullReferenceException; check the matching count property first. An
                // idx at or past the count returns null, and a negative idx throws.
                if (_ControlNum[itype].Length > idx)
                {
                    // The stored value is an index into _Detail and is checked against the array
                    // length. Slots grown by a count setter hold 0, which points at _Detail[0].
                    if (_Detail.Length > _ControlNum[itype][idx])
                    {
                        return _Detail[_ControlNum[itype][idx]];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // An out-of-range idx is ignored silently. The setter replaces the _Detail entry
                // itself, so the new object is also seen through this[int].
                if (_ControlNum[itype].Length > idx)
                {
                    _Detail[_ControlNum[itype][idx]] = value;
                }
            }
        }
        /// <summary>
        /// 番号指定のコントロール
        /// </summary>
        /// <param name="idx">番号</param>
        public FormDetailCls this[int idx]
        {
            get
            {
                // Returns null past the end; a negative idx or a null _Detail throws.
                if (_Detail.Length > idx)
                {
                    return _Detail[idx];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (_Detail.Length > idx)
                {
                    _Detail[idx] = value;
                }
            }
        }
        /// <summary>
        /// テキストコントロールの個数
        /// </summary>
        public int TextNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cTextType] == null)
                {
                    return 0;
                }
                return _ControlNum[cTextType].Length;
            }
            set
            {
                // Array.Resize creates the slot when it is null and keeps existing entries when it
                // grows; new entries are 0, which maps to _Detail[0]. Zero or negative values are
                // ignored, so no count setter can clear a slot; only SetDetail and ResetObjNum set
                // slots to null.
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cTextType], value);
                }
            }
        }
        /// <summary>
        /// ラベルコントロールの個数
        /// </summary>
        public int LabelNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cLabelType] == null)
                {
                    return 0;
                }
                return _ControlNum[cLabelType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cLabelType], value);
                }
            }
        }
        /// <summary>
        /// ボタンコントロールの個数
        /// </summary>
        public int ButtonNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cButtonType] == null)
                {
                    return 0;
                }
                return _ControlNum[cButtonType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cButtonType], value);
                }
            }
        }
        /// <summary>
        /// コンボボックスの個数
        /// </summary>
        public int ComboBoxNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cComboType] == null)
                {
                    return 0;
                }
                return _ControlNum[cComboType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cComboType], value);
                }
            }
        }
        /// <summary>
        /// ラジオボタンコントロールの個数
        /// </summary>
        public int RadioButtonNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cRadioType] == null)
                {
                    return 0;
                }
                return _ControlNum[cRadioType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cRadioType], value);
                }
            }
        }
        /// <summary>
        /// チェックボタンコントロールの個数
        /// </summary>
        public int CheckButtonNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cCheckType] == null)
                {
                    return 0;
                }
                return _ControlNum[cCheckType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cCheckType], value);
                }
            }
        }
        /// <summary>
        /// スプレッドコントロールの個数
        /// </summary>
        public int SpreadNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cSpreadType] == null)
                {
                    return 0;
                }
                return _ControlNum[cSpreadType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cSpreadType], value);
                }
            }
        }
        /// <summary>
        /// グループボックスコントロールの個数
        /// </summary>
        public int GroupNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cGroupType] == null)
                {
                    return 0;
                }
                return _ControlNum[cGroupType].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cGroupType], value);
                }
            }
        }
        /// <summary>
        /// TimePickerコントロールの個数
        /// </summary>
        public int TimePickerNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cTimePicker] == null)
                {
                    return 0;
                }
                return _ControlNum[cTimePicker].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cTimePicker], value);
                }
            }
        }
        /// <summary>
        /// Imageコントロールの個数
        /// </summary>
        public int ImageNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cImageBox] == null)
                {
                    return 0;
                }
                return _ControlNum[cImageBox].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cImageBox], value);
                }
            }
        }
        /// <summary>
        /// コントロールの数
        /// </summary>
        public int ObjNum
        {
            get
            {
                // Unlike the per-type counts, this includes disabled controls and child controls,
                // which means every loaded detail row.
                if (_Detail == null)
                {
                    return 0;
                }
                return _Detail.Length;
            }
        }
        /// <summary>
        /// コードコントロールの個数
        /// </summary>
        public int CodeCtlNum
        {
            get
            {
                // nullの場合、0を返す
                // nullだとIndexerでエラーになる
                if (_ControlNum[cCodeCtl] == null)
                {
                    return 0;
                }
                return _ControlNum[cCodeCtl].Length;
            }
            set
            {
                if (value > 0)
                {
                    Array.Resize(ref _ControlNum[cCodeCtl], value);
                }
            }
        }
        /// <summary>
        /// フォーム定義を取得する
        /// </summary>
        /// <returns>true=OK/false=NG</returns>
        public bool GetFormData(int opt, string AuthType, string ParentId)
        {
            bool ret = false;
            int i = 0;


            if (this._Id < 0)
            {
                return ret;
            }
            // A top-level call with an empty ParentId queries the data layer and replaces
            // _SaveTable. A call with a ParentId reads a sub-form that is already loaded, so
            // _SaveTable must hold a DataSet from an earlier top-level call, or the Contains check
            // throws NullReferenceException.
            if (ParentId == "")
            {
                _SaveTable = oFdc.GetFormData(_Id, AuthType, opt, ParentId);
            }
            else
            {
                if (!_SaveTable.Tables.Contains(ParentId + "_Head"))
                {
                    return false;
                }
            }
            int x, y;
            // Table names combine the prefix with a suffix: with ParentId "G1" the head is
            // "G1_Head" and the controls are in "G1_Detail", while a top-level call uses "_Head"
            // and "_Detail". A missing table gives null here, and the Rows access then throws.
            DataTable dtb = _SaveTable.Tables[ParentId + "_Head"];
            // The head table just selected must have a row.
            if (dtb.Rows.Count == 0)
            {
                return false;
            }
            // Head columns are read by position 0 to 7: name, base object, title, width, height,
            // back colour, image and read SQL. float.Parse throws on a non-numeric width or
            // height, and nothing in this method catches it.
            this._Form_Name = dtb.Rows[0][i].ToString(); i++;
            this._Form_Object = dtb.Rows[0][i].ToString(); i++;
            this._Form_Title = dtb.Rows[0][i].ToString(); i++;
            this._Form_Width = float.Parse(dtb.Rows[0][i].ToString()); i++;
            this._Form_Height = float.Parse(dtb.Rows[0][i].ToString()); i++;
            this._Backcolor = dtb.Rows[0][i].ToString(); i++;
            this._Image = dtb.Rows[0][i].ToString(); i++;
            this._ReadSQL = dtb.Rows[0][i].ToString();
            if (_SaveTable.Tables[ParentId + "_Detail"].Rows.Count == 0)
            {
                return false;
            }
            if (_SaveTable.Tables[ParentId + "_Detail"].Rows.Count == 0)
            {
                return false;
            }
            // SetDetail replaces _Detail and rebuilds _ControlNum with every ChildNum starting at
            // 0, so the counting below never adds to values from an earlier load.
            SetDetail(_SaveTable.Tables[ParentId + "_Detail"]);
            for (x = 0; x < _Detail.Length; x++)
            {
                // Each control that names a Parent_Object adds one to the ChildNum of the first
                // control whose Id equals that name, and an unknown name is skipped. Example: two
                // rows with Parent_Object "grp1" give the "grp1" control a ChildNum of 2. This
                // count uses Parent_Object, while the per-type map and GetChildControl use
                // ParentControl.
                if (_Detail[x].Parent_Object != "")
                {
                    for (y = 0; y < _Detail.Length; y++)
                    {
                        if (_Detail[y].Id == _Detail[x].Parent_Object)
                        {
                            _Detail[y].ChildNum++;
                            break;
                        }
                    }
                }
            }
            ErrPoint = "GetFormData end";
            return true;
        }

        /// <summary>
        /// 指定した一覧データを返す
        /// </summary>
        /// <param name="SelObj"></param>
        /// <returns></returns>
        public DataTable GetSelData(string SelObj)
        {
            try
            {
                ErrPoint = "GetSelData Start";
                // An empty name, an absent table and a logged failure, such as _SaveTable still
                // being null, all return null, so callers cannot tell these cases apart from the
                // return value.
                if (SelObj == "")
                {
                    return null;
                }
                if (!_SaveTable.Tables.Contains(SelObj))
                {
                    return null;
                }
                DataTable dtb = _SaveTable.Tables[SelObj];
                ErrPoint = "GetFormData end";
                return dtb;
            }
            catch (Exception ex)
            {
                this.OutputLog(ex.Message, "");
                return null;
            }
        }

        /// <summary>
        /// システム用定義を取得する
        /// </summary>
        /// <returns></returns>
        public bool GetSysDefine()
        {
            DataSet rt;
            bool ret = false;
            int col = 0;
            int i, j, k;


            try
            {
                if (this._Id < 0)
                {
                    return ret;
                }
                ErrPoint = "GetSysDefine Point2";
                // Needs _Detail from GetFormData. If _Detail is null, the loop below throws, and
                // the catch logs it and returns false.
                rt = oFdc.GetSysDefine(_Id);
                if (rt.Tables[0].Rows.Count == 0)
                {
                    return false;
                }
                for (i = 0; i < rt.Tables[0].Rows.Count; i++)
                {
                    j = 0;
                    k = -1;
                    // Linear search for the first control whose Id equals column 0 of the row.
                    // Rows with no matching control are skipped without error.
                    for (; j < _Detail.Length; j++)
                    {
                        if (_Detail[j].Id == rt.Tables[0].Rows[i][0].ToString())
                        {
                            k = j;
                            break;
                        }
                    }
                    if (k != -1)
                    {
                        // Columns 1 to 4 hold the data type, validate flag, required flag and
                        // parent object. A non-numeric value throws and is logged, and controls
                        // updated by earlier rows keep their new values.
                        col = 1;
                        _Detail[k].SysDataType = int.Parse(rt.Tables[0].Rows[i][col].ToString()); col++;
                        _Detail[k].SysValidate = int.Parse(rt.Tables[0].Rows[i][col].ToString()); col++;
                        _Detail[k].SysInputNess = int.Parse(rt.Tables[0].Rows[i][col].ToString()); col++;
                        _Detail[k].SysParent_Object = rt.Tables[0].Rows[i][col].ToString();
                    }
                }
                ErrPoint = "GetSysDefine end";
                return true;
            }
            catch (Exception ex)
            {
                this.OutputLog(ex.Message, "");
                return false;
            }
        }

        /// <summary>
        /// ObjectNumのリセット
        /// </summary>
        public void ResetObjNum()
        {
            int i;
            int[] ObjCount = new int[11];


            // Rebuilds the per-type map from the current _Detail, for use after Validate,
            // ObjectType or ParentControl values have been changed in place. Only enabled
            // (Validate 1), top-level (empty ParentControl) controls with a non-negative type are
            // counted, and ParentControl must not be null here because its Length is read.
            i = 0;
            for (; i < _Detail.Length; i++)
            {
                if (_Detail[i].Validate == 1 && 0 <= _Detail[i].ObjectType && _Detail[i].ParentControl.Length == 0)
                {
                    ObjCount[_Detail[i].ObjectType]++;
                }
            }
            i = 0;
            // Types with no entries are cleared, so no mapping from an earlier layout remains.
            for (; i < _ControlNum.Length; i++)
            {
                if (ObjCount[i] > 0)
                {
                    _ControlNum[i] = new int[ObjCount[i]];
                }
                else
                {
                    _ControlNum[i] = null;
                }
            }
            i = 0;
            // The counters are reset so the second pass can use them as the next free position in
            // each slot.
            for (; i < ObjCount.Length; i++)
            {
                ObjCount[i] = 0;
            }
            i = 0; ;
            // The second pass stores _Detail indexes in row order. Example: enabled top-level
            // types [0, 6, 0] give _ControlNum[0] = {0, 2} and _ControlNum[6] = {1}, so
            // this[cTextType, 1] returns _Detail[2].
            for (; i < _Detail.Length; i++)
            {
                if (_Detail[i].Validate == 1 && 0 <= _Detail[i].ObjectType && _Detail[i].ParentControl.Length == 0)
                {
                    _ControlNum[_Detail[i].ObjectType][ObjCount[_Detail[i].ObjectType]] = i;
                    ObjCount[_Detail[i].ObjectType]++;
                }
            }
        }

        /// <summary>
        /// 画面定義を配列にする
        /// </summary>
        /// <param name="rs">ディテール</param>
        public void SetDetail(DataTable rs)
        {
            int i, j;
            int[] ObjCount = new int[11];


            // The array is sized to the row count and replaces any earlier one, so FormDetailCls
            // objects from a previous load can no longer be reached through this instance.
            _Detail = new FormDetailCls[rs.Rows.Count];
            ErrPoint = "GetFormData Point3";
            i = 0;
            foreach (DataRow row in rs.Rows)
            {
                _Detail[i] = new FormDetailCls();
                _Detail[i].ChildNum = 0;
                j = 0;
                // Columns are read strictly by position 0 to 25, in the order of these
                // assignments, so a change in the data layer's column order shifts every field.
                // int.Parse and float.Parse throw on empty or non-numeric cells, and nothing here
                // catches them.
                _Detail[i].Id = row[j].ToString(); j++;
                _Detail[i].LabelName = row[j].ToString(); j++;
                _Detail[i].ObjectType = int.Parse(row[j].ToString()); j++;
                _Detail[i].ObjectID = row[j].ToString(); j++;
                _Detail[i].DataType = int.Parse(row[j].ToString()); j++;
                _Detail[i].InputRestrict = int.Parse(row[j].ToString()); j++;
                _Detail[i].InputCond1 = int.Parse(row[j].ToString()); j++;
                _Detail[i].InputCond2 = float.Parse(row[j].ToString()); j++;
                _Detail[i].InputCond3 = int.Parse(row[j].ToString()); j++;
                _Detail[i].InputCond4 = float.Parse(row[j].ToString()); j++;
                _Detail[i].InputNess = int.Parse(row[j].ToString()); j++;
                _Detail[i].LabelPosX = float.Parse(row[j].ToString()); j++;
                _Detail[i].LabelPosY = float.Parse(row[j].ToString()); j++;
                _Detail[i].LabelPosW = float.Parse(row[j].ToString()); j++;
                _Detail[i].DataPosX = float.Parse(row[j].ToString()); j++;
                _Detail[i].DataPosY = float.Parse(row[j].ToString()); j++;
                _Detail[i].DataPosW = float.Parse(row[j].ToString()); j++;
                _Detail[i].DataPosH = float.Parse(row[j].ToString()); j++;
                _Detail[i].SaveFlg = int.Parse(row[j].ToString()); j++;
                _Detail[i].Validate = int.Parse(row[j].ToString()); j++;
                _Detail[i].Comment = row[j].ToString(); j++;
                _Detail[i].Backcolor = row[j].ToString(); j++;
                _Detail[i].Image = row[j].ToString(); j++;
                _Detail[i].Parent_Object = row[j].ToString(); j++;
                _Detail[i].ParentControl = row[j].ToString(); j++;
                _Detail[i].Tab_Index = int.Parse(row[j].ToString());
                // The first pass counts only enabled top-level controls per type. Child and
                // disabled controls stay in _Detail but get no per-type number.
                if (_Detail[i].Validate == 1 && 0 <= _Detail[i].ObjectType && _Detail[i].ParentControl == "")
                {
                    ObjCount[_Detail[i].ObjectType]++;
                }
                i++;
            }
            i = 0;
            // Slots for types with no counted controls become null, which the count properties
            // report as 0.
            for (; i < _ControlNum.Length; i++)
            {
                if (ObjCount[i] > 0)
                {
                    _ControlNum[i] = new int[ObjCount[i]];
                }
                else
                {
                    _ControlNum[i] = null;
                }
            }
            i = 0;
            for (; i < ObjCount.Length; i++)
            {
                ObjCount[i] = 0;
            }
            i = 0; ;
            for (; i < _Detail.Length; i++)
            {
                if (_Detail[i].Validate == 1 && 0 <= _Detail[i].ObjectType && _Detail[i].ParentControl == "")
                {
                    _ControlNum[_Detail[i].ObjectType][ObjCount[_Detail[i].ObjectType]] = i;
                    ObjCount[_Detail[i].ObjectType]++;
                }
            }
        }

        /// <summary>
        /// 子供を取得する
        /// </summary>
        /// <param name="start">検索開始位置</param>
        /// <param name="parent">親コントロール</param>
        /// <returns>子コントロール（無い場合はnull）</returns>
        public FormDetailCls GetChildControl(ref int start, string parent)
        {
            int Lp;

            // start is a cursor: the index of the match plus one is written back, so the next call
            // continues after it. With no further match, null is returned and start is left
            // unchanged. Typical use starts at 0 and calls until null comes back. An empty parent
            // returns the top-level controls, disabled ones included.
            for (Lp = start; Lp < _Detail.Length; Lp++)
            {
                if (_Detail[Lp].ParentControl == parent)
                {
                    start = Lp + 1;
                    return _Detail[Lp];
                }
            }
            return null;
        }
        /// <summary>
        /// 生成可能なFormの取得
        /// </summary>
        public DataTable GetAllForm()
        {
            ErrPoint = "GetAllForm";
            // A null result from the data layer is returned as null; otherwise only the first
            // table is returned.
            DataSet rs = oFdc.GetAllForm();
            if (rs == null)
            {
                return null;
            }
            return rs.Tables[0];
        }

        /// <summary>
        /// 履歴データ読み抜き
        /// </summary>
        /// <param name="FormId"></param>
        /// <param name="keyCode"></param>
        /// <returns></returns>
        public DataTable GetOutHistData(int FormId, string keyCode)
        {
            // Passes the call on directly; nothing loaded in this object is used.
            return oFdc.GetOutHistData(FormId, keyCode);
        }
        /// <summary>
        /// 指定データを取得する
        /// </summary>
        /// <param name="code">コード</param>
        /// <param name="stat">チェックフラグ</param>
        /// <param name="Auth">認証</param>
        /// <returns>抽出データ</returns>
        public DataSet ReadData(Int32 formid, String code, Int32 stat, String Auth)
        {
            // The arguments are passed on in a different order from this method's own parameters.
            return oFdc.ReadDataCode(stat, code, formid, Auth);
        }
        /// <summary>
        /// 指定データを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="Auth">認証</param>
        /// <returns>抽出データ</returns>
        public DataSet ReadDataId(Int32 formid, Int32 id, String Auth)
        {
            return oFdc.ReadDataId(id, formid, Auth);
        }
        /// <summary>
        /// 検索データを取得する
        /// </summary>
        /// <param name="resDef">返り値定義を含んだ返り値FormDefCls</param>
        /// <param name="condTable">条件テーブル（コントロール名、値）</param>
        /// <param name="Auth">届出側認証名</param>
        /// <returns></returns>
        public DataSet SearchData(DataSet condTable, FormDefCls resDef, String Auth)
        {
            // This form's _Id is the search form, and resDef.Id is the form whose definition
            // shapes the result; resDef must not be null.
            return oFdc.SearchData(condTable, _Id, resDef.Id, Auth);
        }
        /// <summary>
        /// 追加する
        /// </summary>
        /// <param name="dt">データ</param>
        /// <returns>true=OK/false=NG</returns>
        public bool InsertMasterData(DataSet dt, String Ucode, String Auth)
        {
            // Every save and delete below uses this form's _Id, so Id must name the target form
            // before any of them is called.
            return oFdc.InsertMaster(_Id, dt, Ucode, Auth);
        }
        /// <summary>
        /// 全部更新する
        /// </summary>
        /// <param name="dt">データ</param>
        /// <returns>true=OK/false=NG</returns>
        public bool UpdateMasterDataBatch(DataSet dt, String Ucode, String Auth)
        {
            // Auth and Ucode are passed in the opposite order to the one used for InsertMaster and
            // UpdateMaster.
            return oFdc.UpdateTable4Mast(_Id, dt, Auth, Ucode);
        }
        /// <summary>
        /// 更新する
        /// </summary>
        /// <param name="dt">データ</param>
        /// <returns>true=OK/false=NG</returns>
        public bool UpdateMasterData(DataSet dt, String Ucode, String Auth)
        {
            return oFdc.UpdateMaster(_Id, dt, Ucode, Auth);
        }
        /// <summary>
        /// 更新する
        /// </summary>
        /// <param name="dt">データ</param>
        /// <param name="code">更新キーの配列</param>
        /// <returns>true=OK/false=NG</returns>
        public bool UpdateDataTable(DataSet dt, String Ucode, String Auth, params String[] code)
        {
            // code is a params array, so callers may list any number of key values, or none.
            return oFdc.UpdateTable(_Id, dt, Auth, Ucode, code);
        }
        /// <summary>
        /// 抹消する
        /// </summary>
        /// <param name="dataid">データＩＤ</param>
        /// <returns>true=OK/false=NG</returns>
        public bool DeleteMasterData(int dataid, String Ucode)
        {
            return oFdc.DeleteMaster(_Id, dataid, Ucode);
        }
        /// <summary>
        /// 更新データを表わすテーブルを生成する
        /// </summary>
        /// <returns>新しいテーブル</returns>
        public DataTable CreateBufTbl()
        {
            int j;
            DataTable dt = new DataTable();
            // Columns are named by control Id and added in _Detail order for enabled controls
            // whose SaveFlg is non-zero, child controls included. Two such controls with the same
            // Id make Columns.Add throw DuplicateNameException.
            for (j = 0; j < _Detail.Length; j++)
            {
                if (_Detail[j].Validate == 1 && _Detail[j].SaveFlg != 0)
                {
                    // Int32 columns go to text controls with InputRestrict 1, to any control with
                    // InputRestrict 4, and to check and radio controls. Text with InputRestrict 2
                    // gets Single, time pickers get DateTime, and everything else gets String.
                    if (_Detail[j].ObjectType == cTextType && _Detail[j].InputRestrict == 1 ||
                        _Detail[j].InputRestrict == 4 ||
                        _Detail[j].ObjectType == cCheckType ||
                        _Detail[j].ObjectType == cRadioType)
                    {
                        dt.Columns.Add(this._Detail[j].Id, typeof(Int32));
                    }
                    else if (_Detail[j].ObjectType == cTextType && _Detail[j].InputRestrict == 2)
                    {
                        dt.Columns.Add(this._Detail[j].Id, typeof(Single));
                    }
                    else if (_Detail[j].ObjectType == cTimePicker)
                    {
                        dt.Columns.Add(_Detail[j].Id, typeof(DateTime));
                    }
                    else
                    {
                        dt.Columns.Add(this._Detail[j].Id, typeof(String));
                    }
                }
            }
            // The returned table has columns only and no rows.
            return dt;
        }
        /// <summary>
        /// 指定のデータを取得する（Flg:21=テキストの場合）
        /// </summary>
        /// <returns>抽出データ</returns>
        public DataSet ReadDataCom(Int32 stat, Int32 formId, String Auth)
        {
            return oFdc.ReadData(stat, formId, Auth);
        }
        /// <summary>
        /// 指定のデータを全て取得する（Flg:21=テキストの場合）
        /// </summary>
        /// <returns>抽出データ</returns>
        public DataSet ReadDataComAll(Int32 stat, Int32 formId, String Auth)
        {
            return oFdc.ReadDataAll(stat, formId, Auth);
        }

    }
    /// <summary>
    /// オブジェクト定義用クラス
    /// </summary>
    public class FormDetailCls
    {
        /// <summary>
        /// ID
        /// </summary>
        public String Id;
        /// <summary>
        /// ラベル名
        /// </summary>
        public String LabelName;
        /// <summary>
        /// タイプの番号
        /// </summary>
        public int ObjectType;
        /// <summary>
        /// タイプのID
        /// </summary>
        public String ObjectID;
        /// <summary>
        /// データタイプ
        /// </summary>
        public int DataType;
        /// <summary>
        /// 入力制限番号
        /// </summary>
        public int InputRestrict;
        /// <summary>
        /// 入力制限の条件１
        /// </summary>
        public int InputCond1;
        /// <summary>
        /// 入力制限の条件２
        /// </summary>
        public float InputCond2;
        /// <summary>
        /// 入力制限の条件３
        /// </summary>
        public int InputCond3;
        /// <summary>
        /// 入力制限の条件４
        /// </summary>
        public float InputCond4;
        /// <summary>
        /// 入力必須番号
        /// </summary>
        public int InputNess;

        /// <summary>
        /// ラベル位置Ｘ
        /// </summary>
        public float LabelPosX;
        /// <summary>
        /// ラベル位置Ｙ
        /// </summary>
        public float LabelPosY;
        /// <summary>
        /// ラベル幅
        /// </summary>
        public float LabelPosW;
        /// <summary>
        /// データ位置Ｘ
        /// </summary>
        public float DataPosX;
        /// <summary>
        /// データ位置Ｙ
        /// </summary>
        public float DataPosY;
        /// <summary>
        /// データ幅
        /// </summary>
        public float DataPosW;
        /// <summary>
        /// データ高さ
        /// </summary>
        public float DataPosH;
        /// <summary>
        /// 保存フラグ
        /// </summary>
        public int SaveFlg;
        /// <summary>
        /// 有効・無効フラグ
        /// </summary>
        public int Validate;
        /// <summary>
        /// 背景色
        /// </summary>
        public string Backcolor;
        /// <summary>
        /// イメージ
        /// </summary>
        public string Image;
        /// <summary>
        /// 親オブジェクト
        /// </summary>
        public String Parent_Object;
        /// <summary>
        /// タブインデックス
        /// </summary>
        public int Tab_Index;
        /// <summary>
        /// 子供の数
        /// </summary>
        public int ChildNum;
        /// <summary>
        /// コメント
        /// </summary>
        public string Comment;
        /// <summary>
        /// システム用ValidateFlg
        /// </summary>
        public int SysValidate;
        /// <summary>
        /// システム用DataType
        /// </summary>
        public int SysDataType;
        /// <summary>
        /// システム用Parent_Object
        /// </summary>
        public String SysParent_Object;
        /// <summary>
        /// システム用InputNess
        /// </summary>
        public int SysInputNess;
        /// <summary>
        /// 親コントロール
        /// </summary>
        public String ParentControl;
    }
}
