/*
 * Holds the application name that ExternalDoEvent uses as its dialog title.
 */
namespace ComponentBIM
{
    public class Constants
    {
        public static string m_sApplicationName = "ComponentBIM";
    }
}
