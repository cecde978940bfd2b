using System.Text;

namespace MODManager_v3.Tests
{
    /// <summary>.NET Framework has code page 1251 built in; .NET 10 needs its provider.</summary>
    internal static class CodePages
    {
        public static void Register() => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }
}
