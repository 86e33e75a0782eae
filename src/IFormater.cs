using System.Collections.Generic;

//Builds the SQL text that DAL runs for one table.
//Each Format function returns string.Empty when the query can't be made, DAL treats it as an error.
public interface IFormater
{
	//The table the queries are made for
	string _tableName { get; set; }

	//The column names, placed in the queries as given (bare or already quoted)
	List<string> _columnHeaders { get; set; }

	//The values as SQL literals (numbers as is, null, text in quotes), placed as given
	List<string> _values { get; set; }

	//PRAGMA table_info, empty when the table does not exist
	string FormatPragma();

	//Select the column headers, or * when there are none
	string FormatSelect();

	//Insert one row of _values, under _columnHeaders when they are set
	string FormatInsert();

	//Set each column header to the value in the same place
	string FormatUpdate();

	//Delete every row of the table
	string FormatDelete();

	//Drop the table
	string FormatDrop();

	//Create the table with the column headers as its columns
	string FormatCreateTable();

	//Rename the table to newName
	string FormatAlterTableName(string newName);
}
