// Stand-in for the game's web service (PHP over MySQL): the tables it answers from,
// read from a plain text data file (see data.txt for the format).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Backend {
	public class Table {
		public string[] columns;
		public List<string[]> rows = new List<string[]>();

		public int column(string name) {
			int i = Array.IndexOf(columns, name);
			if (i < 0) throw new ArgumentException("no column " + name);
			return i;
		}

		// the row whose first column (id) is that id, null when none
		public string[] find(int id) {
			foreach (string[] row in rows) {
				if (to_int(row[0]) == id) return row;
			}
			return null;
		}

		// the first row whose column has that value, null when none
		public string[] find(string name, string value) {
			int c = column(name);
			foreach (string[] row in rows) {
				if (string.Equals(row[c], value, StringComparison.Ordinal)) return row;
			}
			return null;
		}

		public string get(string[] row, string name) {
			return row[column(name)];
		}

		public void set(string[] row, string name, string value) {
			row[column(name)] = value;
		}

		public int max_id() {
			int max = 0;
			foreach (string[] row in rows) max = Math.Max(max, to_int(row[0]));
			return max;
		}

		public static int to_int(string s) {
			int n;
			return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
		}
	}

	public class Tables {
		public Dictionary<string, Table> all = new Dictionary<string, Table>();

		public Table this[string name] {
			get { return all[name]; }
		}

		public static Tables load(string path) {
			Tables tables = new Tables();
			Table current = null;
			foreach (string raw in File.ReadAllLines(path)) {
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				if (line.StartsWith("[") && line.EndsWith("]")) {
					current = new Table();
					tables.all[line.Substring(1, line.Length - 2).Trim()] = current;
					continue;
				}
				if (current == null) throw new FormatException("data before the first [table]: " + line);
				string[] cells = line.Split(',');
				for (int i = 0; i < cells.Length; i++) cells[i] = cells[i].Trim();
				if (current.columns == null) {
					current.columns = cells;
				} else {
					if (cells.Length != current.columns.Length) throw new FormatException("wrong number of columns: " + line);
					current.rows.Add(cells);
				}
			}
			return tables;
		}
	}
}
