/*
 * Writes a DataTable to disk in two text formats, both encoded as Shift_JIS and both overwriting
 * any existing file. ImportData produces CSV with a header row of column captions and quotes
 * fields only when needed. ExcelData produces a tab-separated control file that names the target
 * workbook, then lists captions and values in groups of five columns per line. Neither method
 * catches I/O errors, so those reach the caller.
 */
using System;
using System.Text;
using EELib;
using System.Data;
using System.IO;

namespace EEMess
{
    /// <summary>
    /// 取込み処理
    /// </summary>
    public class ImportDac : DacBase
    {
        public ImportDac(Enviroment env) : base(env) { }

        /// <summary>
        /// データ取込み
        /// </summary>
        /// <param name="csvPath"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public bool ImportData(string csvPath, DataTable dt)
        {
            Boolean result = false;

            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            // append is false, so an existing file at csvPath is truncated.
            StreamWriter writer = new StreamWriter(csvPath, false, enc);

            int colCount = dt.Columns.Count;
            int lastColIndex = colCount - 1;

            //ヘッダ行
            for (int i = 0; i < colCount; i++)
            {
                // A field is wrapped in quotes when it contains a quote, comma, CR or LF, or when
                // it starts or ends with a space or tab; any inner quotes are doubled first.
                // Example: a"b is written as "a""b".
                String field = dt.Columns[i].Caption;

                //"で囲まれているか、,を含んでいるか、"で囲まれていないが前後に半角スペースがある
                if (field.IndexOf('"') > -1 || field.IndexOf(',') > -1 || field.IndexOf('\r') > -1 || field.IndexOf('\n') > -1
                    || field.StartsWith(" ") || field.StartsWith("\t")
                    || field.EndsWith(" ") || field.EndsWith("\t"))
                {
                    //"を""とする
                    if (field.IndexOf('"') > -1)
                    {
                        field = field.Replace("\"", "\"\"");
                    }
                    field = "\"" + field + "\"";
                }
                writer.Write(field);
                // Commas go only between fields, never after the last one, and every line ends
                // with CRLF.
                if (lastColIndex > i)
                {
                    writer.Write(',');
                }
            }
            writer.Write("\r\n");

            //内容（データ行）
            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < colCount; i++)
                {
                    // DBNull converts to an empty string, so null values become empty fields; data
                    // rows follow the same quoting rule as the header.
                    String field = dr[i].ToString();

                    //"で囲まれているか、,を含んでいるか、"で囲まれていないが前後に半角スペースがある
                    if (field.IndexOf('"') > -1 || field.IndexOf(',') > -1 || field.IndexOf('\r') > -1 || field.IndexOf('\n') > -1
                        || field.StartsWith(" ") || field.StartsWith("\t")
                        || field.EndsWith(" ") || field.EndsWith("\t"))
                    {
                        //"を""とする
                        if (field.IndexOf('"') > -1)
                        {
                            field = field.Replace("\"", "\"\"");
                        }
                        field = "\"" + field + "\"";
                    }
                    writer.Write(field);
                    if (lastColIndex > i)
                    {
                        writer.Write(',');
                    }
                }
                writer.Write("\r\n");
            }

            writer.Close();
            // Always true when the method returns, because any failure throws instead of returning
            // false.
            result = true;

            return result;
        }

        /// <summary>
        /// Excel出力用テキスト作成
        /// 
        /// opt=0...ExcelにセットするのはCaption文字列
        /// opt=1...ExcelにセットするのはRow文字列
        /// 
        /// </summary>
        /// <param name="txtPath"></param>
        /// <param name="ExcelFile"></param>
        /// <param name="dt"></param>
        /// <param name="opt"></param>
        /// <returns></returns>
        public bool ExcelData(string txtPath, string ExcelFile, DataTable dt, int opt)
        {
            bool result = false;

            int colCount = dt.Columns.Count;

            System.Text.Encoding enc = System.Text.Encoding.GetEncoding("Shift_JIS");
            // The file is created before the column check, so a table with no columns leaves an
            // empty file and returns false.
            StreamWriter writer = new StreamWriter(txtPath, false, enc);
            if (colCount <= 0)
            {
                writer.Close();
                return false;
            }
            // Number of lines used per record at five columns per line: 12 columns give ceiling(12
            // / 5) = 3 lines, holding 5, 5 and 2 values.
            int paLen = (int)Math.Ceiling((decimal)colCount / 5);

            string onePa = "";
            writer.Write("output_file\t" + ExcelFile + "\r\n");

            // opt 0 writes a page_header line with a fixed 1 in the row position, and any other
            // opt writes a detail line carrying the row count. Both lines then give the lines per
            // record and the column count.
            if (opt == 0)
            {
                writer.Write("page_header\t1\t" + paLen.ToString() + "\t" + colCount.ToString() + "\r\n");
            }
            else
            {
                writer.Write("detail\t" + dt.Rows.Count.ToString() + "\t" + paLen.ToString() + "\t" + colCount.ToString() + "\r\n");
            }

            //ヘッダ
            for (int i = 0; i < colCount; i += 5)
            {
                onePa = "";
                for (int j = 0; j < 5; j++)
                {
                    if ((i + j) >= colCount)
                    {
                        break;
                    }
                    // Captions are wrapped in &[ and &] markers and written whatever opt is, so
                    // the caption block always comes before the data.
                    String caption = dt.Columns[i + j].Caption;
                    if (onePa != "")
                    {
                        onePa += "\t";
                    }
                    onePa += "&[" + caption + "&]";
                }
                writer.Write(onePa + "\r\n");
            }

            //内容（データ行）
            foreach (DataRow dr in dt.Rows)
            {
                for (int i = 0; i < colCount; i += 5)
                {
                    onePa = "";
                    for (int j = 0; j < 5; j++)
                    {
                        if ((i + j) >= colCount)
                        {
                            break;
                        }
                        // CRLF, CR and LF inside a value are removed so one record never spans
                        // extra lines.
                        String field = dr[i + j].ToString().Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                        // A tab goes before every value except the first in each group.
                        if (j > 0)
                        {
                            onePa += "\t";
                        }
                        onePa += field;
                    }
                    // Each group of up to five values is one line, so every record takes paLen
                    // lines.
                    writer.Write(onePa + "\r\n");
                }
            }

            writer.Close();
            result = true;

            return result;
        }
    }
}
