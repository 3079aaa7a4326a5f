using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace ComponentBIM.Palette
{
    /// <summary>
    /// Revit 加载的插件：建“设计平台”面板，并创建接收平台请求的隐藏窗体。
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

    /// <summary>
    /// 设计平台\连接设计平台
    /// </summary>
    public class ConnectDesignPlatform : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            BIMRibbon.mRevitApplication = commandData.Application;
            return Result.Succeeded;
        }
    }
}
