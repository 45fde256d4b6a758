/*
 * Writes a seven-column summary table onto an EPPlus worksheet, with one row per group value and a
 * Total row, using formulas that read a detail range on another sheet. The header and column-title
 * rows come first, then the group rows, then the totals, and styling is applied last to the whole
 * block. Each group row counts and sums only the visible detail rows whose group cell matches that
 * row's label, so the summary follows any filter applied to the detail sheet. The Rap Value column
 * is outline-grouped and collapsed, but it still feeds the Rap % formulas.
 */
using BusLib;
using OfficeOpenXml;
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.Style;
using System;
using System.Data;
using System.Drawing;
using System.Linq;

namespace BusLib
{
    public partial class Login
    {
	    public void AddProportionDetail(ExcelWorksheet worksheet, DataTable pDtabGroup, string SheetName, int Row, int Column, string pStrHeader, string pStrTitle,string pStrGroupColumn, string StrStartRow,string StrEndRow,DataTable pDtabDetail)
        {
            Color HeaderCellColor = Color.FromArgb(51, 164, 171);
           
            string strFNT = "Calibri";
            float iFontSize = 9;

            // Row stays fixed as the block's top-left anchor for styling, while Row1 advances.
            // Example: with Row=5 and three groups, the header is row 5, the titles row 6, the
            // groups rows 7 to 9 and the Total row 10.
            int Row1 = Row;
            worksheet.Cells[Row1, Column, Row1, Column + 6].Value = pStrHeader;
            worksheet.Cells[Row1, Column, Row1, Column + 6].Merge = true;
            worksheet.Cells[Row1, Column,Row1, Column + 6].Style.Font.Name = strFNT;
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Font.Size = 12;
            Row1 += 1;

            worksheet.Cells[Row1, Column, Row1, Column].Value = pStrTitle;
            worksheet.Cells[Row1, Column + 1, Row1, Column + 1].Value = "Pcs";
            worksheet.Cells[Row1, Column + 2, Row1, Column + 2].Value = "Carat";
            worksheet.Cells[Row1, Column + 3, Row1, Column + 3].Value = "Rap %";
            worksheet.Cells[Row1, Column + 4, Row1, Column + 4].Value = "Amount";
            worksheet.Cells[Row1, Column + 5, Row1, Column + 5].Value = "Rap Value";
            worksheet.Cells[Row1, Column + 6, Row1, Column + 6].Value = "%";
            Row1 += 1;

            int startRow = Row1;
            // EndRow is the last group row, not the Total row; the totals sum startRow..EndRow.
            int EndRow = Row1 + pDtabGroup.Rows.Count - 1;

            // Column letters are taken from each column's position in pDtabDetail plus one, so the
            // detail sheet must hold the DataTable columns in the same order starting at column A.
            // "Carat", "Amount", "RapValue" and the group column must all exist in pDtabDetail.
            string strGroupColumn = Global.ColumnIndexToColumnLetter(pDtabDetail.Columns[pStrGroupColumn].Ordinal + 1);
            string strWt = Global.ColumnIndexToColumnLetter(pDtabDetail.Columns["Carat"].Ordinal + 1);
            string strAmount = Global.ColumnIndexToColumnLetter(pDtabDetail.Columns["Amount"].Ordinal + 1);
            string strRapValue = Global.ColumnIndexToColumnLetter(pDtabDetail.Columns["RapValue"].Ordinal + 1);

            // Builds absolute references such as 'Sheet'!$D$StrStartRow:$D$StrEndRow. The quotes
            // around SheetName allow names that contain spaces.
            string StrRange = "'" + SheetName + "'" + "!$" + strGroupColumn + "$" + StrStartRow + ":$" + strGroupColumn + "$" + StrEndRow;
            string strWtRange = "'" + SheetName + "'" + "!$" + strWt + "$" + StrStartRow + ":$" + strWt + "$" + StrEndRow;
            string strAmountRange = "'" + SheetName + "'" + "!$" + strAmount + "$" + StrStartRow + ":$" + strAmount + "$" + StrEndRow;
            string strRapRange = "'" + SheetName + "'" + "!$" + strRapValue + "$" + StrStartRow + ":$" + strRapValue + "$" + StrEndRow;

            // Letters for this table's own columns, used for references within the same row and
            // for the totals.
            string strColumn = Global.ColumnIndexToColumnLetter(Column);
            string strColumn1 = Global.ColumnIndexToColumnLetter(Column + 1);
            string strColumn2 = Global.ColumnIndexToColumnLetter(Column + 2);
            string strColumn4 = Global.ColumnIndexToColumnLetter(Column + 4);
            string strColumn5 = Global.ColumnIndexToColumnLetter(Column + 5);
            string strColumn6 = Global.ColumnIndexToColumnLetter(Column + 6);

            foreach (DataRow row in pDtabGroup.Rows)
            {
                // The first field of each group row is the label, and the formulas on this row
                // compare the detail group range against this cell.
                worksheet.Cells[Row1, Column, Row1, Column].Value = Val.ToString(row[0]);

                // SUBTOTAL(3,OFFSET(...,1)) gives 1 for each visible detail row and 0 for each
                // hidden one. Multiplying that by the --(match) flag counts only the visible rows
                // in this group. The formulas on the next lines add a third array to sum carat,
                // amount or rap value instead.
                worksheet.Cells[Row1, Column + 1, Row1, Column + 1].Formula = "SUMPRODUCT(SUBTOTAL(3,OFFSET(" + StrRange + ",ROW(" + StrRange + ")-MIN(ROW(" + StrRange + ")),,1)),--(" + StrRange + "=" + strColumn + (Row1).ToString() + "))";
                worksheet.Cells[Row1, Column + 2, Row1, Column + 2].Formula = "SUMPRODUCT(SUBTOTAL(3,OFFSET(" + StrRange + ",ROW(" + StrRange + ")-MIN(ROW(" + StrRange + ")),,1)),--(" + StrRange + "=" + strColumn + (Row1).ToString() + "),(" + strWtRange + "))";
                // Rap % is Amount divided by Rap Value, times 100, rounded to 2 places, minus 100.
                // Example: 9000/10000 gives 90, so the result is -10. When Rap Value is not
                // positive, the IF has an empty else branch.
                worksheet.Cells[Row1, Column + 3, Row1, Column + 3].Formula = "IF(" + strColumn5 + (Row1).ToString() + ">0,ROUND(SUM(((" + strColumn4 + (Row1).ToString() + ")/((" + strColumn5 + (Row1).ToString() + "*1)))*100),2)-100,)";
                worksheet.Cells[Row1, Column + 4, Row1, Column + 4].Formula = "SUMPRODUCT(SUBTOTAL(3,OFFSET(" + StrRange + ",ROW(" + StrRange + ")-MIN(ROW(" + StrRange + ")),,1)),--(" + StrRange + "=" + strColumn + (Row1).ToString() + "),(" + strAmountRange + "))";
                worksheet.Cells[Row1, Column + 5, Row1, Column + 5].Formula = "SUMPRODUCT(SUBTOTAL(3,OFFSET(" + StrRange + ",ROW(" + StrRange + ")-MIN(ROW(" + StrRange + ")),,1)),--(" + StrRange + "=" + strColumn + (Row1).ToString() + "),(" + strRapRange + "))";
                // The share is this row's Pcs over the Total row's Pcs. startRow + count is the
                // Total row, e.g. 7+3=10, and it is anchored with $ so the reference stays fixed
                // for every row.
                worksheet.Cells[Row1, Column + 6, Row1, Column + 6].Formula = strColumn1 + (Row1).ToString() + "/$" + strColumn1 + "$" + (startRow + pDtabGroup.Rows.Count).ToString();

                worksheet.Cells[Row1, Column + 6, Row1, Column + 6].Style.Numberformat.Format = "0.00%";
                Row1 += 1;
            }

            // The Rap Value column is hidden behind an outline toggle, which the user can expand.
            worksheet.Column(Column + 5).OutlineLevel = 1;
            worksheet.Column(Column + 5).Collapsed = true;

            worksheet.Cells[Row1, Column, Row1, Column].Value = "Total";
            worksheet.Cells[Row1, Column + 1, Row1, Column + 1].Formula = "SUM(" + strColumn1 + (startRow).ToString() + ":" + strColumn1 + (EndRow).ToString() + ")";
            worksheet.Cells[Row1, Column + 2, Row1, Column + 2].Formula = "SUM(" + strColumn2 + (startRow).ToString() + ":" + strColumn2 + (EndRow).ToString() + ")";
            // Total Rap % is recomputed from the totalled Amount and Rap Value rather than summed,
            // because summing the percentages would give a meaningless figure.
            worksheet.Cells[Row1, Column + 3, Row1, Column + 3].Formula = "IF(" + strColumn5 + (Row1).ToString() + ">0,ROUND(SUM(((" + strColumn4 + (Row1).ToString() + ")/((" + strColumn5 + (Row1).ToString() + "*1)))*100),2)-100,)";
            worksheet.Cells[Row1, Column + 4, Row1, Column + 4].Formula = "SUM(" + strColumn4 + (startRow).ToString() + ":" + strColumn4 + (EndRow).ToString() + ")";
            worksheet.Cells[Row1, Column + 5, Row1, Column + 5].Formula = "SUM(" + strColumn5 + (startRow).ToString() + ":" + strColumn5 + (EndRow).ToString() + ")";
            // The shares of all visible rows add up to 100% unless some matching detail rows are
            // hidden while the total still counts them; the sum uses the same visible-only basis,
            // so it is normally 100%.
            worksheet.Cells[Row1, Column + 6, Row1, Column + 6].Formula = "SUM(" + strColumn6 + (startRow).ToString() + ":" + strColumn6 + (EndRow).ToString() + ")";

            worksheet.Cells[Row1, Column + 6, Row1, Column + 6].Style.Numberformat.Format = "0.00%";

            
            //Alignment
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            // Starts at Row+2 so that only the group rows and the Total row have their number
            // columns right-aligned, leaving the header and title rows centred.
            worksheet.Cells[Row + 2, Column + 1, Row1, Column + 6].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.VerticalAlignment = ExcelVerticalAlignment.Center;

            //Border
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Border.Top.Style = ExcelBorderStyle.Thin;

            // The font set here overrides the size-12 header font from earlier, so the merged
            // header ends up at size 9 as well.
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Font.Name = strFNT;
            worksheet.Cells[Row, Column, Row1, Column + 6].Style.Font.Size = iFontSize;

            // The header and title rows (Row and Row+1) get white bold text on the teal fill.
            worksheet.Cells[Row, Column, Row + 1, Column + 6].Style.Font.Bold = true;
            worksheet.Cells[Row, Column, Row + 1, Column + 6].Style.Font.Color.SetColor(Color.White);
            worksheet.Cells[Row, Column, Row + 1, Column + 6].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[Row, Column, Row + 1, Column + 6].Style.Fill.PatternColor.SetColor(HeaderCellColor);
            worksheet.Cells[Row, Column, Row + 1, Column + 6].Style.Fill.BackgroundColor.SetColor(HeaderCellColor);

            // The Total row is styled the same way as the header.
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Font.Bold = true;
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Font.Color.SetColor(Color.White);
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Fill.PatternColor.SetColor(HeaderCellColor);
            worksheet.Cells[Row1, Column, Row1, Column + 6].Style.Fill.BackgroundColor.SetColor(HeaderCellColor);

            // The label column is shaded from top to bottom, so the group names stand out from the
            // numbers.
            worksheet.Cells[Row, Column, Row1, Column].Style.Font.Bold = true;
            worksheet.Cells[Row, Column, Row1, Column].Style.Font.Color.SetColor(Color.White);
            worksheet.Cells[Row, Column, Row1, Column].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[Row, Column, Row1, Column].Style.Fill.PatternColor.SetColor(HeaderCellColor);
            worksheet.Cells[Row, Column, Row1, Column].Style.Fill.BackgroundColor.SetColor(HeaderCellColor);
         
        }
    }
}
