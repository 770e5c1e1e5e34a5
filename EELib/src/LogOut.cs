/*
 * Appends timestamped lines to a text file named through LogFileName, opening and closing the file
 * on every call. Each line also records how many milliseconds passed since the previous write, or
 * since the object was created for the first write.
 */
using System;
namespace EELib
{
    public class LogOut
    {
        string prvlogFileName = "";
        System.DateTime prvPrev = System.DateTime.Now;
        public string LogFileName
        {
            get { return prvlogFileName; }
            set { prvlogFileName = value; }
        }
        public void DebugLogWrite(string comText)
        {
            //ログファイル名が指定されていません。
            if (prvlogFileName == "") { return; }
            // The gap is measured from the end of the previous logged write; calls made while
            // LogFileName is empty do not reset it.
            TimeSpan ts = System.DateTime.Now - prvPrev;

            if (System.IO.File.Exists(prvlogFileName))
            {
                //既存のファイルに追記
                using (System.IO.StreamWriter sw = System.IO.File.AppendText(prvlogFileName))
                {
                    // The line reads: DateTime's default text, a colon, milliseconds padded to
                    // three digits, then the gap padded to four digits. For example, 5 ms with a
                    // 42 ms gap gives ":005 0042 " before the text.
                    sw.Write(System.DateTime.Now + ":" + string.Format("{0,3:000}", System.DateTime.Now.Millisecond));
                    sw.Write(" " + string.Format("{0,4:0000}", (long)ts.TotalMilliseconds) + " ");
                    sw.WriteLine(comText);
                    sw.Close();
                }
            }
            else
            {
                //通常のファイルの書き込み作成
                System.IO.StreamWriter sw = System.IO.File.CreateText(prvlogFileName);
                try
                {
                    sw.Write(System.DateTime.Now + ":" + string.Format("{0,3:000}", System.DateTime.Now.Millisecond));
                    sw.Write(" " + string.Format("{0,4:0000}", (long)ts.TotalMilliseconds) + " ");
                    sw.WriteLine(comText);
                    sw.Close();
                }
                finally
                {
                    sw.Dispose();
                }
            }

            prvPrev = System.DateTime.Now;
        }
    }
}
