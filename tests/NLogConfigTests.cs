namespace BlankApp.Tests;

/// <summary>
/// The system settings that the settings page saves, read back as the program reads them at start.
/// </summary>
public class NLogConfigTests
{
    [Fact]
    public void SavedSystemSettingsAreReadBackAndTheLoadSectionStays()
    {
        string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UserConfig.ini");
        File.WriteAllText(path, "[System]\nDelayUnit=m\nLowerLimitingdB=-80.5\nManagerCode=Site-7\n[Load]\nLoadModeNameEnable=1\nModeName1=Party\n");
        NLogConfig.Lang = 1;
        NLogConfig.ControlerIP = "localhost";
        NLogConfig.ControlerPort = 9001;
        NLogConfig.SaveSystemParameter();

        NLogConfig.Lang = 0;
        NLogConfig.ControlerIP = null;
        NLogConfig.ControlerPort = 0;
        NLogConfig.ReadUserConfig();

        Assert.Equal(1, NLogConfig.Lang);
        Assert.Equal("localhost", NLogConfig.ControlerIP);
        Assert.Equal(9001, NLogConfig.ControlerPort);
        Assert.Equal("m", NLogConfig.DelayUnit);
        Assert.Equal(-80.5, NLogConfig.LowerLimitingdB);
        // The device's own manager code, in place of the built-in one.
        Assert.Equal("Site-7", NLogConfig.ManagerCode);
        var ini = new IniFile(path);
        Assert.Equal(1, ini.GetInt("Load", "LoadModeNameEnable", 0));
        Assert.Equal("Party", ini.GetString("Load", "ModeName1", "UserMode01"));
        Assert.Equal("UserMode02", ini.GetString("Load", "ModeName2", "UserMode02"));
    }
}
