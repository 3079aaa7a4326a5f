/*
 * Registers one ribbon panel with a single connect button and creates a hidden ProcessFrm that
 * lives until shutdown. The button's command stores Revit's UIApplication in a static field. The
 * static instance's public fields are shared request state: ExternalDoEvent reads the action type,
 * both file paths, the file id and the version from them.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ComponentBIM.Palette
{
    /// <summary>
    /// The add-in that Revit loads.
    /// </summary>
    public class BIMRibbon : IExternalApplication
    {
        public static BIMRibbon thisApp;
        public static UIApplication mRevitApplication;
        public int mmActionOptType;
        public string msRevtFile1;
        public string msRevtFile2;
        public int mnFileId;
        public int mnFileVer;
        private ProcessFrm m_ProcessFrm;

        public Result OnStartup(UIControlledApplication application)
        {
            thisApp = this;
            application.CreateRibbonPanel("设计平台").AddItem(new PushButtonData("连接设计平台", "连接设计平台",
                typeof(BIMRibbon).Assembly.Location, typeof(ConnectDesignPlatform).FullName));
            // The platform finds the window by its title: it must exist, but not stay on screen.
            m_ProcessFrm = new ProcessFrm();
            m_ProcessFrm.Show();
            m_ProcessFrm.Hide();
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            m_ProcessFrm.Close();
            return Result.Succeeded;
        }
    }

    public class ConnectDesignPlatform : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Until this button is clicked the field stays null, so RvtWorkOperate.OpenFile has no
            // application to open documents with.
            BIMRibbon.mRevitApplication = commandData.Application;
            return Result.Succeeded;
        }
    }
}
