namespace ComponentBIM.Utils
{
    public class RevitFunction
    {
        /// <summary>
        /// The text before the first '\0' of a C string the platform sent.
        /// </summary>
        public static string Chars2string(char[] chars)
        {
            return new string(chars).Split('\0')[0];
        }
    }
}
