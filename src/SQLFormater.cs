using System.Collections.Generic;

//The SQLite formater.
//Names and values are not escaped, they are placed as given:
//values come as SQL literals from CSVReader, and DAL runs the text as is.
public class SQLFormater : IFormater
{
	private const string Separator = ", ";

	public string _tableName { get; set; }
	public List<string> _columnHeaders { get; set; }
	public List<string> _values { get; set; }

	public SQLFormater(string tableName)
	{
		_tableName = tableName;
	}

	public string FormatPragma()
	{
		return string.Format("PRAGMA table_info({0})", _tableName);
	}

	//SELECT h1, h2 FROM t, or SELECT * FROM t without headers
	public string FormatSelect()
	{
		string columns = HasHeaders() ? string.Join(Separator, _columnHeaders) : "*";
		return string.Format("SELECT {0} FROM {1}", columns, _tableName);
	}

	//INSERT INTO t (h1, h2) VALUES (v1, v2), or INSERT INTO t VALUES (v1, v2) without headers
	public string FormatInsert()
	{
		if(_values == null || _values.Count == 0)
		{
			return string.Empty;
		}

		string values = string.Join(Separator, _values);

		if(!HasHeaders())
		{
			return string.Format("INSERT INTO {0} VALUES ({1})", _tableName, values);
		}

		//Every value needs its column
		if(_columnHeaders.Count != _values.Count)
		{
			return string.Empty;
		}

		return string.Format("INSERT INTO {0} ({1}) VALUES ({2})", _tableName, string.Join(Separator, _columnHeaders), values);
	}

	//UPDATE t SET h1 = v1, h2 = v2
	public string FormatUpdate()
	{
		if(!HasHeaders() || _values == null || _values.Count != _columnHeaders.Count)
		{
			return string.Empty;
		}

		List<string> assignments = new List<string>();
		for(int i = 0; i < _columnHeaders.Count; ++i)
		{
			assignments.Add(string.Format("{0} = {1}", _columnHeaders[i], _values[i]));
		}

		return string.Format("UPDATE {0} SET {1}", _tableName, string.Join(Separator, assignments));
	}

	public string FormatDelete()
	{
		return string.Format("DELETE FROM {0}", _tableName);
	}

	public string FormatDrop()
	{
		return string.Format("DROP TABLE {0}", _tableName);
	}

	//CREATE TABLE t (h1, h2), the columns have no type, as SQLite allows
	public string FormatCreateTable()
	{
		if(!HasHeaders())
		{
			return string.Empty;
		}

		return string.Format("CREATE TABLE {0} ({1})", _tableName, string.Join(Separator, _columnHeaders));
	}

	public string FormatAlterTableName(string newName)
	{
		return string.Format("ALTER TABLE {0} RENAME TO {1}", _tableName, newName);
	}

	bool HasHeaders()
	{
		return _columnHeaders != null && _columnHeaders.Count > 0;
	}
}
