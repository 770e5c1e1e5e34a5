/*
 * Holds public fields describing one form entry: an id, an integer save flag, a database column
 * and table name, a select query string and a parent control name.
 */
namespace EEdb {
    public class FormDetailCls {
        #region public string Id;

        public string Id;
        #endregion

        #region public int SaveFlg;

        public int SaveFlg;
        #endregion

        #region public string DBColumnName;

        public string DBColumnName;
        #endregion

        #region public string SelectSQL;

        public string SelectSQL;
        #endregion

        #region public string DbTable;

        public string DbTable;
        #endregion

        #region public string ParentControl;

        public string ParentControl;
        #endregion

    }
}
