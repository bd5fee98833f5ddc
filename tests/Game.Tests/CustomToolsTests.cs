/*
 * Tests the helper library through its public calls and checks results directly against literal
 * values. It covers array growing, shrinking, slicing and walking through ref helpers, enum flag
 * tests, a CSV round trip through memory streams, file saving and loading under a temporary data
 * folder, and vector, layer mask and component helpers. The tests that touch engine objects or the
 * data folder open a Session first and let its disposal end it.
 */
using System;
using System.IO;
using System.Text;
using CustomTools.Extensions.Core.Array;
using CustomTools.Extensions.Core.Component;
using CustomTools.Extensions.Core.Enum;
using CustomTools.Extensions.Core.LayerMask;
using CustomTools.Extensions.Core.Vector;
using CustomTools.ReadWriteCsv;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The CustomTools library: array helpers, enum flags, CSV, vectors, layer masks, components.
    /// </summary>
    public class CustomToolsTests
    {
        /// <summary>
        /// Distinct single bits, so Left | Right is 3 and the flag tests below can tell an overlap
        /// from a full match.
        /// </summary>
        [Flags]
        private enum Sides
        {
            Left = 1,
            Right = 2,
            Top = 4
        }

        [Fact]
        public void ArrayHelpersGrowShrinkSliceAndWalk()
        {
            int[] a = { 1, 2, 3 };
            // Index 3 equals the length, so this appends and gives { 1, 2, 3, 4 }; the insert at
            // index 5 on a four-item array below must throw instead.
            ArrayExtensions.Insert(ref a, 3, 4);
            ArrayExtensions.InsertRange(ref a, 1, new[] { 9, 8 });
            Assert.Equal(new[] { 1, 9, 8, 2, 3, 4 }, a);
            // Drops 9 and 8, leaving { 1, 2, 3, 4 }; removing 3 then gives { 1, 2, 4 }, and the
            // failed removal of 42 leaves it unchanged.
            ArrayExtensions.RemoveAll(ref a, x => x > 7);
            Assert.True(ArrayExtensions.Remove(ref a, 3));
            Assert.False(ArrayExtensions.Remove(ref a, 42));
            ArrayExtensions.AddRange(ref a, new[] { 5 });
            Assert.Equal(new[] { 1, 2, 4, 5 }, a);
            Assert.Throws<ArgumentOutOfRangeException>(() => ArrayExtensions.Insert(ref a, 5, 0));

            // The end index is exclusive: elements 1 and 2 of { 1, 2, 4, 5 } are 2 and 4, and a
            // start past the end is rejected.
            Assert.Equal(new[] { 2, 4 }, a.Slice(1, 3));
            Assert.Throws<ArgumentException>(() => a.Slice(3, 2));
            // The null array in the middle is skipped rather than failing the join.
            Assert.Equal(new[] { 1, 2, 4, 5, 6, 7 }, a.Concat(new[] { 6 }, null, new[] { 7 }));
            Assert.Equal("1-2-4-5", a.ToString("-"));
            // Swap returns the array, so the calls chain; Copy keeps a itself in its { 1, 2, 4, 5
            // } order.
            Assert.Equal(new[] { 5, 4, 2, 1 }, a.Copy().Swap(0, 3).Swap(1, 2));

            string[] words = { "a", "b", "c" };
            // Next and Previous give null at the edges, while the Loop forms wrap from "c" to "a"
            // and back.
            Assert.Null(words.Next("c"));
            Assert.Equal("a", words.NextLoop("c"));
            Assert.Null(words.Previous("a"));
            Assert.Equal("c", words.PreviousLoop("a"));
            Assert.False(new string[0].Contains("a"));
            ArrayExtensions.Clear(ref words);
            Assert.Empty(words);

            // Null entries must not break the search: Next(null) matches the null at index 0 and
            // returns "b".
            string[] gaps = { null, "b", null };
            Assert.True(gaps.Contains("b"));
            Assert.Equal("b", gaps.Next(null));
            Assert.True(ArrayExtensions.Remove(ref gaps, "b"));
            Assert.False(ArrayExtensions.Remove(ref gaps, "c"));
            Assert.Equal(new string[] { null, null }, gaps);
            Assert.Empty(new int[0].Slice());
        }

        [Fact]
        public void EnumFlagsShareBitsOnlyWithinOneType()
        {
            Sides sides = Sides.Left | Sides.Right;
            // Contains is true on any shared bit: 3 & 6 is 2, so Right counts even though Top is
            // absent.
            Assert.True(sides.Contains(Sides.Right | Sides.Top));
            Assert.False(sides.Contains(Sides.Top));
            Assert.True(sides.ContainsAny(Sides.Top, Sides.Left));
            Assert.False(sides.ContainsAll(Sides.Left, Sides.Top));
            // With no flags asked for, ContainsAll is true.
            Assert.True(sides.ContainsAll());
            // A flag from another enum type is refused with an exception rather than compared by
            // value.
            Assert.Throws<ArgumentException>(() => sides.Contains(Difficulty.Normal));
        }

        [Fact]
        public void CsvRowsWithQuotesAndCommasSurviveWritingAndReading()
        {
            MemoryStream stream = new MemoryStream();
            using (CsvFileWriter writer = new CsvFileWriter(stream))
            {
                // The quotes and the comma inside the second field must survive the round trip as
                // one field.
                writer.WriteRow(new CsvRow { "id", "say \"hi\", friend", "plain" });
                // A trailing empty field must come back as its own empty entry.
                writer.WriteRow(new CsvRow { "trailing", "" });
                // A blank line reads back as a row with one empty field, not as the end of the
                // data.
                writer.WriteLine();
                writer.WriteRow(new CsvRow { "after blank" });
            }

            using CsvFileReader reader = new CsvFileReader(new MemoryStream(stream.ToArray()));
            // The same row object is reused; each ReadRow replaces its contents, and false marks
            // the end of the data.
            CsvRow row = new CsvRow();
            Assert.True(reader.ReadRow(row));
            Assert.Equal(new[] { "id", "say \"hi\", friend", "plain" }, row);
            Assert.True(reader.ReadRow(row));
            Assert.Equal(new[] { "trailing", "" }, row);
            Assert.True(reader.ReadRow(row));
            Assert.Equal(new[] { "" }, row);
            Assert.True(reader.ReadRow(row));
            Assert.Equal(new[] { "after blank" }, row);
            Assert.False(reader.ReadRow(row));
        }

        [Fact]
        public void CsvFilesAreSavedToTheDataFolderAndLoadedFromItOrFromResources()
        {
            using Session session = new Session(menu: false);
            // A fresh temporary folder per run, so files from earlier runs cannot satisfy the
            // checks.
            string folder = Directory.CreateTempSubdirectory().FullName;
            EngineHost.SetPersistentDataPath(folder);

            // Empty data is refused, and no levels.csv may appear in the folder.
            Assert.False(CsvLoader.SaveCsvFile("Data/levels", new byte[0]));
            Assert.False(File.Exists(Path.Combine(folder, "levels.csv")));
            Assert.True(CsvLoader.SaveCsvFile("Data/levels", Encoding.UTF8.GetBytes("a,b")));
            Assert.Equal("a,b", Encoding.UTF8.GetString(CsvLoader.LoadCsvFile("Data/levels")));
            // Nothing named localization was saved, so the data must come from the bundled table,
            // whose header starts with the language columns.
            Assert.StartsWith("id,EN,RU", Encoding.UTF8.GetString(CsvLoader.LoadCsvFile("localization")));
            // A missing file yields an empty array, not null.
            Assert.Empty(CsvLoader.LoadCsvFile("missing"));
        }

        [Fact]
        public void VectorsLayerMasksAndComponentsHelpers()
        {
            using Session session = new Session(menu: false);
            Assert.Equal(new Vector3(1, 2, 3), new Vector2(1, 2).ToVector3(3));
            // The w value 4 is dropped again by ToVector3.
            Vector4 v = new Vector3(1, 2, 3).ToVector4(4);
            Assert.Equal(new Vector3(1, 2, 3), v.ToVector3());
            Assert.Equal(new Vector2(2, 1), new Vector2(1, 2).GetSwap());

            LayerMask mask = LayerMask.GetMask("Barrel", "Coast");
            Assert.True(mask.Contains("Barrel"));
            Assert.False(mask.Contains("Player"));

            GameObject go = new GameObject("helper");
            Rigidbody2D body = go.transform.GetOrAddComponent<Rigidbody2D>();
            // A second call must return the component added by the first instead of adding
            // another.
            Assert.Same(body, go.transform.GetOrAddComponent<Rigidbody2D>());
        }
    }
}
