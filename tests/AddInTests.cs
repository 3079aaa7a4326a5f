/*
 * Drives the add-in through the stub host. The static constructor loads the add-in and writes
 * three tiny models into a fresh temp folder, and each test instance clicks the connect button.
 * Requests are pipe-separated as action type, first file, second file, file id and version. a.rvt
 * and c.rvt share content.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ComponentBIM.Palette;
using Xunit;

public class AddInTests
{
    /// <summary>
    /// The trailing slash lets file names be appended directly and lets "~" stand for the folder in
    /// requests and output.
    /// </summary>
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

    // Sends as the platform does and returns what Revit printed; "~" is the test folder.
    static string Send(string sRequest, int cbData = 4160)
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try { Revit.Send(sRequest.Replace("~", ms_Dir), cbData); } finally { Console.SetOut(console); }
        return output.ToString().Trim().Replace(ms_Dir, "~");
    }

    [Fact]
    public void OpensFileAndFetchesRemoteOne()
    {
        Assert.Equal("OpenAndActivateDocument: ~a.rvt", Send("1|~a.rvt"));
        // The local ~new/b.rvt and its folder do not exist yet, so the remote ~b.rvt is copied
        // there before opening.
        Assert.Equal("OpenAndActivateDocument: ~new/b.rvt", Send("25|~new/b.rvt|~b.rvt"));
        Assert.Equal("b", File.ReadAllText(ms_Dir + "new/b.rvt"));
    }

    [Fact]
    public void RefusesUntilConnectedAndIgnoresShortOrUnlisted()
    {
        BIMRibbon.mRevitApplication = null;
        Assert.Equal("ComponentBIM: 请首先点击“设计平台\\连接设计平台”！", Send("1|~a.rvt"));
        Revit.Click("设计平台\\连接设计平台");
        Assert.Equal("OpenAndActivateDocument: ~a.rvt", Send("1|~a.rvt"));
        // A cbData one byte below the 4160-byte block must produce no output.
        Assert.Equal("", Send("1|~a.rvt", 4159));
        Assert.Equal("", Send("99|~a.rvt"));
    }

    [Fact]
    public void ShowsInDevelopmentBoxForComponentCheck()
    {
        object shown = null;
        Timer timer = new Timer { Interval = 100, Enabled = true };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            // The message box is modal and pumps messages, so the tick runs while it is open and
            // it is the last open form.
            Form box = Application.OpenForms.Cast<Form>().Last();
            // Mono's MessageBox keeps its text in this field.
            shown = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            box.Close();
        };
        Send("41");
        Assert.Equal("正在研发中！", shown);
    }

    [Fact]
    public void PacksModelReplacingOldPackageAndProject()
    {
        Send("6|~a.rvt||7|2");
        Send("6|~a.rvt||7|2");
        Send("5|~a.rvt||7|2");
        // For ~a.rvt with id 7 and version 2, type 6 writes ~a_7_2.zip and type 5 zips the whole
        // folder to its path without the slash plus _7_2.zip.
        using (ZipArchive model = ZipFile.OpenRead(ms_Dir + "a_7_2.zip"), project = ZipFile.OpenRead(ms_Dir.TrimEnd('/') + "_7_2.zip"))
        {
            Assert.Equal("a.rvt", model.Entries.Single().FullName);
            Assert.NotNull(project.GetEntry("a.rvt"));
            Assert.NotNull(project.GetEntry("b.rvt"));
        }
    }

    [Fact]
    public void ComparesModelsAlsoAfterPack()
    {
        Send("6|~b.rvt||1|1");
        // a.rvt and c.rvt both hold "a", so their bytes match.
        Assert.Equal("ComponentBIM: 两个模型重复！", Send("13|~a.rvt|~c.rvt"));
        Assert.Equal("ComponentBIM: 两个模型不重复！", Send("13|~a.rvt|~b.rvt"));
    }
}
