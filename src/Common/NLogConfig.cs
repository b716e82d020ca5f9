namespace BlankApp.Common
{
    /// <summary>
    /// The program's system settings.
    /// </summary>
    public static class NLogConfig
    {
        /// <summary>
        /// Address and port of a device reached over TCP.
        /// </summary>
        public static string ControlerIP { get; set; } = "127.0.0.1";

        public static int ControlerPort { get; set; } = 8080;
    }
}
