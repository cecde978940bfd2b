using System.Collections.Specialized;

namespace MODManager_v3.Tests
{
    /// <summary>Sets the program's saved language priority for a test.</summary>
    internal static class Settings
    {
        public static void Priority(params string[] codes)
        {
            var collection = new StringCollection();
            collection.AddRange(codes);
            MODManager_v3.Properties.Settings.Default.LangPriority = collection;
        }
    }
}
