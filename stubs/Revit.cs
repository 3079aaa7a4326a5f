// Stand-in for the hosts Revit and the design platform: loads the add-in, then clicks or sends what stdin says.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Autodesk.Revit.UI;

public static class Revit
{
    static readonly UIControlledApplication ms_UIApp = new UIControlledApplication();

    static void Main(string[] args)
    {
        IExternalApplication addIn = Load(args[0]);
        string sLine;
        while ((sLine = Console.ReadLine()) != null)
        {
            try
            {
                if (sLine.Contains("\\") && !sLine.Contains("|")) Click(sLine);
                else Send(sLine);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetBaseException().Message);
            }
        }
        addIn.OnShutdown(ms_UIApp);
    }

    public static IExternalApplication Load(string sManifest)
    {
        // Only the first AddIn element is read and its Type is not checked, whereas Revit loads
        // every AddIn entry a manifest lists.
        XElement addIn = XElement.Load(sManifest).Element("AddIn");
        string sAssembly = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(sManifest)), (string)addIn.Element("Assembly"));
        IExternalApplication app = (IExternalApplication)Assembly.LoadFrom(sAssembly).CreateInstance((string)addIn.Element("FullClassName"));
        app.OnStartup(ms_UIApp);
        return app;
    }

    public static void Click(string sButton)
    {
        string[] names = sButton.Split('\\');
        PushButtonData button = ms_UIApp.Panels[names[0]].Items[names[1]];
        string sMessage = "";
        ((IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName))
            .Execute(new ExternalCommandData { Application = UIControlledApplication.Host }, ref sMessage, null);
    }

    // Mono has no SendMessage across processes: the window's procedure is called as SendMessage does.
    public static void Send(string sRequest, int cbData = 4160)
    {
        string[] fields = (sRequest + "||||").Split('|');
        int.TryParse(fields[3], out int nFileId);
        int.TryParse(fields[4], out int nVer);
        byte[] data = new byte[4160];
        BitConverter.GetBytes(int.Parse(fields[0])).CopyTo(data, 4);
        BitConverter.GetBytes(nVer).CopyTo(data, 8);
        Encoding.UTF8.GetBytes(fields[1]).CopyTo(data, 12);
        BitConverter.GetBytes(nFileId).CopyTo(data, 2080);
        Encoding.UTF8.GetBytes(fields[2]).CopyTo(data, 2112);
        IntPtr pData = Marshal.AllocHGlobal(4160), pCopy = Marshal.AllocHGlobal(24);
        Marshal.Copy(data, 0, pData, 4160);
        Marshal.Copy(new long[] { 0, cbData, (long)pData }, 0, pCopy, 3);
        Form window = Application.OpenForms.Cast<Form>().First(f => f.Text == "(DESIGNPLATBIM)");
        // wParam is zero here, where a real WM_COPYDATA sender passes its own window handle.
        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(window, new object[] { Message.Create(window.Handle, 0x004A, IntPtr.Zero, pCopy) });
        Marshal.FreeHGlobal(pData);
        Marshal.FreeHGlobal(pCopy);
    }
}
