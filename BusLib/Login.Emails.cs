/*
 * Builds HTML emails (contact, registration, password and username reminders, stone lists,
 * stock-list attachments) and sends each through CommonEmail.SendGeneralEmail, returning that
 * call's string result to the caller. Every mail is a concatenation of three parts: SetEmailHeader
 * opens the page and a title column, a per-mail body closes that column and often adds a side
 * image, and SetEmailFooter closes the layout with optional seller contacts and company details.
 * Most senders first call GetSellerDetail with the party ID so the party's seller address can be
 * passed along with the recipient. User-supplied text is HTML-encoded before insertion, while
 * titles and intro texts go in as raw markup.
 */
using BusLib.Config;
using BusLib.Configuration;
using System;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text;

namespace BusLib
{
    public partial class Login
    {
        /// <summary>
        /// Looks up the seller email for a party by running the stored procedure
        /// Mob_GetPartySellerDetail. It returns the EmailID of the first row of the second result
        /// table, or an empty string in every other case. That includes a database error, a result
        /// with fewer than two tables, or an empty second table, so callers can pass the result on
        /// as an address without a null check.
        /// </summary>
        public string GetSellerDetail(string Party_ID)
        {
            // Starts empty so every path that finds no seller returns "" rather than null.
            string strEmailID = string.Empty;
            DataSet ds = new DataSet();
            try
            {
                // Parameters from an earlier call on Ope are cleared first so only Party_ID is
                // sent to this procedure.
                Ope.ClearParams();
                Ope.AddParams("Party_ID", Party_ID, DbType.String, ParameterDirection.Input);
                Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, ds, "Table", "Mob_GetPartySellerDetail", CommandType.StoredProcedure, "");

                // No tables at all counts as a failure and goes to the catch below, which replaces
                // the result with a single message table.
                if (ds != null && ds.Tables.Count > 0)
                {
                    ds.DataSetName = BOConfig.DSNAME;
                    // One table holds only the message; two tables hold the message and the seller
                    // row. With three or more tables nothing is renamed, but Tables[1] is still
                    // read below.
                    if (ds.Tables.Count == 1)
                    {
                        ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                    }
                    else if (ds.Tables.Count == 2)
                    {
                        ds.Tables[0].TableName = BOConfig.ZMESSAGE;
                        ds.Tables[1].TableName = BOConfig.TABLE;
                    }
                }
                else
                {
                    // Thrown only to reach the local catch; the method itself does not pass it on.
                    throw new Exception("Can't get Data From Database!");
                }
            }
            catch (Exception ex)
            {
                // The failed DataSet is discarded and rebuilt with one return-message table, so
                // the Tables.Count > 1 check below fails and the method returns "".
                ds = new DataSet();
                StackFrame sf = new StackTrace(ex, true).GetFrame(0);
                ds.DataSetName = BOConfig.DSNAME;
                ds.Tables.Add(CreateReturnDataTable());
                DataRow dr = ds.Tables[0].NewRow();
                // The line number comes from the top frame of the exception's stack trace and is
                // appended straight after the message text; it is 0 when no debug symbols are
                // available.
                dr["RETURNMESSAGE"] = ex.Message + sf.GetFileLineNumber().ToString();
                dr["RETURNCODE"] = "0";
                dr["ALERTTYPECODE"] = "0";
                ds.Tables[0].Rows.Add(dr);
                ds.AcceptChanges();
            }
            // Only a result with at least two tables and one row in the second can yield an
            // address; for example, a procedure that returns just a message table leads to "".
            if (ds.Tables.Count > 1)
            {
                if (ds.Tables[1].Rows.Count > 0)
                {
                    strEmailID = Val.ToString(ds.Tables[1].Rows[0]["EmailID"]);

                    // Normalises any null or empty conversion result to "", which is the value
                    // GetSellerInfoDS compares against.
                    if (string.IsNullOrEmpty(strEmailID))
                    {
                        strEmailID = "";
                    }
                }
            }
            return strEmailID;
        }

