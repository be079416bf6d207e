/*
 * Converts between A1-style addresses and one-based (row, column) pairs, reading column letters as
 * bijective base 26, and expands a rectangle into its cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WordVstoTest.Unities
{
    public class RangeHelper
    {
        /// <summary>
        /// Example: column 28 gives remainder 1 ('B'), then 1 gives 'A', so row 5 yields AB5. A
        /// column of 0 or less yields the row number alone.
        /// </summary>
        public static string GetCellAddress(int rowIndex, int columnIndex)
        {
            string columnLetter = "";

            int dividend = columnIndex;

            while (dividend > 0)
            {
                int remainder = (dividend - 1) % 26;
                columnLetter = ((char)('A' + remainder)) + columnLetter;
                dividend = (dividend - 1) / 26;
            }

            string cellAddress = columnLetter + rowIndex;

            return cellAddress;
        }

        /// <summary>
        /// Returns (row, column) and is case-insensitive: ab12 gives (12, 28). The text after the
        /// letters must parse as an int, so A or A1B throws FormatException.
        /// </summary>
        public static Tuple<int, int> GetRowAndColumnIndices(string cellAddress)
        {
            string columnAddress = cellAddress.ToUpper();
            int columnIndex = 0;

            int i;
            for (i = 0; i < columnAddress.Length; i++)
            {
                char c = columnAddress[i];

                if (c < 'A' || c > 'Z')
                {
                    break;
                }

                columnIndex = (columnIndex * 26) + (c - 'A' + 1);
            }

            int rowIndex = int.Parse(cellAddress.Substring(i));

            return new Tuple<int, int>(rowIndex, columnIndex);
        }

        /// <summary>
        /// Lists cells row by row: A1 to B2 gives (1,1), (1,2), (2,1), (2,2). A start after the end
        /// on either axis gives an empty list.
        /// </summary>
        public static List<Tuple<int, int>> GetRange(string cellStartAddress, string cellEndAddress)
        {
            Tuple<int, int> start = GetRowAndColumnIndices(cellStartAddress);
            Tuple<int, int> end = GetRowAndColumnIndices(cellEndAddress);

            if (start.Item1 > end.Item1 || start.Item2 > end.Item2)
            {
                return new List<Tuple<int, int>>();
            }

            var result = new List<Tuple<int, int>>();

            Enumerable.Range(start.Item1, end.Item1 - start.Item1 + 1).ToList().Distinct().ToList().ForEach(row =>
            {
                Enumerable.Range(start.Item2, end.Item2 - start.Item2 + 1).ToList().Distinct().ToList().ForEach(column =>
                {
                    result.Add(new Tuple<int, int>(row, column));
                });
            });

            return result;
        }
    }
}
