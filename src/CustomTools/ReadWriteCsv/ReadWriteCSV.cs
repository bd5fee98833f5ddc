using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CustomTools.Extensions.Core;
using CustomTools.Extensions.Core.Array;
using UnityEngine;

namespace CustomTools.ReadWriteCsv {
    /// <summary>
/// The class that represents a row of a CSV text file
/// </summary>
    public class CsvRow : List<string> {
        /// <summary>
        /// Line text of the row (not include any "\n" or "\r\n")
        /// </summary>
        public string LineText { get; set; }

        /// <summary>
        /// Clone this instance
        /// </summary>
        /// <returns>A clone of the present instance</returns>
        public CsvRow Clone() {
            // Strings are immutable, so copying the references gives a list that can change
            // without touching this one.
            CsvRow row = new CsvRow();
            row.LineText = LineText;
            row.AddRange(this);

            return row;
        }

        /// <summary>
        /// Return a string summarizing the content of the row.
        /// </summary>
        /// <param name="separator">The separator to be used</param>
        /// <returns>A string summarizing the content of the row</returns>
        public string ToString(string separator) {
            return this.ToArray().ToString(separator);
        }

        /// <summary>
        /// Return a string summarizing the content of the row,
        /// using "," as separator.
        /// </summary>
        /// <returns>A string summarizing the content of the row</returns>
        public override string ToString() {
            return ToString(",");
        }
    }

    /// <summary>
    /// The class that allows to write a CSV text file
    /// </summary>
    public class CsvFileWriter : StreamWriter {
        /// <summary>
        /// Instantiate a new CsvFileWriter
        /// </summary>
        /// <param name="stream">The output stream</param>
        public CsvFileWriter(Stream stream)
            : base(stream) {
        }

        /// <summary>
        /// Instantiate a new CsvFileWriter.
        /// </summary>
        /// <param name="filename">The name of the CSV file</param>
        public CsvFileWriter(string filename)
            : base(filename) {
        }

        /// <summary>
        /// Writes a row to the CSV file
        /// </summary>
        /// <param name="row">The row to be written</param>
        public void WriteRow(CsvRow row) {
            // A null value throws at IndexOfAny. Example: a"b,c is written as "a""b,c".
            StringBuilder builder = new StringBuilder();
            bool firstColumn = true;
            foreach (string value in row) {
                // Add separator if this isn't the first value
                if (!firstColumn)
                    builder.Append(',');
                // Implement special handling for values that contain comma or quote
                // Enclose in quotes and double up any double quotes
                if (value.IndexOfAny(new char[] {'"', ','}) != -1)
                    builder.AppendFormat("\"{0}\"", value.Replace("\"", "\"\""));
                else
                    builder.Append(value);
                firstColumn = false;
            }

            // LineText is replaced so the row holds exactly the text that was written.
            row.LineText = builder.ToString();
            WriteLine(row.LineText);
        }
    }


    /// <summary>
    /// The class that allows to read a CSV text file
    /// </summary>
    public class CsvFileReader : StreamReader {
        /// <summary>
        /// Instantiate a new CsvFileReader
        /// </summary>
        /// <param name="stream">The input stream</param>
        public CsvFileReader(Stream stream)
            : base(stream) {
        }

        /// <summary>
        /// Instantiate a new CsvFileReader
        /// </summary>
        /// <param name="filename">The name of the CSV file</param>
        public CsvFileReader(string filename)
            : base(filename) {
        }

