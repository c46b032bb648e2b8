using System.Collections.Generic;
using System.Text;

/// <summary>
/// Splits one line of a CSV file into fields. Commas separate fields; a field in double quotes may
/// hold commas, and a doubled quote inside it stands for one quote.
/// </summary>
public static class CSV {
	public static List<string> ParseLine(string line) {
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++) {
			char c = line[i];
			if (quoted) {
				if (c != '"') { field.Append(c); }
				else if (i + 1 < line.Length && line[i + 1] == '"') { field.Append('"'); i++; }
				else { quoted = false; }
			} else if (c == '"') {
				quoted = true;
			} else if (c == ',') {
				fields.Add(field.ToString());
				field.Length = 0;
			} else {
				field.Append(c);
			}
		}
		fields.Add(field.ToString());
		return fields;
	}

	/// <summary>
	/// The same fields as an array; count is the number of fields expected, and a shorter row keeps
	/// only its own.
	/// </summary>
	public static string[] ParseLine(string line, int count) {
		return ParseLine(line).ToArray();
	}
}
