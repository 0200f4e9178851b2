using System.Collections.Generic;
using System.IO;

namespace BraveTix
{
    /// <summary>
    /// Turns a back-end code of a category into its filter code (direction
    /// "bancs_Code_TO_filter_Code") or its filter description ("bancs_Code_TO_filter_desc"), as
    /// CodeLookup.csv, built into the assembly, holds them. A code it does not hold gives "".
    /// </summary>
    public static class CodeLookup
    {
        // Category,BancsCode,FilterCode,FilterDesc
        static readonly List<string[]> rows = Load();

        static List<string[]> Load()
        {
            List<string[]> list = new List<string[]>();
            using (StreamReader reader = new StreamReader(typeof(CodeLookup).Assembly.GetManifestResourceStream("BraveTix.CodeLookup.csv")))
            {
                string line = reader.ReadLine();
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim() != "")
                        list.Add(line.Split(','));
                }
            }
            return list;
        }

        public static string GetReferenceValue(string category, string code, string direction)
        {
            foreach (string[] row in rows)
            {
                if (row[0] == category && row[1] == code)
                {
                    if (direction == "bancs_Code_TO_filter_Code")
                        return row[2];
                    if (direction == "bancs_Code_TO_filter_desc")
                        return row[3];
                }
            }
            return string.Empty;
        }
    }
}
