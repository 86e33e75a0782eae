using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;

//This file reads a csv file and save it to sqlLite
public class LoadCsvToDB : MonoBehaviour
{
	//Parse and insert the csv into the DB
	public static int ParseAndInsert(string csvText, string tableName, bool withHeaders = true)
	{
		//Set the new csvReader
		IEnumerator<List<string>> csvReader = CSVReader.CsvEnumerat(csvText);
		
		//Stupid enumerator, but this move the "cursor" to the start of the file
		csvReader.MoveNext();
		
		//If none found, leave
		if(csvReader == null || csvReader.Current == null)
		{
			Debug.LogError("No lines in csv!!");
			return -1;
		}
		
		//Keep the format as is, except the column names, constructors are bitches.
		SQLFormater sqlFormat = new SQLFormater(tableName);
		bool hasRows = true;
		
		//If there are no headers, you shall get them from the DB
		if(withHeaders == false)
		{
			sqlFormat._columnHeaders = DAL.GetTableHeaders(sqlFormat);
		}
		else
		{
			//Save the first row
			sqlFormat._columnHeaders = csvReader.Current;
			
			//Move to next line, if there is one
			hasRows = csvReader.MoveNext();
		}
		
		//Generate new table, so we won't have collations.
		IFormater tableData = GenerateNewTable(sqlFormat);
		
		if(tableData == null)
		{
			Debug.LogError("Table was not created successfully");
			return -2;
		}

		do
		{
			//Stop at the first empty line, or at once when there are no rows
			if(!hasRows || csvReader.Current.Count <= 0)
			{
				break;
			}

			//Save the values
			tableData._values = csvReader.Current;
			//insert to db
			if(!DAL.Insert(tableData))
			{
				Debug.LogError(string.Format("Error while Inserting value to the new table"));
				DAL.DropTable(tableData);
				return -4;
			}
		}
		//While there are lines
		while(csvReader.MoveNext());
		
		//Lets drop the actual table, the one with the data
		if(DAL.DropTable(sqlFormat))
		{
			//If so, rename the new table to fit the old table
			if(!DAL.AlterTableName(tableData, sqlFormat._tableName))
			{
				Debug.LogError(string.Format("The table {0} was deleted, but was unable to rename {1}", sqlFormat._tableName, tableData._tableName));
				return -5;
			}
		}
		else
		{
			Debug.LogError("Unable to delete table " + tableName);
			return -3;
		}
		
		return 0;
	}

	static IFormater GenerateNewTable(IFormater tableData)
	{
		DateTime now = DateTime.UtcNow;
		// The suffix is the time in ticks, so a table left by an earlier import does not clash.
		string tempTableName = string.Format("{0}_{1}", tableData._tableName, now.Ticks);
		
		SQLFormater tempTableFormat = new SQLFormater(tempTableName);
		tempTableFormat._columnHeaders = tableData._columnHeaders;
		
		if(DAL.CreateTable(tempTableFormat))
		{
			Debug.Log(string.Format("Created {0} successfully", tableData._tableName));
			return tempTableFormat;
		}
		else
		{
			Debug.LogError("Unable to create table");
			return null;
		}
	}

}
