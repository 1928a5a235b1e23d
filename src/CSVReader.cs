/*
 * Turns CSV text into a jagged array of rows and cells, from a string or from a file whose grid is
 * also logged. Each line is matched on its own, so a quoted cell cannot span lines, and rows may
 * differ in length.
 */
using UnityEngine;
using System.IO;
using System.Text.RegularExpressions;

public class CSVReader : MonoBehaviour
{
    public static string[][] LoadCSV(string content)
    {
        return SplitCsvGrid(content);
    }

    public static string[][] LoadCSVFromFile(string filePath)
    {
        System.IO.StreamReader reader = new System.IO.StreamReader(filePath);
        string content = reader.ReadToEnd();
        reader.Close();

        string[][] grid = SplitCsvGrid(content);
        // Only the file path logs the grid; LoadCSV returns it without logging.
        DebugOutputGrid(grid);

        return grid;
    }

    public static void DebugOutputGrid(string[][] grid)
    {
        // Each cell is followed by a bar and each row ends in a newline, e.g. the row a,b prints
        // as a|b|.
        string textOutput = string.Empty;
        for (int y = 0; y < grid.Length; y++)
        {
            for (int x = 0; x < grid[y].Length; x++)
            {
                textOutput += grid[y][x];
                textOutput += "|";
            }
            textOutput += "\n";
        }
        Debug.Log(textOutput);
    }

    public static string[][] SplitCsvGrid(string csvText)
    {
        // CRLF or a bare LF separates rows. Blank lines are dropped.
        string[] lines = csvText.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);

        string[][] grid = new string[lines.Length][];

        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i];

            // For each cell the pattern tries an empty cell (a lookahead at a comma), then a
            // quoted cell that allows doubled quotes, then a run of characters without commas, and
            // each match eats one optional comma. E.g. a,"b,""c""",,d yields a, b,"c", an empty
            // cell and d.
            var matches = Regex.Matches(line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)");

            string[] values = new string[matches.Count];
            for (int j = 0; j < matches.Count; j++)
            {
                // The cell is the named group x: a quoted cell without its surrounding quotes, its
                // doubled quotes collapsed to one.
                values[j] = matches[j].Groups["x"].Value.Replace("\"\"", "\"");
            }
            grid[i] = values;
        }

        return grid;
    }
}
