using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentBIM.Palette;
using Xunit;

public class AddInTests
{
    static readonly string ms_Dir = Path.GetTempPath() + Path.GetRandomFileName() + "/";

    static AddInTests()
    {
        Revit.Load("ComponentBIM.addin");
        Directory.CreateDirectory(ms_Dir);
        File.WriteAllText(ms_Dir + "a.rvt", "a");
        File.WriteAllText(ms_Dir + "b.rvt", "b");
        File.WriteAllText(ms_Dir + "c.rvt", "a");
    }

    public AddInTests() { Revit.Click("设计平台\\连接设计平台"); }

    static string Send(string sRequest, int cbData = 4160)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Revit.Send(sRequest, cbData); } finally { Console.SetOut(console); }
        return output.ToString().Trim();
    }

    [Fact]
    public void OpensFileAndFetchesRemoteOne()
    {
        string sFetched = ms_Dir + "new/b.rvt";
        Assert.Equal("OpenAndActivateDocument: " + ms_Dir + "a.rvt", Send("1|" + ms_Dir + "a.rvt"));
        Assert.Equal("OpenAndActivateDocument: " + sFetched, Send("25|" + sFetched + "|" + ms_Dir + "b.rvt"));
        Assert.Equal("b", File.ReadAllText(sFetched));
    }

    [Fact]
    public void RefusesUntilConnectedAndIgnoresShortOrUnlisted()
    {
        BIMRibbon.mRevitApplication = null;
        Assert.Equal("ComponentBIM: 请首先点击“设计平台\\连接设计平台”！", Send("1|" + ms_Dir + "a.rvt"));
        Revit.Click("设计平台\\连接设计平台");
        Assert.StartsWith("OpenAndActivateDocument", Send("1|" + ms_Dir + "a.rvt"));
        Assert.Equal("", Send("1|" + ms_Dir + "a.rvt", 4159));
        Assert.Equal("", Send("99|" + ms_Dir + "a.rvt"));
    }

    [Fact]
    public void ShowsInDevelopmentBoxForComponentCheck()
    {
        object shown = null;
        Timer timer = new Timer { Interval = 100, Enabled = true };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            Form box = Application.OpenForms.Cast<Form>().Last();
            // Mono's MessageBox keeps its text in this field.
            shown = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        Send("41");
        Assert.Equal("正在研发中！", shown);
    }
}
