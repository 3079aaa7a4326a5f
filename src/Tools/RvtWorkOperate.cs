using System.IO;
using ComponentBIM.Palette;

namespace ComponentBIM.Tools
{
    public class RvtWorkOperate
    {
        /// <summary>
        /// Opens the platform's file in Revit; one not yet local is first copied there from the remote path.
        /// </summary>
        public void OpenFile(string sFileName, int nFileID, int nPrjID, int nDirID, string sDesignerID, string sRemoteFile)
        {
            if (!File.Exists(sFileName) && File.Exists(sRemoteFile))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sFileName));
                File.Copy(sRemoteFile, sFileName);
            }
            BIMRibbon.mRevitApplication.OpenAndActivateDocument(sFileName);
        }
    }
}
