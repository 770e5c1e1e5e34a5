// Stand-in for ExcelAcc (the Excel report writer that filled an .xls template from the report
// text of EEMess.ImportDac.ExcelData), written for this project from the way
// EEControl.BaseForm.CreateExcelOut calls it. Own code; it does not use Excel. It writes the
// report's data as tab-separated text to the output file named in the report text.

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExcelAcc.ExcelApp
{
	public class ExcelApp
	{
		/// <summary>
		/// Reads the report text beside the template (same path, extension .txt, Shift_JIS, as
		/// written by ImportDac.ExcelData) and writes its data to the file its "output_file"
		/// line names: one line of captions (the "&amp;[caption&amp;]" fields, tags removed), then
		/// one line per record, fields separated by tabs, Shift_JIS, CRLF. The template itself
		/// need not exist.
		///
		/// Report text: "output_file\t{path}", then "page_header\t1\t{lines}\t{columns}" or
		/// "detail\t{records}\t{lines}\t{columns}", then {lines} caption lines, then {lines}
		/// lines per record; each line holds up to five tab-separated fields.
		/// </summary>
		/// <param name="template">path of the .xls template</param>
		public void CreateExcel(string template)
		{
			string reportPath = Path.ChangeExtension(template, ".txt");
			Encoding enc = Encoding.GetEncoding("Shift_JIS");
			string[] lines = File.ReadAllText(reportPath, enc).Split(new string[] { "\r\n" }, StringSplitOptions.None);

			string outputFile = null;
			int linesPerRecord = 0;
			int columnCount = 0;
			int pos = 0;
			while (pos < lines.Length && (outputFile == null || linesPerRecord == 0))
			{
				string[] parts = lines[pos].Split('\t');
				pos++;
				if (parts[0] == "output_file" && parts.Length >= 2)
				{
					outputFile = parts[1];
				}
				else if ((parts[0] == "page_header" || parts[0] == "detail") && parts.Length >= 4)
				{
					linesPerRecord = int.Parse(parts[2]);
					columnCount = int.Parse(parts[3]);
				}
			}
			if (outputFile == null || linesPerRecord <= 0)
			{
				throw new InvalidDataException("帳票テキストに output_file または page_header/detail の行がありません: " + reportPath);
			}

			// The text ends with CRLF, which leaves one empty string after the last line.
			int end = lines.Length;
			if (end > pos && lines[end - 1] == "")
			{
				end--;
			}

			using (StreamWriter writer = new StreamWriter(outputFile, false, enc))
			{
				bool captions = true;
				for (int start = pos; start < end; start += linesPerRecord)
				{
					List<string> fields = new List<string>();
					for (int i = start; i < start + linesPerRecord && i < end; i++)
					{
						fields.AddRange(lines[i].Split('\t'));
					}
					while (fields.Count > columnCount && columnCount > 0)
					{
						fields.RemoveAt(fields.Count - 1);
					}
					StringBuilder line = new StringBuilder();
					for (int f = 0; f < fields.Count; f++)
					{
						string field = fields[f];
						if (captions && field.StartsWith("&[") && field.EndsWith("&]") && field.Length >= 4)
						{
							field = field.Substring(2, field.Length - 4);
						}
						if (f > 0)
						{
							line.Append('\t');
						}
						line.Append(field.Replace('\r', ' ').Replace('\n', ' '));
					}
					line.Append("\r\n");
					writer.Write(line.ToString());
					captions = false;
				}
			}
		}
	}
}
