/*
 * Reads a text floor plan. The first two lines give the width and the height, and the next height
 * lines give the rows of characters. Blank lines and any text after "//" are skipped.
 */
using UnityEngine;
using System.IO;

public class MapLoader
{
    public static char[,] LoadFloorPlan(string path)
    {
        using (StreamReader reader = new StreamReader(path))
        {
            return LoadFloorPlan(reader);
        }
    }
    private static char[,] LoadFloorPlan(StreamReader reader)
    {
        int width = int.Parse(readLine(reader));
        int height = int.Parse(readLine(reader));

        // Example with height 3: the first row in the file goes to y = 2 and the last to y = 0.
        char[,] map = new char[width, height];
        // the first row in the file is the top row of the map
        for(int i = height-1; i >= 0; i--)
        {
            char[] chars = readLine(reader).ToCharArray();
            // Only the first width characters of a row are used. A shorter row throws.
            for (int j=0; j<width; j++)
            {
                map[j, i] = chars[j];
            }
        }
        Debug.Log("Loaded map from file");
        return map;
    }
    public static string readLine(StreamReader reader)
    {
        string str = "";
        do
        {
            // Running out of lines before a non-empty one appears throws.
            str = reader.ReadLine().Trim();
            int idx = str.IndexOf("//");
            if (idx >= 0) str = str.Substring(0, idx);
        } while (str.Length <= 0);
        return str;
    }
}
