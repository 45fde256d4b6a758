using OfficeOpenXml;

namespace BusLib
{
    public static class Global
    {
        /// <summary>
        /// The sheet's column letters for a 1-based column index: 1 gives A, 26 Z, 27 AA.
        /// </summary>
        public static string ColumnIndexToColumnLetter(int pIntColumn)
        {
            string StrLetter = string.Empty;
            while (pIntColumn > 0)
            {
                int IntModulo = (pIntColumn - 1) % 26;
                StrLetter = (char)('A' + IntModulo) + StrLetter;
                pIntColumn = (pIntColumn - IntModulo - 1) / 26;
            }
            return StrLetter;
        }

        /// <summary>
        /// The header text an export shows for a sheet column. The column names of the export
        /// procedures are already the display names that GenerateExcelFile compares, so the text
        /// is shown as it stands.
        /// </summary>
        public static string ExportExcelHeader(string pStrHeader, ExcelWorksheet pSheet, int pIntColumn)
        {
            return pStrHeader;
        }
    }
}
