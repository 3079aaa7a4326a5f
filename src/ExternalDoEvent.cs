using Autodesk.Revit.UI;

namespace ComponentBIM.Palette
{
    public class ExternalDoEvent : IExternalEventHandler
    {
        public void Execute(UIApplication app)
        {
        }

        public string GetName()
        {
            return "ExternalDoEvent";
        }
    }
}
