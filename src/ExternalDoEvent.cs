using System.IO;
using System.IO.Compression;
using System.Linq;
using Autodesk.Revit.UI;

namespace ComponentBIM.Palette
{
    /// <summary>
    /// Runs when Revit is idle: 6 packs the model, 5 the project, anything else compares two models.
    /// </summary>
    public class ExternalDoEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
            BIMRibbon thisApp = BIMRibbon.thisApp;
            string sFile = thisApp.msRevtFile1;
            int nType = thisApp.mmActionOptType;
            // 13 leaves the type as it is, so a pack request is spent once it has run.
            thisApp.mmActionOptType = 0;
            if (nType == 5 || nType == 6)
            {
                string sPack = nType == 6 ? Path.ChangeExtension(sFile, null) : Path.GetDirectoryName(sFile);
                string sZip = sPack + "_" + thisApp.mnFileId + "_" + thisApp.mnFileVer + ".zip";
                File.Delete(sZip);
                if (nType == 5)
                    ZipFile.CreateFromDirectory(sPack, sZip);
                else
                    using (Stream model = File.OpenRead(sFile))
                    using (ZipArchive zip = ZipFile.Open(sZip, ZipArchiveMode.Create))
                    using (Stream entry = zip.CreateEntry(Path.GetFileName(sFile)).Open())
                        model.CopyTo(entry);
            }
            else
            {
                bool bSame = File.ReadAllBytes(sFile).SequenceEqual(File.ReadAllBytes(thisApp.msRevtFile2));
                TaskDialog.Show(Constants.m_sApplicationName, bSame ? "两个模型重复！" : "两个模型不重复！");
            }
        }

        public string GetName()
        {
            return "ExternalDoEvent";
        }
    }
}
