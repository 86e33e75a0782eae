// Stand-in for the SQLite kit (SqliteDatabase, DataTable, DataRow, SqliteException), handing on to
// Microsoft.Data.Sqlite. The database file lives under persistentDataPath; when it does not exist yet
// it is first made from the game's shipped SQL text in StreamingAssets.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Data.Sqlite;
using UnityEngine;

public class SqliteException : Exception
{
	public SqliteException(string message, Exception inner) : base(message, inner)
	{
	}
}

public class DataRow
{
	private readonly Dictionary<string, object> values = new Dictionary<string, object>();

	public object this[string column]
	{
		get { return values[column]; }
		set { values[column] = value; }
	}
}

public class DataTable
{
	public List<string> Columns = new List<string>();
	public List<DataRow> Rows = new List<DataRow>();

	public DataRow this[int row]
	{
		get { return Rows[row]; }
	}

	public bool IsEmpty()
	{
		return Rows.Count == 0;
	}
}

public class SqliteDatabase
{
	private readonly string connectionString;

	public SqliteDatabase(string dbName)
	{
		string path = Path.Combine(Application.persistentDataPath, dbName);
		// No pooling, so the file is closed after each call.
		connectionString = new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString();
		if (!File.Exists(path)) {
			ExecuteNonQuery(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, dbName + ".sql")));
		}
	}

	public DataTable ExecuteQuery(string sql)
	{
		return Run(sql, command => {
			DataTable table = new DataTable();
			using (SqliteDataReader reader = command.ExecuteReader()) {
				for (int i = 0; i < reader.FieldCount; i++) {
					table.Columns.Add(reader.GetName(i));
				}
				while (reader.Read()) {
					DataRow row = new DataRow();
					for (int i = 0; i < reader.FieldCount; i++) {
						row[table.Columns[i]] = reader.IsDBNull(i) ? null : reader.GetValue(i);
					}
					table.Rows.Add(row);
				}
			}
			return table;
		});
	}

	public void ExecuteNonQuery(string sql)
	{
		Run(sql, command => command.ExecuteNonQuery());
	}

	private T Run<T>(string sql, Func<SqliteCommand, T> execute)
	{
		try {
			using (SqliteConnection connection = new SqliteConnection(connectionString)) {
				connection.Open();
				using (SqliteCommand command = connection.CreateCommand()) {
					command.CommandText = sql;
					return execute(command);
				}
			}
		} catch (Microsoft.Data.Sqlite.SqliteException e) {
			throw new SqliteException(e.Message, e);
		}
	}
}
