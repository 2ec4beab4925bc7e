namespace QuaviLor.Core
{
    /// <summary>
    /// Helpers for file locations given as text.
    /// </summary>
    public class URI
    {
        /// <summary>
        /// The part of a path after its last '\' or '/'.
        /// </summary>
        public static string GetFileName(string Location)
        {
            return Location.Substring(Location.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
        }
    }
}