        /// <summary>
        /// Wraps GetSellerDetail's string in the DataSet shape used for service replies: a
        /// return-message table, plus a TABLE with one EMAILID column when an address was found.
        /// </summary>
        public DataSet GetSellerInfoDS(string Party_ID)
        {
            var ds = new DataSet(BOConfig.DSNAME);
            var emailid = GetSellerDetail(Party_ID);
            ds.Tables.Add(CreateReturnDataTable());
            // A failed lookup and a seller without an email both arrive here as "" and both
            // produce the "No seller found" reply.
            if (emailid != "")
            {
                // The three values fill the return table's columns in their declared order, so the
                // values here must match what CreateReturnDataTable defines.
                ds.Tables[0].Rows.Add("", "1", "1");
                ds.Tables.Add(BOConfig.TABLE).Columns.Add("EMAILID");
                ds.Tables[1].Rows.Add(emailid);
            }
            else
            {
                // Only the return-message table is present in this case, so callers must check the
                // code before reading Tables[1].
                ds.Tables[0].Rows.Add("No seller found", "0", "0");
            }
            return ds;
        }

        /// <summary>
        /// Opens the html and body elements and several nested divs, ending inside a 49% wide title
        /// column. Each body method must close this column with its own closing div tags before
        /// SetEmailFooter is appended.
        /// </summary>
        public string SetEmailHeader(string StrTitle)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<html>");
            Body.Append("<body>");
            Body.Append("<div style=\"width: 100%; background-color:#efefef; color:#16325a\">");

