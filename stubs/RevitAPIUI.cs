// Stand-in for Revit's API, from a host program no machine here has: only what the add-in calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Revit.DB
{
    public class ElementSet { }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : EventArgs { }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Succeeded }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, DB.ElementSet elements);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class UIApplication
    {
        /// <summary>
        /// This stub only checks that the file exists and prints its path, where Revit opens the
        /// model and activates it.
        /// </summary>
        public void OpenAndActivateDocument(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("Revit cannot open " + fileName);
            Console.WriteLine("OpenAndActivateDocument: " + fileName);
        }
    }

    public class ExternalCommandData
    {
        public UIApplication Application;
    }

    public class UIControlledApplication
    {
        public static readonly UIApplication Host = new UIApplication();
        public readonly Dictionary<string, RibbonPanel> Panels = new Dictionary<string, RibbonPanel>();

        public RibbonPanel CreateRibbonPanel(string panelName) => Panels[panelName] = new RibbonPanel();
    }

    public class RibbonPanel
    {
        public readonly Dictionary<string, PushButtonData> Items = new Dictionary<string, PushButtonData>();

        public void AddItem(PushButtonData itemData) => Items[itemData.Text] = itemData;
    }

    public class PushButtonData
    {
        public readonly string Text, AssemblyName, ClassName;

        /// <summary>
        /// The name argument is dropped and items are keyed by text, while Revit tells buttons
        /// apart by name.
        /// </summary>
        public PushButtonData(string name, string text, string assemblyName, string className)
            => (Text, AssemblyName, ClassName) = (text, assemblyName, className);
    }

    public class ExternalEvent
    {
        IExternalEventHandler m_Handler;

        public static ExternalEvent Create(IExternalEventHandler handler) => new ExternalEvent { m_Handler = handler };

        // Revit runs the handler when idle; this host has no idle time and runs it at once.
        public void Raise() => m_Handler.Execute(UIControlledApplication.Host);
    }

    public static class TaskDialog
    {
        /// <summary>
        /// Prints to the console instead of showing a modal dialog.
        /// </summary>
        public static void Show(string title, string mainInstruction) => Console.WriteLine(title + ": " + mainInstruction);
    }
}
