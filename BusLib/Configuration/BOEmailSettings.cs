/*
 * Reads the mail settings stored for one kind of e-mail and returns them as a plain property
 * object. BOEmailSettings sends the enum member's name to MOB_EmailSettingGetData through its own
 * Ope instance, then copies the first row of the second result table, column by column, into a new
 * EmailSettingProperty.
 */
using System.Data;
using BusLib.Config;

namespace BusLib.Configuration
{
    /// <summary>
    /// A plain carrier with no logic. GetDataByEmailType sets every value, and nothing here checks
    /// any of them for being empty.
    /// </summary>
    public class EmailSettingProperty
    {
        public string TOEMAIL { get; set; }
        public string CCEMAIL { get; set; }
        public string BCCEMAIL { get; set; }
        public string SUBJECT { get; set; }
        public string SMTPHOST { get; set; }
        public int SMTPPORT { get; set; }
        public bool SMTPENABLESSL { get; set; }
        public string SMTPEMAILUSERNAME { get; set; }
        public string SMTPEMAILPASSWORD { get; set; }
        public string SMTPDISPLAYNAME { get; set; }
    }

    public class BOEmailSettings
    {
        /// <summary>
        /// The member's name itself, such as ConfirmOrder, is sent as the EmailType parameter, so
        /// renaming a member changes which settings row is asked for.
        /// </summary>
        public enum EmailType
        {
            Registration,
            SellerClientEmail,
            ForgotPassword,
            ForgotUserName,
            ContactUS,
            AddToCart,
            AddToWishlist,
            ConfirmOrder,
            Enquiry,
            SendExcel
        }

        BOValidation Val = new BOValidation();
        AxonDataLib.InterfaceLayer Ope = new AxonDataLib.InterfaceLayer();

        /// <summary>
        /// Loads the settings row of one e-mail type into a new object on every call, so a caller
        /// may change its copy freely.
        /// </summary>
        public EmailSettingProperty GetDataByEmailType(EmailType pEmailType)
        {
            DataSet DS = new DataSet();
            Ope.ClearParams();
            Ope.AddParams("EmailType", pEmailType.ToString(), DbType.String, ParameterDirection.Input);
            Ope.FillDSet(BOConfig.ConnectionString, BOConfig.ProviderName, DS, "Table", "MOB_EmailSettingGetData", CommandType.StoredProcedure, "");

            // The second table holds the settings, and the first is never read. If fewer than two
            // tables or no row come back, this indexing throws, and no try here catches it, so the
            // error reaches the caller.
            DataRow DRow = DS.Tables[1].Rows[0];
            EmailSettingProperty Property = new EmailSettingProperty();
            Property.TOEMAIL = Val.ToString(DRow["TOEMAIL"]);
            Property.CCEMAIL = Val.ToString(DRow["CCEMAIL"]);
            Property.BCCEMAIL = Val.ToString(DRow["BCCEMAIL"]);
            Property.SUBJECT = Val.ToString(DRow["SUBJECT"]);
            Property.SMTPHOST = Val.ToString(DRow["SMTPHOST"]);
            Property.SMTPPORT = Val.ToInt(DRow["SMTPPORT"]);
            // The flag is stored as a number, and only 1 turns SSL on. A stored 0 or 2 both give
            // false.
            Property.SMTPENABLESSL = Val.ToInt(DRow["SMTPENABLESSL"]) == 1;
            Property.SMTPEMAILUSERNAME = Val.ToString(DRow["SMTPEMAILUSERNAME"]);
            Property.SMTPEMAILPASSWORD = Val.ToString(DRow["SMTPEMAILPASSWORD"]);
            Property.SMTPDISPLAYNAME = Val.ToString(DRow["SMTPDISPLAYNAME"]);
            return Property;
        }
    }
}
