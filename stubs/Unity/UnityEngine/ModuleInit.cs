// Stand-in for the Mono runtime's built-in code pages (Unity engine): GBK (936) and the other
// Windows code pages are registered once, when this assembly loads.
using System.Runtime.CompilerServices;
using System.Text;

namespace UnityEngine
{
    internal static class ModuleInit
    {
#pragma warning disable CA2255 // wanted here: the stand-in's own start-up
        [ModuleInitializer]
        internal static void RegisterCodePages()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }
#pragma warning restore CA2255
    }
}
