/*
 * Keeps process-wide static settings: a connection string, provider name and company identity set
 * at runtime, plus default name strings that any caller can read or reassign.
 */
namespace BusLib.Config
{
    public class BOConfig
    {
        public static string ConnectionString { get; set; }
        public static string ProviderName { get; set; }
        /// <summary>
        /// These are plain static fields rather than constants, so reassigning one changes it for
        /// every later reader.
        /// </summary>
        public static string DSNAME = "TABLE";
        public static string TABLE = "ROW";
        public static string TABLE1 = "ROW1";
        public static string TABLE2 = "ROW2";
        public static string TABLE3 = "ROW3";
        public static string TABLE4 = "ROW4";
        public static string TABLE5 = "ROW5";
        public static string TABLE6 = "ROW6";
        public static string TABLE7 = "ROW7";
        public static string ZMESSAGE = "ZMESSAGE";
        public static string Company_ID { get; set; }
        public static string CompanyName { get; set; }
    }
}