        /// <summary>
        /// Reads a row of data from a CSV file
        /// </summary>
        /// <param name="row">The reference parameter will take on the value of the bytes read, otherwise, an empty CsvRow</param>
        /// <returns>True if the end of the stream has not been reached, otherwise False</returns>
        public bool ReadRow(CsvRow row) {
            // ReadLine gives null at end of stream. An empty line reads as one empty field.
            row.LineText = ReadLine();
            if (row.LineText == null)
                return false;

            // columns is the index of the next field to store.
            int pos = 0;
            int columns = 0;

            // A trailing comma leaves pos at the end, so one empty last field is read. Example: "a,"
            // reads as "a" and "".
            while (pos <= row.LineText.Length) {
                string value = string.Empty;

                // Special handling for quoted field
                if (pos < row.LineText.Length && row.LineText[pos].Equals('"')) {
                    // Skip initial quote
                    pos++;

                    // Parse quoted value
                    int start = pos;
                    // On a quote followed by another quote, pos steps past both. On a lone quote
                    // it steps back, so pos stays on the closing quote. With no closing quote, the
                    // value runs to the end of the line.
                    while (pos < row.LineText.Length) {
                        // Test for quote character
                        if (row.LineText[pos].Equals('"')) {
                            // Found one
                            pos++;

                            // If two quotes together, keep one Otherwise, indicates end of value
                            if (pos >= row.LineText.Length || !row.LineText[pos].Equals('"')) {
                                pos--;
                                break;
                            }
                        }

                        pos++;
                    }

                    // The range leaves out the closing quote. Doubled quotes then become one.
                    // Example: "a""b" gives a"b.
                    value = row.LineText.Substring(start, pos - start);
                    value = value.Replace("\"\"", "\"");
                } else {
                    // Parse unquoted value
                    int start = pos;
                    while (pos < row.LineText.Length && !row.LineText[pos].Equals(',')) {
                        pos++;
                    }

                    value = row.LineText.Substring(start, pos - start);
                }

                // Add field to list
                if (columns < row.Count)
                    row[columns] = value;
                else
                    row.Add(value);
                // Slots already in the row are overwritten first, so a CsvRow can be reused
                // between calls. Leftover slots are removed after the loop.
                columns++;

                // Eat up to and including next comma
                while (pos < row.LineText.Length && !row.LineText[pos].Equals(',')) {
                    pos++;
                }

                // Step past the comma so the next field starts after it; past the end, the loop stops.
                pos++;
            }

            // Delete any unused items
            while (row.Count > columns)
                row.RemoveAt(columns);

            // Return true if any columns read
            return (row.Count > 0);
        }
    }

    /// <summary>
    /// Reads and writes CSV bytes under persistentDataPath, using only the last segment of the
    /// given name.
    /// </summary>
    public static class CsvLoader {
        /// <summary>
        /// Loads the CSV file.
        /// If the file is not in the persistent data folder, loads it from the Resources folder.
        /// </summary>
        /// <returns>The CSV file.</returns>
        /// <param name="fileName">File name.</param>
        public static byte[] LoadCsvFile(string fileName) {
            // Returned as is when neither source has the file.
            byte[] data = new byte[0];

            string[] cuttedPath = fileName.Split('/');

            // Only the last segment is kept. Example: "Data/levels" maps to
            // persistentDataPath/levels.csv, while Resources is asked for "Data/levels".
            string path = Application.persistentDataPath + "/" + cuttedPath[cuttedPath.Length - 1] + ".csv";

            if (File.Exists(path)) {
                using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read)) {
                    using (BinaryReader reader = new BinaryReader(file)) {
                        // The int cast limits a read to files under 2 GB.
                        data = reader.ReadBytes((int)new FileInfo(path).Length);
                    }
                }
            } else {
                // Resources.Load uses the full name without extension and returns null when no
                // asset matches.
                TextAsset file = Resources.Load<TextAsset>(fileName);

                if (!file.IsNull()) {
                    data = file.bytes;
                    Resources.UnloadAsset(file);
                }
            }

            return data;
        }

        /// <summary>
        /// Saves the CSV file
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <param name="data">Data</param>
        public static bool SaveCsvFile(string fileName, byte[] data) {
            bool success = false;

            // Returns false before opening the file, so an existing saved file is left as it was.
            if (data.IsNullOrEmpty()) {
                Console.DebugWarning("PreferencesLoader", string.Format("SaveCsvFile( {0}, data )", fileName), "Data is empty");

                return success;
            }

            string[] cuttedPath = fileName.Split('/');

            // Same mapping as LoadCsvFile, so a saved file is what it prefers over the Resources
            // copy.
            string path = Application.persistentDataPath + "/" + cuttedPath[cuttedPath.Length - 1] + ".csv";

            try {
                // FileMode.Create replaces any existing file.
                using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.Write)) {
                    using (BinaryWriter writer = new BinaryWriter(file)) {
                        writer.Write(data);

                        // Set only after Write returns. Exceptions are logged and give false.
                        success = true;

                        Console.DebugLog("PreferencesLoader", string.Format("SaveCsvFile( {0}, data )", fileName), "Save done");
                    }
                }
            } catch (Exception e) {
                Console.DebugError("PreferencesLoader", string.Format("SaveCsvFile( {0}, data )", fileName), e.Message);
            }

            return success;
        }
    }
}