            // WebUrl is concatenated directly with relative paths such as "Content/mail/logo.png",
            // so it has to end with a slash for every image and link in these mails to resolve.
            Body.Append("<div style=\"text-align: center;\"><img src=\"" + WebUrl + "Content/mail/logo.png\" alt=\"Logo\"/></div>");
            Body.Append("<div style=\"text-align: center; text-transform: uppercase; padding: 4px 0; font-weight: 600;\"></div>");
            Body.Append("<div style=\"background-color: #ffffff; margin: 0 10px 10px; border: 1px solid #cccccc\">");
            Body.Append("<div style=\"width: 100%; display: inline-flex;\">");
            Body.Append("<div style=\"width: 49%; padding:4% 3%;\">");
            // StrTitle is inserted as raw markup, so callers encode any user-supplied part first,
            // as GetEmailBody_Enquiry does with the enquiry number.
            Body.Append("<h3 style=\"font-family:Georgia, 'Times New Roman', Times, serif; text-transform: uppercase; font-weight: 600; letter-spacing: 0px; font-size: 23px; line-height: 1.5; color: #16325a;\">" + StrTitle + "</h3>");

            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 700; text-align: left; padding-bottom: 25px; color: #16325a;\"> This is auto - mail which is not monitored so do not reply to this email.</div>");
            // The returned fragment is deliberately unbalanced and is only valid once a body and
            // the footer are appended after it.
            return Convert.ToString(Body);
        }

        /// <summary>
        /// Closes the layout opened by the header and the body. Seller, when given, must hold at
        /// least six entries, read by index as name, email, mobile, WhatsApp, Skype and WeChat. An
        /// empty entry drops its line, and a shorter array throws IndexOutOfRangeException.
        /// </summary>
        public string SetEmailFooter(string[] Seller = null)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"padding: 1% 3% 0;\">");
            // This icon row is styled display:none, so mail clients that honour CSS show none of
            // these links.
            Body.Append("<div style=\"width: 100%; display: none; position: relative; z-index: 1111;color: #16325a;\">");
            Body.Append("<div style=\"width: 49%; text-align: center; position: relative;color: #16325a;\"></div>");
            Body.Append("<div style=\"width: 50%; text-align: right; position: relative;color: #16325a;\">");
            Body.Append("<a style=\"text-decoration: none; text-align: right; padding-left: 5px;\" href=\"" + WebUrl + "\" target=\"_blank\"><img style=\"width: 30px;\" src=\"" + WebUrl + "Content/mail/apple.png\" alt=\"Application\"/></a>");
            Body.Append("<a style=\"text-decoration: none; text-align: right; padding-left: 5px;\" href=\"" + WebUrl + "\" target=\"_blank\"><img style=\"width: 30px;\" src=\"" + WebUrl + "Content/mail/android.png\" alt=\"Application\"/></a>");
            Body.Append("<a style=\"text-decoration: none; text-align: right; padding-left: 5px;\" href=\"" + WebUrl + "\" target=\"_blank\" ><img style = \"width: 30px;\" src=\"" + WebUrl + "Content/mail/fb.png\" alt=\"Facebook\"/></a>");
            Body.Append("<a style=\"text-decoration: none; text-align: right; padding-left: 5px;\" href=\"" + WebUrl + "\" target=\"_blank\"><img style = \"width: 30px;\" src=\"" + WebUrl + "Content/mail/insta.png\" alt=\"Instagram\"/></a>");
            Body.Append("<a style=\"text-decoration: none; text-align: right; padding-left: 5px;\" href=\"" + WebUrl + "\" target=\"_blank\"><img style=\"width: 30px;\" src=\"" + WebUrl + "Content/mail/in.png\" alt=\"Instagram\"/></a></div>");
            Body.Append("</div>");

            Body.Append("<div style='font-family:Verdana,Arial,Helvetica,sans-serif;font-weight:600;font-size:12px;padding-bottom:20px;line-height:20px;display: flex;'><div style='width: 50%; position: relative;color: #16325a;'>");
            // Without a Seller array the left half of the footer stays empty and only the company
            // block on the right is filled.
            if (Seller != null)
            {
                // The "Seller Info" heading is written only together with the name. For example,
                // {"", "a@b", "", "", "", ""} shows just the Email ID line with no heading.
                if (Seller[0] != "")
                {
                    Body.Append("Seller Info<br />Seller Name: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[0]) + "  </span> <br />");
                }
                if (Seller[1] != "")
                {
                    Body.Append("Email ID: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[1]) + "</span><br />");
                }
                if (Seller[2] != "")
                {
                    Body.Append("Mobile No.: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[2]) + "</span>");
                }
                // The vertical bar separator is added only when both mobile and WhatsApp are
                // present, so a single number is shown without it.
                if (Seller[2] != "" && Seller[3] != "")
                {
                    Body.Append("<span style='display: inline-block;height: 14px;width: 2px;background-color: currentColor;position: absolute;transform: translate(3px ,3px);margin: 0 10px;'></span><span style='margin-left: 3px;display: inline-block;'></span>");
                }
                if (Seller[3] != "")
                {
                    Body.Append("WhatsApp No.: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[3]) + "</span><br />");
                }
                // Mirrors the separator condition above, so the closing span and line break follow
                // only the combined mobile and WhatsApp line.
                if (Seller[2] != "" && Seller[3] != "")
                {
                    Body.Append("</span> <br />");
                }
                if (Seller[4] != "")
                {
                    Body.Append("Skype Id: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[4]) + "</span>");
                }
                // The same pairing rule as for the phone numbers applies to Skype and WeChat: the
                // bar appears only when both IDs are non-empty.
                if (Seller[4] != "" && Seller[5] != "")
                {
                    Body.Append("<span style='display: inline-block;height: 14px;width: 2px;background-color: currentColor;position: absolute;transform: translate(3px ,3px);margin: 0 10px;'></span><span style='margin-left: 3px;display: inline-block;'></span>");
                }
                if (Seller[5] != "")
                {
                    Body.Append("WeChat Id: <span style='font-weight: normal;color: #16325a;'>" + WebUtility.HtmlEncode(Seller[5]) + "</span>");
                }
                if (Seller[4] != "" && Seller[5] != "")
                {
                    Body.Append("</span>");
                }
            }
            Body.Append("</div>");
            // The company block always appears, with CompanyName, CompAddress, mobile, Email1 and
            // Email2 inserted without encoding, one per line.
            Body.Append("<div style='width: 50%;'><span style='display: block;float: right;text-align: end;color: #16325a;'><span style='font-size: 14px;color: #16325a;'>" + BOConfig.CompanyName + "<br/>" + CompAddress + "<br/>" + mobile + "<br />" + Email1 + "<br />" + Email2 + "</span></div></div>");
            Body.Append("</div>");

            // The closing link always points to WebUrl plus "Login" and shows WebName as its text.
            Body.Append("<div style=\"position: relative; margin-top: -5%; text-align: center; padding: 8px 22px;\"><a href=\"" + WebUrl + "Login\" target=\"_blank\" style = \"position: relative; z-index: 1111; text-transform: uppercase; font-weight: 600; font-size: 16px; color: #16325a; text-decoration: none;color: #16325a;\">" + WebName + "</a></div>");
            Body.Append("</div>");
            Body.Append("</body>");
            Body.Append("</html>");
            return Convert.ToString(Body);
        }

        #region Contact Us

        /// <summary>
        /// Sends the contact-form confirmation to the address the visitor entered, echoing their
        /// phone, subject and message back to them encoded. No seller lookup is made, so the fourth
        /// address argument is empty.
        /// </summary>
        public string GetEmailBody_ContactUs(string StrUserName, string Phone, string EmailID, string Subject, string Message)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<table border=\"0\" cellspacing=\"0\"><tr><td style=\"line-height: inherit;font-size: 18px;font-weight: 600;font-family: Verdana,Arial,Helvetica,sans-serif;\"> Dear " + WebUtility.HtmlEncode(StrUserName) + " ,</td></tr><tr><td height=\"15\"></td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\">Thank you for reaching out to us!</td></tr><tr><td height=\"15\"></td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\">We have received the below inquiry and our team will get in touch with you shortly.</td></tr><tr><td height=\"15\"></td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\"> Email ID: " + WebUtility.HtmlEncode(EmailID) + "</td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\"> Phone No: " + WebUtility.HtmlEncode(Phone) + "</td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\"> Subject: " + WebUtility.HtmlEncode(Subject) + "</td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\"> Message: </td></tr><tr><td style=\"font-size: 13px; font-weight: 400;font-family:Verdana,Arial,Helvetica,sans-serif;\">" + WebUtility.HtmlEncode(Message) + "</td></tr></td></tr></table> ");
            // These closing tags end the header's title column and the surrounding table markup
            // before the side image column is added.
            Body.Append("</td></tr></tbody></table>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:100%;\" src=\"" + WebUrl + "Content/mail/Contactus.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");


            // The footer is called without seller data, so only the company block shows.
            string strBody = SetEmailHeader("Welcome To The " + BOConfig.CompanyName) + Body.ToString() + SetEmailFooter();
            CommonEmail _CommonEmail = new CommonEmail();
            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.ContactUS, EmailID, "", "", strBody, null);

        }
        #endregion


        #region Registration

        /// <summary>
        /// Sends the email-verification mail. pStrVerifyLink is placed into the button's href
        /// exactly as given, so the caller supplies a complete, ready-to-use URL. Seller feeds the
        /// footer's contact lines, and Party_ID drives a separate lookup for the seller address.
        /// </summary>
        public string GetEmailBody_RegistrationForVerifyEmailID(string StrUserName, string EmailID, string pStrVerifyLink, string[] Seller = null, string Party_ID = "")
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(StrUserName) + ",</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px 0; letter-spacing: 1.2px;\">Thank you for your interest in  " + BOConfig.CompanyName + " and applying for an online inventory account.</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>In order to verify your account<br />please click on the button below.</p>");
            Body.Append("<br />");
            Body.Append("<p><a href=\"" + pStrVerifyLink + "\">Verify Your Email</a></p>");
            Body.Append("<br>");
            Body.Append("<p>Feel free to contact us for any clarification or for more details.<p>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:70%;\" src=\"" + WebUrl + "Content/mail/Register.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");

            // The footer shows the Seller array the caller passed, while the address used for
            // sending comes from GetSellerDetail below. The two are not checked against each
            // other.
            string strBody = SetEmailHeader("Welcome To The " + BOConfig.CompanyName) + Body.ToString() + SetEmailFooter(Seller);
            CommonEmail _CommonEmail = new CommonEmail();
            // With the default empty Party_ID the procedure still runs, and the seller address is
            // whatever it returns for an empty ID, usually "".
            string strSellerInfoEmailID = GetSellerDetail(Party_ID);
            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.Registration, EmailID, "", strSellerInfoEmailID, strBody, null);

        }

        /// <summary>
        /// Confirms a submitted registration to the user; unlike the verification mail, it has no
        /// link, no seller footer and no seller lookup.
        /// </summary>
        public string GetEmailBody_Registration(string StrUserName, string EmailID)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(StrUserName) + ",</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px 0; letter-spacing: 1.2px;\">Thank you for your interest in " + BOConfig.CompanyName + " and applying for an online inventory account.</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>Your registration request is successfully submitted.<br>");
            Body.Append("<br />");
            Body.Append("<p>Feel free to contact us for any clarification or for more details.<p>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:70%;\" src=\"" + WebUrl + "Content/mail/Register.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");

            string strBody = SetEmailHeader("Welcome To The " + BOConfig.CompanyName) + Body.ToString() + SetEmailFooter();
            CommonEmail _CommonEmail = new CommonEmail();
            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.Registration, EmailID, "", "", strBody, null);
        }

        /// <summary>
        /// Notifies a seller at EmailID about a client registration, listing the client's name and
        /// email.
        /// </summary>
        public string GetEmailBody_Seller(string StrUserName, string EmailID, string ClientName, string ClientEmail)
        {
            StringBuilder Body = new StringBuilder();
            // Missing client details are shown as "-" so the Name and EmailId lines never render
            // blank.
            ClientEmail = !string.IsNullOrEmpty(ClientEmail) ? ClientEmail : "-";
            ClientName = !string.IsNullOrEmpty(ClientName) ? ClientName : "-";

            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(StrUserName) + ",</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px 0; letter-spacing: 1.2px;\">Client Registration in " + BOConfig.CompanyName + " for an online inventory account.</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>Please find client details below: <br/><br />");
            Body.Append("Name : <b>" + WebUtility.HtmlEncode(ClientName) + "</b> <br/>");
            Body.Append("EmailId : <b>" + WebUtility.HtmlEncode(ClientEmail) + "</b> </br></br>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:70%;\" src=\"" + WebUrl + "Content/mail/Register.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");

            // Uses the SellerClientEmail type, so SendGeneralEmail can treat this mail apart from
            // the user-facing registration mails.
            string strBody = SetEmailHeader("Client from " + BOConfig.CompanyName) + Body.ToString() + SetEmailFooter();

            CommonEmail _CommonEmail = new CommonEmail();
            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.SellerClientEmail, EmailID, "", "", strBody, null);
        }

        #endregion

        #region ForgotPassword

        /// <summary>
        /// Mails a reset password to the user in readable form inside a strong tag. The seller for
        /// Party_ID is looked up and passed to the send call, so the seller receives the same body.
        /// </summary>
        public string GetEmailBody_ForgotPassword(string FirstName, string LastName, string EmailID, string pStrNewPassword, string Party_ID)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(FirstName) + " " + WebUtility.HtmlEncode(LastName) + ",</div>");
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 12px; font-weight: 400; padding: 12px 0px 0; letter-spacing: 1.2px;\">As per your forgot password request , " + BOConfig.CompanyName + " has auto reset your password</div>");
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 12px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>Your New Password for " + BOConfig.CompanyName + " login is: <strong>" + WebUtility.HtmlEncode(pStrNewPassword) + "</strong></p>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:80%;\" src=\"" + WebUrl + "Content/mail/ForgotPassword.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");

            // The footer is built without seller data even though the seller address is resolved
            // for sending.
            string strBody = SetEmailHeader("Your New Password has been generated.") + Body.ToString() + SetEmailFooter();
            CommonEmail _CommonEmail = new CommonEmail();
            // Looked up after the body is built; a failed lookup yields "" and the mail still goes
            // to the user alone.
            string strSellerInfoEmailID = GetSellerDetail(Party_ID);

            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.ForgotPassword, EmailID, "", strSellerInfoEmailID, strBody, null);
        }

        /// <summary>
        /// Same layout and seller handling as the password mail, but the strong tag carries the
        /// user's current username.
        /// </summary>
        public string GetEmailBody_ForgotUserName(string FirstName, string LastName, string EmailID, string UserName, string Party_ID)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(FirstName) + " " + WebUtility.HtmlEncode(LastName) + ",</div>");
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 12px; font-weight: 400; padding: 12px 0px 0; letter-spacing: 1.2px;\">As per your forgot username request , " + BOConfig.CompanyName + " has auto reset your username</div>");
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 12px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>Your New Username for " + BOConfig.CompanyName + " login is: <strong>" + WebUtility.HtmlEncode(UserName) + "</strong></p>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("<div style=\"width: 49%; padding:0 2% 0 0;\"><img style =\"width:80%;\" src=\"" + WebUrl + "Content/mail/ForgotPassword.png\" alt=\"" + WebShortName + "\"/></div> ");
            Body.Append("</div>");

            string strBody = SetEmailHeader("Your Username is hear.") + Body.ToString() + SetEmailFooter();
            CommonEmail _CommonEmail = new CommonEmail();
            string strSellerInfoEmailID = GetSellerDetail(Party_ID);

            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.ForgotUserName, EmailID, "", strSellerInfoEmailID, strBody, null);
        }

        #endregion

        #region Stone Mails

        /// <summary>
        /// The three stone wrappers differ only in email type, title and intro text; the recipient
        /// name and address are read from the first stone row.
        /// </summary>
        public string GetEmailBody_AddToCart(DataTable dtStones, string Party_ID)
        {
            return SendStoneEmail(BOEmailSettings.EmailType.AddToCart, "Stones Added To Your Cart", "The stones below have been added to your cart.", dtStones, Party_ID);
        }

        public string GetEmailBody_AddToWishlist(DataTable dtStones, string Party_ID)
        {
            return SendStoneEmail(BOEmailSettings.EmailType.AddToWishlist, "Stones Added To Your Wish List", "The stones below have been added to your wish list.", dtStones, Party_ID);
        }

        public string GetEmailBody_ConfirmOrder(DataTable dtStones, string Party_ID)
        {
            return SendStoneEmail(BOEmailSettings.EmailType.ConfirmOrder, "Your Order Is Confirmed", "Thank you for your order. The stones below are confirmed.", dtStones, Party_ID);
        }

        /// <summary>
        /// The stone rows carry the party's EMAILID and PARTYNAME, which the procedure adds to
        /// every row; the party's seller gets a blind copy, as in the other mails.
        /// </summary>
        private string SendStoneEmail(BOEmailSettings.EmailType pEmailType, string StrTitle, string StrText, DataTable dtStones, string Party_ID)
        {
            // Requires dtStones to be non-null with at least one row that has PARTYNAME and
            // EMAILID columns; an empty table throws before any mail is built.
            DataRow dr = dtStones.Rows[0];
            return SendStoneEmail(pEmailType, StrTitle, StrText, Val.ToString(dr["PARTYNAME"]), Val.ToString(dr["EMAILID"]), dtStones, Party_ID);
        }

        /// <summary>
        /// Shared builder for all stone mails: greeting, intro text, the stone table from
        /// CommonEmail, then header and footer around them. StrText goes in unencoded, so only
        /// fixed or already-encoded text may be passed.
        /// </summary>
        private string SendStoneEmail(BOEmailSettings.EmailType pEmailType, string StrTitle, string StrText, string StrUserName, string EmailID, DataTable dtStones, string Party_ID)
        {
            CommonEmail _CommonEmail = new CommonEmail();
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 14px; font-weight: 600; text-align: left;\">Dear " + WebUtility.HtmlEncode(StrUserName) + ",</div>");
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">" + StrText + "</div>");
            Body.Append("</div>");
            Body.Append("</div>");
            // The stone table markup comes from CommonEmail.GetStoneBody and is wrapped in an
            // overflow:auto div so wide tables can scroll instead of stretching the layout.
            Body.Append("<div style=\"padding: 0 3%; overflow: auto;\">" + _CommonEmail.GetStoneBody(dtStones, "") + "</div>");

            string strBody = SetEmailHeader(StrTitle) + Body.ToString() + SetEmailFooter();
            // A seller lookup is made even for enquiries, where Party_ID is "", so the extra
            // address then depends on what the procedure returns for an empty ID.
            string strSellerInfoEmailID = GetSellerDetail(Party_ID);
            return _CommonEmail.SendGeneralEmail(pEmailType, EmailID, "", strSellerInfoEmailID, strBody, null);
        }

        /// <summary>
        /// Unlike the cart and wish-list mails, the recipient name and address come from the
        /// caller, not from the stone rows, so dtStones may lack PARTYNAME and EMAILID.
        /// </summary>
        public string GetEmailBody_Enquiry(string StockType, string EnquiryNo, string PartyName, string EmailID, DataTable dtStones)
        {
            // EnquiryNo and StockType are encoded here because SendStoneEmail inserts the title
            // and intro text as raw HTML.
            return SendStoneEmail(BOEmailSettings.EmailType.Enquiry, "Your Enquiry No. " + WebUtility.HtmlEncode(EnquiryNo), "We have received your " + WebUtility.HtmlEncode(StockType) + " enquiry for the stones below and our team will get in touch with you shortly.", PartyName, EmailID, dtStones, "");
        }

        /// <summary>
        /// Sends a stock list with StrAttachment passed through to SendGeneralEmail. This is the
        /// only mail in this file that attaches something; all others pass null.
        /// </summary>
        public string GetEmailBody_SendExcel(string ToEmailID, string Comment, string StrAttachment, string[] Seller, string Party_ID)
        {
            StringBuilder Body = new StringBuilder();
            Body.Append("<div style=\"width: 100%;font-family:Verdana, Arial, Helvetica, sans-serif;font-size: 13px; font-weight: 400; padding: 12px 0px; letter-spacing: 1.2px;\">");
            Body.Append("<p>Please find the stock list attached.</p>");
            Body.Append("<p>" + WebUtility.HtmlEncode(Comment) + "</p>");
            Body.Append("</div>");
            Body.Append("</div>");
            Body.Append("</div>");

            // Seller must be null or hold six entries, since SetEmailFooter reads indexes 0 to 5
            // whenever it is not null.
            string strBody = SetEmailHeader("Stock List From " + BOConfig.CompanyName) + Body.ToString() + SetEmailFooter(Seller);
            CommonEmail _CommonEmail = new CommonEmail();
            string strSellerInfoEmailID = GetSellerDetail(Party_ID);
            // ToEmailID is the only recipient given here; the seller address from Party_ID goes in
            // the same argument position as in the other seller-aware mails.
            return _CommonEmail.SendGeneralEmail(BOEmailSettings.EmailType.SendExcel, ToEmailID, "", strSellerInfoEmailID, strBody, StrAttachment);
        }

        #endregion
    }
}
