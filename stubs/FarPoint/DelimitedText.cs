// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's.

using System.Collections.Generic;
using System.Text;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Splits delimited text (CSV and the like) into rows of fields, for SheetView.LoadTextFile.
	/// </summary>
	internal static class DelimitedText
	{
		/// <summary>
		/// rowDelimiter "\r", "\n" or "\r\n" ends a row at any of CR LF, CR or LF; any other
		/// delimiter is matched literally. A field that starts with a double quote runs to the
		/// closing quote and may hold delimiters, line breaks and "" for a quote. Blank rows are
		/// left out.
		/// </summary>
		internal static List<List<string>> Split(string text, string rowDelimiter, string columnDelimiter)
		{
			List<List<string>> records = new List<List<string>>();
			List<string> record = new List<string>();
			StringBuilder field = new StringBuilder();
			bool lineBreaks = rowDelimiter == "\r" || rowDelimiter == "\n" || rowDelimiter == "\r\n";
			bool inQuotes = false;
			bool quoted = false;
			int i = 0;
			while (i < text.Length)
			{
				char ch = text[i];
				if (inQuotes)
				{
					if (ch == '"')
					{
						if (i + 1 < text.Length && text[i + 1] == '"')
						{
							field.Append('"');
							i += 2;
							continue;
						}
						inQuotes = false;
					}
					else
					{
						field.Append(ch);
					}
					i++;
					continue;
				}
				if (ch == '"' && field.Length == 0 && !quoted)
				{
					inQuotes = true;
					quoted = true;
					i++;
					continue;
				}
				if (!string.IsNullOrEmpty(columnDelimiter) && string.CompareOrdinal(text, i, columnDelimiter, 0, columnDelimiter.Length) == 0)
				{
					record.Add(field.ToString());
					field.Length = 0;
					quoted = false;
					i += columnDelimiter.Length;
					continue;
				}
				int rowEnd = 0;
				if (lineBreaks)
				{
					if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
					{
						rowEnd = 2;
					}
					else if (ch == '\r' || ch == '\n')
					{
						rowEnd = 1;
					}
				}
				else if (!string.IsNullOrEmpty(rowDelimiter) && string.CompareOrdinal(text, i, rowDelimiter, 0, rowDelimiter.Length) == 0)
				{
					rowEnd = rowDelimiter.Length;
				}
				if (rowEnd > 0)
				{
					EndRecord(records, record, field, quoted);
					record = new List<string>();
					field.Length = 0;
					quoted = false;
					i += rowEnd;
					continue;
				}
				field.Append(ch);
				i++;
			}
			EndRecord(records, record, field, quoted);
			return records;
		}

		private static void EndRecord(List<List<string>> records, List<string> record, StringBuilder field, bool quoted)
		{
			if (record.Count == 0 && field.Length == 0 && !quoted)
			{
				return;	// blank row
			}
			record.Add(field.ToString());
			records.Add(record);
		}
	}
}
