/*
 * Holds four settings (log file, database file, output form, downloads) and loads or saves them as
 * Shift_JIS "Key:value" lines in a file named ERP.ini. By default the file sits in the folder of
 * the executing assembly. Setting IniPath before calling GetEnvironment or SetEnvironment points
 * both methods at another folder. SetEnvironment writes the same prefixes that GetEnvironment
 * looks for, so a saved file reads back into the same fields. An empty string marks a setting as
 * not yet known.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
namespace EELib
{
	public class Enviroment
	{
        private string _LogFileName;
        private string _DbFileName;
        private string _OutForm;
        private string _Downloads;
        /// <summary>
        /// IniPath replaces this with the same file name under another folder.
        /// </summary>
        private string IniFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "ERP.ini");
        public string LogFileName
        {
            get { return _LogFileName; }
            set { _LogFileName = value; }
        }
        public string DbFileName
        {
            get { return _DbFileName; }
            set { _DbFileName = value; }
        }
        public string Outform
        {
            get { return _OutForm; }
            set { _OutForm = value; }
        }
        public string IniPath
        {
            // Write-only, and only the folder is given: the file name stays ERP.ini.
            set { IniFile = Path.Combine(value, "ERP.ini"); }
        }
        public string Downloads
        {
            get { return _Downloads; }
            set { _Downloads = value; }
        }
        //コンストラクタ
        public Enviroment()
        {
            // Must be empty rather than null, because GetEnvironment's loop treats "" as unset; a
            // field that is already filled is not read again.
            _DbFileName = "";
            _LogFileName = "";
            _Downloads = "";
            _OutForm = "";
        }
        //ERP.iniの読み込み
        public bool GetEnvironment()
        {
            string p_strLine;
            bool p_OK = true;
            int i;
            string logstr = "LogFileName:";
            string dbstr = "DbFileName:";
            string dlstr = "Downloads:";
            string osstr = "OutForm:";
            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            //環境ファイルの読み込み
            if (System.IO.File.Exists(IniFile))
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(IniFile, enc)) 
                {
                    // Reading stops once all four fields are non-empty, so later lines are
                    // ignored. If every field was already set before the call, no line is read and
                    // the method returns true.
                    while (_DbFileName == "" || (_LogFileName == "" || _OutForm == "" || _Downloads == ""))
                    {
                        //1行取得 1行読み込んで、次の行に読み込み位置が移動される
                        p_strLine = sr.ReadLine();
                        // End of file before all four are found still succeeds if LogFileName,
                        // DbFileName and OutForm are set; a file with only those three lines
                        // returns true with Downloads empty.
                        if ( p_strLine == null)
                        {
                            //Downloadsは省略可
                            p_OK = _DbFileName != "" && _LogFileName != "" && _OutForm != "";
                            break;
                        }
                        //指定文字列が含まれているかどうか
                        i = p_strLine.IndexOf(logstr);
                        // The prefix must begin the line, so a leading space makes the line
                        // unrecognised. A line like "LogFileName:" with nothing after it leaves
                        // the field empty, and it stays unset.
                        if (i == 0)
                        {
                            //指定した[指定文字列]が出てくる位置の直後から      最後までを取得
                            _LogFileName = p_strLine.Substring(i + logstr.Length);
                        }
                        else
                        {
                            i = p_strLine.IndexOf(dbstr);
                            if (i == 0)
                            {
                                _DbFileName = p_strLine.Substring(i + dbstr.Length);
                            }
                            else
                            {
                                i = p_strLine.IndexOf(osstr);
                                if (i == 0)
                                {
                                    _OutForm = p_strLine.Substring(i + osstr.Length);
                                }
                                else
                                {
                                    i = p_strLine.IndexOf(dlstr);
                                    if (i == 0)
                                    {
                                        _Downloads = p_strLine.Substring(i + dlstr.Length);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // A missing file fails without changing any field.
                p_OK = false;
            }
            return p_OK;
        }
        //ERP.iniへの書き込み
        public bool SetEnvironment()
        {
            string logstr = "LogFileName:";
            string dbstr = "DbFileName:";
            string dlstr = "Downloads:";
            string osstr = "OutForm:";
            try
            {
                // The false argument truncates any existing ERP.ini, so afterwards the file holds
                // just these four lines in this order.
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
                //StreamWriterオブジェクトを作る（失敗しても閉じる）
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(IniFile, false, enc))
                {
                    //テキストを投げる
                    sw.WriteLine(logstr + LogFileName);
                    sw.WriteLine(dbstr + DbFileName);
                    sw.WriteLine(osstr + Outform);
                    sw.WriteLine(dlstr + Downloads);
                    //バッファをflushする
                    sw.Flush();
                    //StreamWriterを閉じる
                    sw.Close();
                    sw.Dispose();
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception is shown in a message box and returned as false instead of
                // propagating.
                System.Windows.Forms.MessageBox.Show("環境ファイルの書き込みに失敗しました。");
                return false;
            }
        }
    }
  
}
