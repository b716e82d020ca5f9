using NLog;

namespace BlankApp
{
    /// <summary>
    /// The part of App that holds no WPF type: the program's logger, which the device links use.
    /// </summary>
    public partial class App
    {
        public static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
