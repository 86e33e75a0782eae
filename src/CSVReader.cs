using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Splits CSV text into rows of SQL-ready literals: numbers as is, anything holding null as the
/// word null, other text wrapped in double quotes.
/// </summary>
public class CSVReader : MonoBehaviour
{

    //Return a list of all lines, and each line is a list of the values.
    //ALL - ALL values
    public static IEnumerator<List<string>> CsvEnumerat(string csvText)
    {

        string[] lines;

        // CRLF text is split on LF and then trimmed of CR, so bare CR is used as the separator
        // only when no LF pairs appear.
        if (csvText.Contains("\r\n"))
        {
            lines = csvText.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                lines[i] = lines[i].TrimEnd('\r');
            }
        }
        else
        {
            if (csvText.Contains("\r"))
            {
                lines = csvText.Split('\r');
            }
            else
            {
                lines = csvText.Split('\n');
            }
        }

        string[] row;
        List<string> lineValues;

        for (int y = 0; y < lines.Length; ++y)
        {
            row = SplitCsvLine(lines[y]);
            lineValues = new List<string>();

            for (int x = 0; x < row.Length; ++x)
            {
                // A single empty field means a blank line; it yields an empty list, which
                // LoadCsvToDB treats as the end of the data.
                if (row[x].CompareTo(string.Empty) == 0 && row.Length <= 1)
                {
                    break;
                }

                float tempFloat;
                if (float.TryParse(row[x], out tempFloat))
                {
                    lineValues.Add(row[x]);
                }
                else
                {
                    // Any field containing "null" becomes SQL null, even a longer word with those
                    // letters in it.
                    if (row[x].Contains("null") || row[x].Contains("NULL"))
                    {
                        lineValues.Add("null");
                    }
                    //Quotes inside the text are doubled, as SQL escapes them
                    else if (row[x].Contains("\""))
                    {
                        lineValues.Add(string.Format("\"{0}\"", row[x].Replace("\"", "\"\"")));
                    }
                    else
                    {
                        lineValues.Add(string.Format("\"{0}\"", row[x]));
                    }
                }
            }
            yield return lineValues;
            lineValues = null;
        }
    }

    public static string[] SplitCsvLine(string line)
    {
        List<string> lineList = SplitCsvLine3(line);
        return lineList.ToArray();
    }

    /// <summary>
    /// Splits a line where values are separated by commas, but values
    /// containing commas are enclosed in quotes. Does not trim
    /// spaces, tabs, or quotes from values.
    /// </summary>
    public static List<string> SplitCsvLine2(string s)
    {
        List<string> result = new List<string>();
        int quoteCount = new int(), startPosition = new int(), currentPosition = new int();

        for (currentPosition = 0; currentPosition < s.Length; currentPosition++)
        {
            switch (s[currentPosition])
            {
                case ',':
                    // An even count means we are outside quotes; single and double quotes count
                    // alike, so "it's" opens an unbalanced quote.
                    if ((quoteCount & 1) == 0)
                    {
                        result.Add(s.Substring(startPosition, currentPosition - startPosition));
                        startPosition = currentPosition + 1;
                    }
                    break;
                case '"':
                case '\'':
                    quoteCount++;
                    break;
            }
        }
        result.Add(s.Substring(startPosition));
        return result;
    }

    //http://wiki.unity3d.com/index.php?title=CSVReader
    //Split string on comma or tab but keep it intact if it's inside a quoted string, and remove the "" when adding it
    public static List<string> SplitCsvLine3(string line)
    {
        // Splits only on tabs or commas followed by an even number of quotes, that is, outside
        // quoted text; doubled quotes become single and outer quotes are removed.
        return Regex.Split(line, "[\t,](?=(?:[^\"]|\"[^\"]*\")*$)")
            .Select(s => Regex.Replace(s.Replace("\"\"", "\""), "^\"|\"$", string.Empty))
            .ToList();
    }

    //Outputs the content of a 2D array, useful for checking the importer
    static public void DebugOutputList(List<List<string>> list)
    {
        string textOutput = string.Empty;
        for (int j = 0; j < list.Count; j++)
        {
            textOutput += "line number " + j + ":\n{";

            List<string> tempList = list[j];
            foreach (string tStr in tempList)
            {
                textOutput += string.Format("{0}, ", tStr);
            }
            textOutput += "}\n";

        }
        Debug.Log(textOutput);
    }
}
