/*
 * Runs one stored procedure per public method through the shared Ope object, passing the arguments
 * as typed parameters, and renames the result tables so callers find the status table under
 * BOConfig.ZMESSAGE and any data under BOConfig.TABLE. The enquiry and contact-us inserts then
 * call an email helper and append its outcome to the status message. The document upload also
 * decodes base64 text and writes it to a folder path that the procedure returns. Each database
 * method turns an exception into a new DataSet with one status row whose RETURNCODE is "0".
 * AddInclusionDetail works apart from the database and draws grading codes onto an EPPlus
 * worksheet in bands of four groups.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using AxonDataLib;
using BusLib.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Diagnostics;
using BusLib.Config;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing.Imaging;
using System.Drawing;
using System.Net;
using System.Net.Mail;
using System.Net.Security;

namespace BusLib
{
    public partial class Login
    {
        #region Enquiry
        /// <summary>
        /// Saves an enquiry and then emails its details. The second result table supplies the
        /// enquiry number, party name and email address for GetEmailBody_Enquiry, and is removed
        /// before returning, so on success the caller gets only the status table with the email
        /// outcome appended to its message.
        /// </summary>
        public DataSet EnquiryInsert(string XmlStr, string StockType, string EmailID, string PartyName, string LedgerName, string LedgerLastName, string CompanyName, string Country_ID, string City, string MobileNo, string Comment, string Party_ID
           , string Token, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                // Every method here starts from ClearParams on the shared Ope object, so
                // parameters added by an earlier call are not sent with this procedure.
                Ope.ClearParams();
                Ope.AddParams("XmlStr", XmlStr, DbType.Xml, ParameterDirection.Input);
                Ope.AddParams("StockType", StockType, DbType.String, ParameterDirection.Input);
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("PartyName", PartyName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LedgerName", LedgerName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LedgerLastName", LedgerLastName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("CompanyName", CompanyName, DbType.String, ParameterDirection.Input);
                // Country_ID and Party_ID arrive as strings but are typed Int32 and Guid here, so
                // text that cannot convert to those types fails in the data layer and ends in the
                // catch below.
                Ope.AddParams("Country_ID", Country_ID, DbType.Int32, ParameterDirection.Input);
                Ope.AddParams("City", City, DbType.String, ParameterDirection.Input);
                Ope.AddParams("MobileNo", MobileNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Comment", Comment, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_TRNEnquiryInsert", CommandType.StoredProcedure, "");
                // Two tables means the insert produced data to email; one table is a status-only
                // reply. Any other table count returns the DataSet as filled, with no renaming.
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    Dset.Tables[1].TableName = BOConfig.TABLE;
                    // If the data table has no rows, Rows[0] throws and the caller receives the
                    // error DataSet built in the catch.
                    DataRow dr = Dset.Tables[1].Rows[0];
                    string EmailResult = GetEmailBody_Enquiry(StockType,
                                          Val.ToString(dr["ENQUIRYNO"]),
                                          Val.ToString(dr["PARTYNAME"]),
                                          Val.ToString(dr["EMAILID"]),
                                          Dset.Tables[1]);
                    // Only the exact text "SUCCESS" counts here; ContactUSInsert instead accepts
                    // any reply that contains SUCCESS in any case.
                    if (EmailResult == "SUCCESS")
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", also sent you email";
                    }
                    else
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", Email could not be sent due to some technical error";
                    }
                    // The data table was needed only to build the email, so it is dropped and the
                    // caller sees just the status table.
                    Dset.Tables.Remove(BOConfig.TABLE);
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception Ex)
            {
                // Any earlier partial result is discarded. The caller always receives a DataSet
                // shaped like a status reply, built from CreateReturnDataTable, so it can read
                // RETURNMESSAGE and RETURNCODE the same way as on success.
                Dset = new DataSet();
                // Frame 0 of a StackTrace built from the exception is the frame where the
                // exception was thrown; with true, file and line information is read when symbols
                // are available.
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        #endregion
        /// <summary>
        /// Stores a tax number against a party and returns only the status table. Unlike the other
        /// methods, the party identifier is sent as a string parameter named Ledger_ID rather than
        /// as a Guid.
        /// </summary>
        public DataSet CustomerKYC(string TaxNumber,
                                string Party_ID,
                                string IPAddress,
                                string Source,
                                string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("Ledger_ID", Party_ID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("TaxNumber", TaxNumber, DbType.String, ParameterDirection.Input);
                Ope.AddParams("IPAddress", IPAddress, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_InsertKYC", CommandType.StoredProcedure, "");
                // This procedure is expected to reply with a single status table; any other count
                // is returned without renaming.
                if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception Ex)
            {
                Dset = new DataSet();
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        #region UploadDocument
        /// <summary>
        /// Records a party document in the database and then writes the decoded file to disk. The
        /// procedure returns the storage root, the party code, the new file name and the previous
        /// file name; the previous file is deleted before the new one is written.
        /// </summary>
        public DataSet UploadDocument(string Base64String, string StrExtention, string DocTypeName, string Party_ID, string Token, string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                // Normalises the extension so "pdf" becomes ".pdf". Text that already contains a
                // dot anywhere, such as "x.pdf", is left unchanged. A null extension throws here
                // and reaches the outer catch.
                if (!StrExtention.Contains("."))
                {
                    StrExtention = "." + StrExtention;
                }
                Ope.ClearParams();
                string AttachmentFileName = string.Empty;
                // The file name is sent empty; the real name is generated by the procedure and
                // read back from the second table.
                Ope.AddParams("AttachmentFileName", AttachmentFileName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Attachment", Base64String, DbType.String, ParameterDirection.Input);
                Ope.AddParams("DocTypeName", DocTypeName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Extention", StrExtention, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Party_ID", Party_ID, DbType.Guid, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Token", Token, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_UploadPartyDocument", CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    Dset.Tables[1].TableName = BOConfig.TABLE;
                    DataRow dr = Dset.Tables[1].Rows[0];
                    // The column name is read exactly as the procedure spells it, so renaming that
                    // column in the procedure silently yields an empty old name.
                    string OldAttachmentFileName = Val.ToString(dr["OldAttachementFileName"]);
                    string PartyCode = Val.ToString(dr["LedgerCode"]);
                    string PartyDocumentUploadPath = Val.ToString(dr["PartyDocumentUploadPath"]);
                    AttachmentFileName = Val.ToString(dr["AttachmentFileName"]);

                    // A failure to create the root folder is not caught locally, so it reaches the
                    // outer catch. A failure to create the party subfolder below is swallowed, and
                    // the later file write then fails instead.
                    if (!Directory.Exists(PartyDocumentUploadPath))
                    {
                        Directory.CreateDirectory(PartyDocumentUploadPath);
                    }
                    // Paths are joined with a backslash, so root "Docs" and party code "P1" give
                    // "Docs\P1".
                    string FolderPath = PartyDocumentUploadPath + "\\" + PartyCode;
                    try
                    {
                        if (!Directory.Exists(FolderPath))
                        {
                            Directory.CreateDirectory(FolderPath);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Text that is not valid base64 throws here, before the old file is deleted,
                    // and the caller gets an error row even though the database row already exists.
                    byte[] bytes = Base64String != "" ? Convert.FromBase64String(Base64String) : null;
                    // With an empty old file name this path ends in a backslash and names the
                    // folder itself; File.Exists returns false for a directory, so nothing is
                    // deleted.
                    string FolderNameWithImage = PartyDocumentUploadPath + "\\" + PartyCode + "\\" + OldAttachmentFileName;
                    try
                    {
                        // Errors while deleting the previous file are ignored, so a locked old
                        // file stays on disk and the upload still continues.
                        if (System.IO.File.Exists(FolderNameWithImage))
                        {
                            System.IO.File.Delete(FolderNameWithImage);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // The bare generated name becomes the full path inside the party folder. The
                    // second table is not removed here, so on success the caller receives both
                    // tables, including the stored path details.
                    AttachmentFileName = FolderPath + "\\" + AttachmentFileName;

                    // An empty string saves the database row without writing any file. A failure
                    // to write the file reaches the catch below, so the caller gets an error row.
                    if (Base64String != "")
                    {
                        File.WriteAllBytes(AttachmentFileName, bytes);
                    }
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception Ex)
            {
                Dset = new DataSet();
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        #endregion
        /// <summary>
        /// Reads the phone code list with no parameters and only renames the returned tables. When
        /// two tables come back, the list is under BOConfig.TABLE.
        /// </summary>
        public DataSet GetPhoneCode()
        {
            DataSet Dset = new DataSet();
            try
            {
                // Called even though no parameters are added, so stale parameters from an earlier
                // call on Ope are not sent.
                Ope.ClearParams();
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_GetPhoneCode", CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    Dset.Tables[1].TableName = BOConfig.TABLE;
                }
                else if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                }
            }
            catch (Exception Ex)
            {
                Dset = new DataSet();
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        #region ContactUS
        /// <summary>
        /// Saves a contact-us message and then emails it through GetEmailBody_ContactUs, appending
        /// the email outcome to the status message.
        /// </summary>
        public DataSet ContactUSInsert(string FirstName, string LastName, string EmailID, string PhoneNo, string Subject, string Message, string Source, string Version, string PhoneCode)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("FirstName", FirstName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("LastName", LastName, DbType.String, ParameterDirection.Input);
                Ope.AddParams("EmailID", EmailID, DbType.String, ParameterDirection.Input);
                Ope.AddParams("PhoneNo", PhoneNo, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Subject", Subject, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Message", Message, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Source", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("Version", Version, DbType.String, ParameterDirection.Input);

                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_ContactUSInsert", CommandType.StoredProcedure, "");

                // Only a single status table triggers renaming and the email; any other count
                // returns the result as filled and sends no email.
                if (Dset != null && Dset.Tables.Count == 1)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    string EmailResult = GetEmailBody_ContactUs(FirstName,
                                           PhoneNo,
                                           EmailID,
                                           Subject,
                                           Message);
                    // The reply is upper-cased before the check, so "Success", "SUCCESS" and "Mail
                    // success" all count as sent.
                    if (EmailResult.ToUpper().Contains("SUCCESS"))
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", also sent you email";
                    }
                    else
                    {
                        Dset.Tables[0].Rows[0]["RETURNMESSAGE"] = Val.ToString(Dset.Tables[0].Rows[0]["RETURNMESSAGE"]) + ", Email could not be sent due to some technical error";
                    }
                }
            }
            catch (Exception Ex)
            {
                Dset = new DataSet();
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        #endregion ContactUS
        /// <summary>
        /// Returns, for one source and version, which registration fields are flagged 1 or 0. When
        /// the procedure finds no row, a default row is supplied.
        /// </summary>
        public DataSet GetRequiredField(string Source, string Version)
        {
            DataSet Dset = new DataSet();
            try
            {
                Ope.ClearParams();
                Ope.AddParams("SOURCE", Source, DbType.String, ParameterDirection.Input);
                Ope.AddParams("VERSION", Version, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, Dset, "Table", "MOB_Get_RequiredField", CommandType.StoredProcedure, "");
                if (Dset != null && Dset.Tables.Count == 2)
                {
                    Dset.DataSetName = BOConfig.DSNAME;
                    Dset.Tables[0].TableName = BOConfig.ZMESSAGE;
                    Dset.Tables[1].TableName = BOConfig.TABLE;
                    // The default marks name, user name, password, company, email and mobile with
                    // 1, and landline, address lines, country, state, city and zip with 0. The
                    // data table must already hold every one of these columns, or setting a value
                    // throws and the caller gets the error DataSet.
                    if (Dset.Tables[1].Rows.Count == 0)
                    {
                        DataRow dr = Dset.Tables[1].NewRow();
                        dr["SOURCE"] = Source;
                        dr["VERSION"] = Version;
                        dr["YOURNAME"] = 1;
                        dr["USERNAME"] = 1;
                        dr["PASSWORD"] = 1;
                        dr["COMPANYNAME"] = 1;
                        dr["EMAILID"] = 1;
                        dr["MOBILENO"] = 1;
                        dr["LANDLINENO"] = 0;
                        dr["ADDRESS1"] = 0;
                        dr["ADDRESS2"] = 0;
                        dr["ADDRESS3"] = 0;
                        dr["COUNTRY"] = 0;
                        dr["STATE"] = 0;
                        dr["CITY"] = 0;
                        dr["ZIPCODE"] = 0;
                        Dset.Tables[1].Rows.Add(dr);
                    }
                    // Accepting changes leaves the default row in the Unchanged state, so it looks
                    // the same as a row that came from the database.
                    Dset.Tables[1].AcceptChanges();
                }
            }
            catch (Exception Ex)
            {
                Dset = new DataSet();
                StackFrame frame = new StackTrace(Ex, true).GetFrame(0);
                Dset.DataSetName = BOConfig.DSNAME;
                Dset.Tables.Add(CreateReturnDataTable());
                DataRow drr = Dset.Tables[0].NewRow();
                drr["RETURNMESSAGE"] = Ex.Message + frame.GetFileLineNumber().ToString();
                drr["RETURNCODE"] = "0";
                drr["ALERTTYPECODE"] = "0";
                Dset.Tables[0].Rows.Add(drr);
                Dset.AcceptChanges();
            }
            return Dset;
        }
        /// <summary>
        /// Lays out grading codes on the worksheet: a merged title block, then one two-column group
        /// per PARATYPECODE, four groups side by side per band, each band placed below the tallest
        /// group of the band above. pDtab must contain the columns PARATYPE_ID, PARATYPECODE,
        /// PARATYPENAME, CODE and NAME.
        /// </summary>
        public void AddInclusionDetail(ExcelWorksheet worksheet, DataTable pDtab)
        {
            Color HeaderCellColor = Color.FromArgb(51, 164, 171);
            Color HeaderFontColor = Color.White;
            string FontName = "Calibri";
            float FontSize = 9;
            //Make a HeaderCell
            worksheet.Cells[2, 3, 4, 13].Value = "Contoso Gems Inclusion Grading";
            worksheet.Cells[2, 3, 4, 13].Style.Font.Name = FontName;
            worksheet.Cells[2, 3, 4, 13].Style.Font.Size = 20;
            worksheet.Cells[2, 3, 4, 13].Style.Font.Bold = true;
            worksheet.Cells[2, 3, 4, 13].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[2, 3, 4, 13].Style.Border.Left.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[2, 3, 4, 13].Style.Border.Right.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[2, 3, 4, 13].Style.Border.Top.Style = ExcelBorderStyle.Thin;
            worksheet.Cells[2, 3, 4, 13].Merge = true;
            worksheet.Cells[2, 3, 4, 13].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            worksheet.Cells[2, 3, 4, 13].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
            worksheet.Cells[2, 3, 4, 13].Style.Fill.PatternType = ExcelFillStyle.Solid;
            worksheet.Cells[2, 3, 4, 13].Style.Fill.PatternColor.SetColor(HeaderCellColor);
            worksheet.Cells[2, 3, 4, 13].Style.Fill.BackgroundColor.SetColor(HeaderCellColor);
            worksheet.Cells[2, 3, 4, 13].Style.Font.Color.SetColor(HeaderFontColor);

            // Takes the distinct type rows and sorts them by PARATYPE_ID, which fixes the
            // left-to-right, top-to-bottom order of the groups.
            var drows = pDtab.DefaultView.ToTable(true, new string[] { "PARATYPE_ID", "PARATYPECODE", "PARATYPENAME" });
            drows.DefaultView.Sort = "PARATYPE_ID";
            drows = drows.DefaultView.ToTable();
            int RowID = 0;
            int ColumnID = 3;
            int MasterRowID = 0;
            int[] MaxColumn = new int[4];
            for (int i = 0; i < drows.Rows.Count; i++)
            {
                string paraTypeCode = Val.ToString(drows.Rows[i]["PARATYPECODE"]);
                string paraTypeName = Val.ToString(drows.Rows[i]["PARATYPENAME"]);
                // Gathers the code rows of one type. The code comes from pDtab itself, so the
                // selection always has at least one row for CopyToDataTable.
                DataTable DTab = pDtab.Select("PARATYPECODE='" + paraTypeCode + "'").CopyToDataTable();
                // Each fourth type starts a new band. With no previous band, MaxColumn is all zero
                // and 6 is used, so the first band starts at row 0 + 6 + 2 = 8. If that band's
                // groups hold 5, 3, 7 and 2 codes, the next band starts at 8 + 7 + 2 = 17. The i %
                // 4 term is always 0 inside this branch.
                if (i % 4 == 0)
                {
                    ColumnID = 3;
                    RowID = MasterRowID + ((i % 4) + ((MaxColumn.Max() == 0 ? 6 : MaxColumn.Max()) + 2));
                    MasterRowID = RowID;
                    // The counts are reset so the next band's gap depends only on its own groups.
                    MaxColumn = new int[4];
                }
                else
                {
                    RowID = MasterRowID;
                }
                // Records this group's code count in its slot of the band, so the next band can
                // clear the tallest group.
                MaxColumn[(i % 4)] = DTab.Rows.Count;
                // The type name heads the group across its two columns; the codes follow on the
                // rows below.
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Value = paraTypeName;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Merge = true;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Fill.PatternType = ExcelFillStyle.Solid;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Fill.PatternColor.SetColor(HeaderCellColor);
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Fill.BackgroundColor.SetColor(HeaderCellColor);
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Font.Color.SetColor(HeaderFontColor);
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Font.Name = FontName;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Font.Size = 11;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.Font.Bold = true;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                worksheet.Cells[RowID, ColumnID, RowID, ColumnID + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                RowID++;
                for (int j = 0; j < DTab.Rows.Count; j++)
                {
                    // The code goes in bold in the left column and its name in the right column,
                    // one row per code.
                    worksheet.Cells[RowID, ColumnID, RowID, ColumnID].Value = Val.ToString(DTab.Rows[j]["CODE"]);
                    worksheet.Cells[RowID, ColumnID, RowID, ColumnID].Style.Font.Bold = true;
                    worksheet.Cells[RowID, ColumnID + 1, RowID, ColumnID + 1].Value = Val.ToString(DTab.Rows[j]["NAME"]);
                    RowID++;
                }
                // Only the name column gets a set width; the code column and the empty third
                // column are left to autofit.
                worksheet.Column(ColumnID + 1).Width = 20;
                // The range runs from the header row to one row past the last code, so each group
                // gets one empty bordered row below it. The font size is set twice, and the later
                // value of 9 is the one that remains.
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Font.Name = FontName;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Font.Size = 11;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Font.Name = FontName;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Font.Size = FontSize;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Border.Bottom.Style = ExcelBorderStyle.Dotted;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Border.Left.Style = ExcelBorderStyle.Dotted;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Border.Right.Style = ExcelBorderStyle.Dotted;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.Border.Top.Style = ExcelBorderStyle.Dotted;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                worksheet.Cells[MasterRowID, ColumnID, RowID, ColumnID + 1].Style.VerticalAlignment = ExcelVerticalAlignment.Center;
                // Moving three columns leaves one empty column between groups, giving start
                // columns 3, 6, 9 and 12 in a band.
                ColumnID = ColumnID + 3;
            }
            // Runs after all values are written so that column widths can fit the final text in
            // the first 50 rows and columns.
            worksheet.Cells[1, 1, 50, 50].AutoFitColumns();
        }
    }
}
