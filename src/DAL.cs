using UnityEngine;
using System.Collections.Generic;

//Data Access Layer
//This is the DAL - Data Access Layer.
public class DAL : MonoBehaviour
{
	//The SqliteDatabasDB language is SQLITE
	private static SqliteDatabase sqlDB;

	//Set the DB name
	//This is the name of the DB that will be on the device
	//Change the DB name to the name of your game + version
	//dbName static, for other access
	public static string dbName = "SB_v1212";
	
	/// <summary>
	/// Must run before any static DAL call; those methods use sqlDB without a null check.
	/// </summary>
	void Awake()
	{
		if(dbName.CompareTo(string.Empty) != 0)
		{
            sqlDB = new SqliteDatabase(dbName);
        }
		else
		{
			Debug.LogError("You must set a name for the DB");
		}
	}

	//Check if the table exists
	public static bool IsTableExist(IFormater tableData)
	{
		string pragmaFormat = tableData.FormatPragma();

		if(pragmaFormat == null || pragmaFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format pragma");
			return false;
		}

		try
		{
			//Get the query
			DataTable dt = sqlDB.ExecuteQuery(pragmaFormat);

			//If it's empty...
			return !dt.IsEmpty();
		}
		catch(SqliteException e)
		{
			Debug.LogError(string.Format("Cuaght an error while checking if the table exists\n{0}\nError...", e));
			return false;
		}
	}

	//Get the table header as list
	public static List<string> GetTableHeaders(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return null;
		}

		//Load the headers
		DataTable headers = Select(tableData);
		if(headers == null)
		{
			Debug.LogError("Error while getting headers");
			return null;
		}

		return headers.Columns;
	}

	//Insert a the same column set with different values
	//Make sure your tableData is properly set
	public static bool Insert(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}
		
		string insertFormat = tableData.FormatInsert();
		if(insertFormat == null || insertFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while formatin Insert");
			return false;
		}
		
		try
		{
			sqlDB.ExecuteNonQuery(insertFormat);
			
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("{0} exception caught", ex));
			return false;
		}
		
		//Else dandy
		return true;
	}

	//Update the appropriate fields in the table
	//tableData._columns = new []
	//{
	//	new Column("name", "James"),
	//	new Column("level", "12"),
	//	new Column("AvatarColor", "Red")
	//}
	public static bool Update(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}

		string updateFormat = tableData.FormatUpdate();
		if(updateFormat == null || updateFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while formatin Update");
			return false;
		}
		
		try
		{
			sqlDB.ExecuteNonQuery(updateFormat);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("{0} exception caught", ex));
			return false;
		}
		
		//Else dandy
		return true;
	}
	
	//Select can get two format, with or without Condition is the "where" part of the query
	//Example: Select("* FROM players")
	//Example: Select("name, id, email")
	public static DataTable Select(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return null;
		}
		
		string selectQuery = tableData.FormatSelect();
		if(selectQuery == null || selectQuery.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Select");
			return null;
		}
		
		DataTable res = null;
		try
		{
			res = sqlDB.ExecuteQuery(selectQuery);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("Cannot Select.\n{0} exception caught.", ex));
			return null;
		}
		
		return res;
	}
	
	//Delete - With condition and without, if without it will delete EVERY ROW and this column
	//Example: Delete("row WHERE name = player")
	//Example: Delete("row")
	public static bool Delete(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}
		
		string deleteFormat = tableData.FormatDelete();
		if(deleteFormat == null || deleteFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Delete");
			return false;
		}

		try
		{
			//Query
			sqlDB.ExecuteNonQuery(deleteFormat);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("Cannot Delete.\n{0} exception caught.", ex));
			return false;
		}
		
		return true;
	}
	
	//Delete the current table
	public static bool DropTable(IFormater tableData)
	{
		if(!IsTableExist(tableData))
		{
			//Leave if not found
			Debug.LogError(string.Format("The table {0} does not exist", tableData._tableName));
			return false;
		}
		
		string dropFormat = tableData.FormatDrop();
		if(dropFormat == null || dropFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Drop");
			return false;
		}
		
		try
		{
			//Query
			sqlDB.ExecuteNonQuery(dropFormat);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("cuaght an error\n{0}\nWhile droping table", ex));
			return false;
		}
		
		return true;
	}
	
	//Create tables, use the formater
	public static bool CreateTable(IFormater tableData)
	{
		//If table exists anyway
		if(IsTableExist(tableData))
		{
			Debug.LogError(string.Format("the table {0} alredy exists", tableData._tableName));
			return false;
		}
		
		string createFormat = tableData.FormatCreateTable();
		if(createFormat == null || createFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Create");
			return false;
		}
		
		//Create the db
		try
		{
			//Create
			sqlDB.ExecuteNonQuery(createFormat);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("Cuaght an error\n{0}\nWhile creating table", ex));
			return false;
		}
		
		//If ok
		return true;
	}
	
	//Alter the table name to a nnew name
	public static bool AlterTableName(IFormater tableData, string newTableName)
	{
		//If table exists anyway
		if(!IsTableExist(tableData))
		{
			Debug.LogError("Cannot alter table, table not exist");
			return false;
		}
		
		string alterFormat = tableData.FormatAlterTableName(newTableName);
		if(alterFormat == null || alterFormat.CompareTo(string.Empty) == 0)
		{
			Debug.LogError("Error while format in Alter");
			return false;
		}
		
		//Altering the table
		try
		{
			//Alter
			sqlDB.ExecuteNonQuery(alterFormat);
		}
		catch (SqliteException ex)
		{
			//If something wrong, return false
			Debug.LogError(string.Format("SQLite exception while altering\n{0}\n\nException cuaght", ex));
			return false;
		}
		
		//If ok
		return true;
	}
	
	//Free sql query.
	//BE CAREFUL: The query is made "as is", so if there any syntax issues from ur side,
	//Ur fucked..
	public static DataTable FreeSQLQuery(string sql)
	{
		return sqlDB.ExecuteQuery(sql);
	}

	//Same as above, only return values are void (nothing)
	public static void FreeSQLNonQuery(string sql)
	{
		sqlDB.ExecuteNonQuery(sql);
	}
}
