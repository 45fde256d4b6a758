/*
 * Renders a set of diamond rows as an HTML table and sends HTML mail over SMTP. GetStoneBody reads
 * named columns from a DataTable. It writes a header row, one row per stone and a totals row, and
 * returns the markup as a string that can serve as a mail body. The three senders each build their
 * own MailMessage and SmtpClient from an EmailSettingProperty, merge caller addresses into the
 * configured lists, and turn any exception into a returned message string. The only field read at
 * run time is Val. SendGeneralEmail also changes the process-wide ServicePointManager protocol
 * setting.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace BusLib.Config
{
    /// <summary>
    /// An instance keeps no per-call state apart from the Val helper, and every method builds its
    /// own message, client or StringBuilder. An instance can therefore be reused across calls.
    /// </summary>
    public class CommonEmail
    {
        #region Declaration ...
        /// <summary>
        /// In this file, only GetStoneBody uses Val.Val, to turn row cells into doubles for the
        /// per-row values and the running totals.
        /// </summary>
        BOValidation Val = new BOValidation();

        private string DemoWeb = "http://www.demo.com/";


        #endregion Declaration ...
        #region Stone Body and Send Email ...              
        /// <summary>
        /// Returns the table markup, or an empty string when the table has no rows or when any step
        /// throws. The exception is caught and dropped, so a missing column or a null table also
        /// yields an empty string.
        /// </summary>
        public string GetStoneBody(System.Data.DataTable dtDiamonds, string OrderNo)
        {
            string StrHtmlBody = string.Empty;

            try
            {
                StringBuilder stHtmlBody = new StringBuilder(string.Empty);

                // With zero rows nothing is appended and the totals are never computed, so the
                // averages below can't be reached with an empty table.
                if (dtDiamonds.Rows.Count > 0)
                {
                    // A one-row spacer table placed ahead of the data table. It carries no data.
                    stHtmlBody.Append("<table border='0' cellspacing='0' cellpadding='0' width='100%' border-collapse: collapse;'>");
                    stHtmlBody.Append("<tr style='height: 15.75pt'>");
                    stHtmlBody.Append("<td width='40' nowrap='nowrap' valign='bottom' style='height='50px'></td>");
                    stHtmlBody.Append("</tr>");
                    stHtmlBody.Append("</table>");

                    // The data table has 21 columns. The header cells here, the per-row cells in
                    // the loop and the totals-row cells after it must stay in the same order and
                    // count, or the values will land under the wrong headings.
                    stHtmlBody.Append("<table border='0' cellspacing='0' align='left' cellpadding='0' width='1414' style='overflow: auto; white-space: nowrap; width: 1060.8pt; border-collapse: collapse; padding: 50px;font-family:Calibri;'>");
                    stHtmlBody.Append("<tr style='height: 15.75pt'>");
                    stHtmlBody.Append("<td width='40' nowrap='nowrap' valign='bottom' style='width: 45.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Sr </b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 47.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Stock No</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 49.8pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Location</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 26.55; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Lab</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 58.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Report No</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 44.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Shape</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 45.3pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Weight</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 40.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Color</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 40.8pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Clarity</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 35.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Cut</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 25.8pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Pol</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 30.3pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Sym</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 31.5pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Fluo</b></td>");
                    stHtmlBody.Append("<td width='75' nowrap='nowrap' valign='bottom' style='width: 100.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Measurement</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 41.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Dep %</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 44.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Tab %</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 52.05pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Rap</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 74.55pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Ask %</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 55.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Final %</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 71.0pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Final $/Cts</b></td>");
                    stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 73.8pt; border: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b>Final Amt $</b></td>");
                    stHtmlBody.Append("</tr>");
                    // Only the three Tot values are accumulated inside the loop. AvgRapPerCts,
                    // Disc and VDisc are filled in once after the loop, from those totals.
                    double TotAbsCts = 0;
                    double TotAbsAmt = 0;
                    double TotRapValue = 0;
                    double AvgRapPerCts = 0;
                    double VDisc = 0;
                    double Disc = 0;
                    foreach (System.Data.DataRow Row in dtDiamonds.Rows)
                    {
                        // Rap value of one stone is the per-carat rap times its carat, e.g. 5000 ×
                        // 1.00 = 5000, or 4000 × 0.50 = 2000. These products are summed into
                        // TotRapValue.
                        double RapValue = Val.Val(Row["MEMORAPAPORT"]) * Val.Val(Row["CARAT"]);
                        double Cts = Val.Val(Row["CARAT"]);
                        // The amount is taken from MEMOAMOUNT as stored. It is not recomputed from
                        // MEMOPRICEPERCARAT, so the totals row follows whatever the data source
                        // put in that column.
                        double VAmt = Val.Val(Row["MEMOAMOUNT"]);
                        stHtmlBody.Append("<tr style='height: 15.75pt'>");
                        // The Sr cell shows ENTRYSRNO from the row.
                        stHtmlBody.Append("<td width='40' nowrap='nowrap' valign='bottom' style='width: 35.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["ENTRYSRNO"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 47.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt; color:#000 !important;'>" + Convert.ToString(Row["PARTYSTOCKNO"]) + "</span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 49.8pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["LOCATIONNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 26.55pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["LABNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 58.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt; color:#000 !important;'>" + Convert.ToString(Row["LABREPORTNO"]) + "</span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 44.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["SHAPENAME"]) + " </span></td>");
                        // The 0.00 format applies only when the cell holds a numeric type. A
                        // string cell is printed unchanged, because composite formatting ignores
                        // the format part for values that aren't IFormattable.
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 45.3pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0:0.00}", Row["CARAT"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 40.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["COLORNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 40.8pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["CLARITYNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 35.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["CUTNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 25.8pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["POLNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 30.3pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["SYMNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 31.5pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["FLNAME"]) + " </span></td>");
                        stHtmlBody.Append("<td width='75' nowrap='nowrap' valign='bottom' style='width: 100.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt;white-space: nowrap'>" + Convert.ToString(Row["MEASUREMENT"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 41.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["DEPTHPER"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 44.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + Convert.ToString(Row["TABLEPER"]) + " </span></td>");
                        // The rap value is printed with no format, so it keeps the default string
                        // form of the stored value.
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 52.05pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0}", Row["MEMORAPAPORT"]) + " </span></td>");
                        // The Ask % column shows WEBSITEDISCOUNT and the Final % column shows
                        // MEMODISCOUNT. Both use two decimals.
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 74.55pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0:0.00}", Row["WEBSITEDISCOUNT"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 55.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0:0.00}", Row["MEMODISCOUNT"]) + " </span></td>");
                        // The #,0.00 format adds thousands separators and two decimals, e.g.
                        // 12345.6 becomes 12,345.60, with separators that follow the current
                        // culture.
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 71.0pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0:#,0.00}", Row["MEMOPRICEPERCARAT"]) + " </span></td>");
                        stHtmlBody.Append("<td width='37' nowrap='nowrap' valign='bottom' style='width: 73.8pt; border: solid #6F7FB0 1.0pt; border-top: none; padding: 3pt 5pt; text-align: center'><span style='font-size: 9.0pt'>" + String.Format("{0:#,0.00}", Row["MEMOAMOUNT"]) + " </span></td>");
                        stHtmlBody.Append("</tr>");
                        // Totals are added only after the row's markup is appended. If a cell
                        // lookup above throws, that row's values are never counted, and the whole
                        // result is dropped by the catch anyway.
                        TotRapValue += RapValue;
                        TotAbsCts += Cts;
                        TotAbsAmt += VAmt;
                    }

                    // Averages are weighted by carat. For stones of 1.00 ct at rap 5000 with
                    // amount 3000 and 0.50 ct at rap 4000 with amount 1500: TotRapValue 7000,
                    // TotAbsCts 1.5, TotAbsAmt 4500. That gives AvgRapPerCts 4666.67 and
                    // AvgAmtPerCts 3000.
                    AvgRapPerCts = ((TotRapValue / TotAbsCts));
                    double AvgAmtPerCts = (TotAbsAmt / TotAbsCts);

                    // The carats cancel, so this equals (TotAbsAmt − TotRapValue) / TotRapValue ×
                    // 100. For the example above that is (4500 − 7000) / 7000 × 100 = −35.71.
                    // Double division does not throw, so a zero carat or rap total produces NaN or
                    // infinity text rather than reaching the catch.
                    Disc = (AvgAmtPerCts - AvgRapPerCts) / AvgRapPerCts * 100;
                    // VDisc is taken over the same MEMOAMOUNT total as Disc, so the two are equal.
                    VDisc = Disc;

                    // The totals row has 21 cells in the same order as the header. The carat total
                    // sits in the 7th cell (Weight), Disc in the 18th (Ask %), VDisc in the 19th
                    // (Final %) and the amount total in the 21st (Final Amt $). The other cells
                    // hold a non-breaking space.
                    stHtmlBody.Append("<tr style='height: 15.75pt'>");
                    stHtmlBody.Append("<td width='40' valign='bottom' style='width: 35.0pt; border: solid #6F7FB0 1.0pt; border-top: none; background: #eaf1dd; padding: 3pt 5pt;'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='63' valign='bottom' style='width: 47.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='66' valign='bottom' style='width: 49.8pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='35' valign='bottom' style='width: 26.55pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='77' valign='bottom' style='width: 58.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='59' valign='bottom' style='width: 44.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    // Sum of CARAT over all rows, with two decimals.
                    stHtmlBody.Append("<td width='60' valign='bottom' style='width: 45.3pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b><span style='font-size: 10.0pt'>" + String.Format("{0:0.00}", TotAbsCts) + " </span></b></td>");
                    stHtmlBody.Append("<td width='53' valign='bottom' style='width: 40.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='40' valign='bottom' style='width: 30.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='54' valign='bottom' style='width: 40.8pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='47' valign='bottom' style='width: 35.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='34' valign='bottom' style='width: 25.8pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='40' valign='bottom' style='width: 30.3pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='41' valign='bottom' style='width: 31.05pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span sstyle='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='102' valign'bottom' style='width: 76.8pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='55' valign='bottom' style='width: 41.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    stHtmlBody.Append("<td width='59' valign='bottom' style='width: 44.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    // The weighted discount from the step above, placed under the Ask % heading.
                    stHtmlBody.Append("<td width='55' valign='bottom' style='width: 41.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b><span style='font-size: 10.0pt'>" + String.Format("{0:0.00}", Disc) + " </span></b></td>");
                    stHtmlBody.Append("<td width='69' valign='bottom' style='width: 52.05pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b><span style='font-size: 10.0pt'>" + String.Format("{0:0.00}", VDisc) + " </span></b></td>");
                    stHtmlBody.Append("<td width='99' valign='bottom' style='width: 74.55pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><span style='font-size: 10.0pt'>&nbsp; </span></td>");
                    // Sum of MEMOAMOUNT over all rows, with thousands separators.
                    stHtmlBody.Append("<td width='73' valign='bottom' style='width: 55.0pt; border-top: none; border-left: none; border-bottom: solid #6F7FB0 1.0pt; border-right: solid #6F7FB0 1.0pt; background: #eaf1dd; padding: 3pt 5pt; text-align: center'><b><span style='font-size: 10.0pt'>" + String.Format("{0:#,0.00}", TotAbsAmt) + " </span></b></td>");
                    stHtmlBody.Append("</tr>");
                    stHtmlBody.Append("</table>");
                    // Convert.ToString on a StringBuilder calls its ToString, which gives the
                    // accumulated markup.
                    StrHtmlBody = Convert.ToString(stHtmlBody);
                }

            }
            catch (Exception ex)
            { }

            // StrHtmlBody stays empty unless the table path above ran to completion.
            return StrHtmlBody;
        }

        /// <summary>
        /// Sends one HTML mail with settings the caller has already loaded in pClsProperty; it does
        /// not look them up by email type. Returns "SUCCESS" after the SMTP send finishes, or the
        /// exception message when any step throws.
        /// </summary>
        private string SendMail(string StrOrderNo, string pStrEmailID, string stHtmlBody, BusLib.Configuration.EmailSettingProperty pClsProperty, string pStrAttachment)
        {
            try
            {
                string StrFileName = string.Empty;
                // The body string is copied unchanged into a StringBuilder and read back for
                // eMail.Body.
                System.Text.StringBuilder stHtmlBody1 = new StringBuilder();
                // Create Html Body

                stHtmlBody1.Append(stHtmlBody);
                MailMessage eMail = new MailMessage();

                // The SMTP user name doubles as the From address. An address that MailAddress
                // can't parse throws, and that message is what the method returns.
                MailAddress eFrom = new MailAddress(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPDISPLAYNAME);
                eMail.From = eFrom;

                // The caller address is placed first, and the joined list is written back into
                // pClsProperty, so the caller's object holds the combined list afterwards. An
                // empty pStrEmailID gives a leading comma, whose empty piece the filter below
                // drops.
                pClsProperty.TOEMAIL = pStrEmailID + "," + pClsProperty.TOEMAIL;
                string[] EmailTo = pClsProperty.TOEMAIL.Split(',');
                for (int i = 0; i < EmailTo.Length; i++)
                {
                    // A piece is kept only if it contains both "@" and ".". Empty pieces and plain
                    // names are skipped without error. A piece that passes but is still not a
                    // valid address makes Add throw, which ends the send.
                    if (EmailTo[i].Contains("@") && EmailTo[i].Contains("."))
                    {
                        eMail.To.Add(EmailTo[i]);
                    }
                }

                // CC and BCC come only from the configured lists; this method adds no caller
                // addresses to them. A null configured list fails at Split, and that exception
                // message is returned.
                string[] CCEmail = pClsProperty.CCEMAIL.Split(',');
                for (int i = 0; i < CCEmail.Length; i++)
                {
                    if (CCEmail[i].Contains("@") && CCEmail[i].Contains("."))
                    {
                        eMail.CC.Add(CCEmail[i]);
                    }
                }

                string[] BCCEmail = pClsProperty.BCCEMAIL.Split(',');
                for (int i = 0; i < BCCEmail.Length; i++)
                {
                    if (BCCEmail[i].Contains("@") && BCCEmail[i].Contains("."))
                    {
                        eMail.Bcc.Add(BCCEmail[i]);
                    }
                }


                // The order number is appended to the configured subject, e.g. "Order" and "123"
                // give "Order of No : 123".
                eMail.Subject = pClsProperty.SUBJECT + " of No : " + StrOrderNo;
                eMail.Body = stHtmlBody1.ToString();
                eMail.IsBodyHtml = true;
                eMail.Priority = MailPriority.High;

                // A null or empty path skips the attachment.
                if (!string.IsNullOrEmpty(pStrAttachment))
                {
                    Attachment attachment;
                    // The Attachment constructor opens the file at this path, so a missing or
                    // locked file throws here, before any connection is made.
                    attachment = new Attachment(pStrAttachment);
                    eMail.Attachments.Add(attachment);

                }

                // The message and the client are disposed once the send has finished or failed,
                // which also releases an attached file.
                SmtpClient smtp = new SmtpClient();

                // Host, port, SSL and login all come from pClsProperty. Unlike SendGeneralEmail,
                // this method does not set DeliveryMethod or the TLS protocol, so it relies on the
                // current defaults.
                System.Net.NetworkCredential loginInfo = new System.Net.NetworkCredential(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPEMAILPASSWORD);
                smtp.Host = pClsProperty.SMTPHOST;
                smtp.Port = pClsProperty.SMTPPORT;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = loginInfo;
                smtp.EnableSsl = pClsProperty.SMTPENABLESSL;

                // Both using blocks wrap objects built above. Disposal therefore happens only once
                // this point is reached, whether Send succeeds or throws.
                using (eMail)
                using (smtp)
                {
                    smtp.Send(eMail);
                }
                // "SUCCESS" means Send returned without an exception, i.e. the server accepted the
                // message.
                return "SUCCESS";
            }
            catch (Exception ex)
            {
                // Failures surface only as this string. Callers must compare the result with
                // "SUCCESS" to tell the two outcomes apart.
                return ex.Message.ToString();
            }
        }
        /// <summary>
        /// Sends a synchronous HTML mail using the settings for the chosen email type. Caller
        /// addresses are put ahead of the configured ones, and the result is "SUCCESS" or the
        /// exception message.
        /// </summary>
        public String SendGeneralEmail(BusLib.Configuration.BOEmailSettings.EmailType pEmailType, string pStrToEmail, string pStrCCEmail, string pStrBCCEmail, string pStrBody, string pStrAttachment)
        {
            try
            {
                // ServicePointManager.SecurityProtocol is a process-wide setting, so this
                // assignment also applies to later connections made anywhere in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                // Settings are loaded by email type on each call, so this method needs no settings
                // object from the caller.
                BusLib.Configuration.EmailSettingProperty pClsProperty = new BusLib.Configuration.BOEmailSettings().GetDataByEmailType(pEmailType);

                string StrFileName = string.Empty;
                using (MailMessage eMail = new MailMessage())
                {

                    MailAddress eFrom = new MailAddress(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPDISPLAYNAME);
                    eMail.From = eFrom;

                    // String concatenation turns a null caller or configured list into an empty
                    // part, so a null on either side leaves a stray comma rather than a null
                    // error. The stray comma's empty piece is then dropped by the filter.
                    pClsProperty.TOEMAIL = pStrToEmail + "," + pClsProperty.TOEMAIL;
                    string[] EmailTo = pClsProperty.TOEMAIL.Split(',');
                    for (int i = 0; i < EmailTo.Length; i++)
                    {
                        if (EmailTo[i].Contains("@") && EmailTo[i].Contains("."))
                        {
                            eMail.To.Add(EmailTo[i]);
                        }
                    }

                    // Unlike SendMail, CC and BCC here also take the caller's addresses, placed
                    // ahead of the configured ones and filtered the same way.
                    pClsProperty.CCEMAIL = pStrCCEmail + "," + pClsProperty.CCEMAIL;
                    string[] CCEmail = pClsProperty.CCEMAIL.Split(',');
                    for (int i = 0; i < CCEmail.Length; i++)
                    {
                        if (CCEmail[i].Contains("@") && CCEmail[i].Contains("."))
                        {
                            eMail.CC.Add(CCEmail[i]);
                        }
                    }

                    pClsProperty.BCCEMAIL = pStrBCCEmail + "," + pClsProperty.BCCEMAIL;
                    string[] BCCEmail = pClsProperty.BCCEMAIL.Split(',');
                    for (int i = 0; i < BCCEmail.Length; i++)
                    {
                        if (BCCEmail[i].Contains("@") && BCCEmail[i].Contains("."))
                        {
                            eMail.Bcc.Add(BCCEmail[i]);
                        }
                    }

                    // A null or empty path skips the attachment. Otherwise the file is opened now,
                    // and a missing file throws before anything is sent.
                    if (!string.IsNullOrEmpty(pStrAttachment))
                    {
                        eMail.Attachments.Add(new Attachment(pStrAttachment));
                    }

                    // The subject comes only from the settings for this email type; no order
                    // number or caller text is added.
                    eMail.Subject = pClsProperty.SUBJECT;
                    eMail.Body = pStrBody;
                    eMail.IsBodyHtml = true;
                    eMail.Priority = MailPriority.High;

                    using (SmtpClient smtp = new SmtpClient())
                    {
                        System.Net.NetworkCredential loginInfo = new System.Net.NetworkCredential(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPEMAILPASSWORD);
                        smtp.Host = pClsProperty.SMTPHOST;
                        smtp.Port = pClsProperty.SMTPPORT;
                        // Set before Credentials, so the configured login is what gets sent.
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = loginInfo;
                        smtp.EnableSsl = pClsProperty.SMTPENABLESSL;
                        // Network delivery sends through the configured host, rather than writing
                        // the message to a pickup directory.
                        smtp.DeliveryMethod = SmtpDeliveryMethod.Network;

                        smtp.Send(eMail);
                    }
                }
                // Reached only after Send returns and both using blocks have disposed the client
                // and the message.
                return "SUCCESS";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Queues an HTML mail for background sending and returns at once. Unlike SendGeneralEmail,
        /// the subject comes from pStrSubject, and the TLS protocol setting is not changed here.
        /// "Email Sent Successfully" only means the send was started; a delivery failure is not
        /// reflected in the return value.
        /// </summary>
        public String SendGeneralEmailAsync(BusLib.Configuration.BOEmailSettings.EmailType pEmailType, string pStrToEmail, string pStrCCEmail, string pStrBCCEmail, string pStrSubject, string pStrBody, string pStrAttachment, string pStrFileName)
        {
            try
            {
                // The same per-type settings lookup as in the synchronous sender. Caller addresses
                // are merged into its lists below, in the same way.
                BusLib.Configuration.EmailSettingProperty pClsProperty = new BusLib.Configuration.BOEmailSettings().GetDataByEmailType(pEmailType);

                string StrFileName = string.Empty;

                // The message and client are disposed by SendCompleted, because SendAsync is
                // still using them after this method returns.
                MailMessage eMail = new MailMessage();

                MailAddress eFrom = new MailAddress(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPDISPLAYNAME);
                eMail.From = eFrom;

                pClsProperty.TOEMAIL = pStrToEmail + "," + pClsProperty.TOEMAIL;
                string[] EmailTo = pClsProperty.TOEMAIL.Split(',');
                for (int i = 0; i < EmailTo.Length; i++)
                {
                    if (EmailTo[i].Contains("@") && EmailTo[i].Contains("."))
                    {
                        eMail.To.Add(EmailTo[i]);
                    }
                }

                pClsProperty.CCEMAIL = pStrCCEmail + "," + pClsProperty.CCEMAIL;
                string[] CCEmail = pClsProperty.CCEMAIL.Split(',');
                for (int i = 0; i < CCEmail.Length; i++)
                {
                    if (CCEmail[i].Contains("@") && CCEmail[i].Contains("."))
                    {
                        eMail.CC.Add(CCEmail[i]);
                    }
                }

                pClsProperty.BCCEMAIL = pStrBCCEmail + "," + pClsProperty.BCCEMAIL;
                string[] BCCEmail = pClsProperty.BCCEMAIL.Split(',');
                for (int i = 0; i < BCCEmail.Length; i++)
                {
                    if (BCCEmail[i].Contains("@") && BCCEmail[i].Contains("."))
                    {
                        eMail.Bcc.Add(BCCEmail[i]);
                    }
                }

                // A null or empty path skips the attachment, as in the synchronous sender.
                if (!string.IsNullOrEmpty(pStrAttachment))
                {
                    eMail.Attachments.Add(new Attachment(pStrAttachment));
                }

                // The caller's subject replaces the configured one entirely.
                eMail.Subject = pStrSubject;
                eMail.Body = pStrBody;
                eMail.IsBodyHtml = true;
                eMail.Priority = MailPriority.High;

                // The client is not in a using block. It must stay alive until SendCompleted
                // fires, and the handler below disposes it.
                SmtpClient smtp = new SmtpClient();
                System.Net.NetworkCredential loginInfo = new System.Net.NetworkCredential(pClsProperty.SMTPEMAILUSERNAME, pClsProperty.SMTPEMAILPASSWORD);
                smtp.Host = pClsProperty.SMTPHOST;
                smtp.Port = pClsProperty.SMTPPORT;
                smtp.UseDefaultCredentials = false;
                smtp.Credentials = loginInfo;
                smtp.EnableSsl = pClsProperty.SMTPENABLESSL;
                // The result of the send is not observed beyond releasing the message and client.
                // A second SendAsync on the same client before the first ends would throw, but
                // this method creates a new client each call.
                smtp.SendCompleted += (sender, e) => { eMail.Dispose(); smtp.Dispose(); };
                // The null user token means nothing identifies this send in the completion event.
                // The handler relies only on the captured eMail and smtp variables.
                smtp.SendAsync(eMail, null);
                // Reached as soon as the send is queued, before the server has replied.
                return "Email Sent Successfully";
            }
            catch (Exception ex)
            {
                // Only exceptions thrown before SendAsync returns come back here, such as a bad
                // address, a missing attachment or failed settings loading.
                return ex.Message;
            }
        }
        #endregion
    }
}
