using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BlankApp.Common
{
    /// <summary>
    /// The program's system settings, kept in the [System] section of UserConfig.ini beside the
    /// program: read at start and whenever the file may have been edited, saved when the
    /// settings page changes the language or the TCP address.
    /// </summary>
    public static class NLogConfig
    {
        private static readonly string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserConfig.ini");

        /// <summary>
        /// 0 Chinese, 1 English.
        /// </summary>
        public static int Lang { get; set; }

        /// <summary>
        /// Address and port of a device reached over TCP.
        /// </summary>
        public static string ControlerIP { get; set; } = "127.0.0.1";

        public static int ControlerPort { get; set; } = 8080;

        /// <summary>
        /// Unit of the output delays: "ms", "m" or "ft".
        /// </summary>
        public static string DelayUnit { get; set; } = "ms";

        /// <summary>
        /// The dB range the spectrum is drawn in.
        /// </summary>
        public static double UpperLimitdB { get; set; } = 0;

        public static double LowerLimitingdB { get; set; } = -90;

        /// <summary>
        /// The two manager codes that open the hidden page: ManagerCode also shows its preset
        /// files, LimitedManagerCode hides them. Each device's UserConfig.ini can set its own.
        /// </summary>
        public static string ManagerCode { get; set; } = "manager0419";

        public static string LimitedManagerCode { get; set; } = "MANAGER1984";

        public static string Version => "V" + Assembly.GetExecutingAssembly().GetName().Version.ToString(3);

        public static void ReadUserConfig()
        {
            var ini = new IniFile(ConfigPath);
            Lang = ini.GetInt("System", "Lang", Lang);
            ControlerIP = ini.GetString("System", "ControlerIP", ControlerIP);
            ControlerPort = ini.GetInt("System", "ControlerPort", ControlerPort);
            DelayUnit = ini.GetString("System", "DelayUnit", DelayUnit);
            UpperLimitdB = double.Parse(ini.GetString("System", "UpperLimitdB", UpperLimitdB.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            LowerLimitingdB = double.Parse(ini.GetString("System", "LowerLimitingdB", LowerLimitingdB.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
            ManagerCode = ini.GetString("System", "ManagerCode", ManagerCode);
            LimitedManagerCode = ini.GetString("System", "LimitedManagerCode", LimitedManagerCode);
        }

        public static void SaveSystemParameter()
        {
            var ini = new IniFile(ConfigPath);
            ini.WriteString("System", "Lang", Lang.ToString(CultureInfo.InvariantCulture));
            ini.WriteString("System", "ControlerIP", ControlerIP);
            ini.WriteString("System", "ControlerPort", ControlerPort.ToString(CultureInfo.InvariantCulture));
        }
    }
}
