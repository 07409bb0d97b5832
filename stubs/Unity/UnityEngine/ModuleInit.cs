// Stand-in for the Mono runtime of the Unity player (Unity engine): GBK (936) and the other Windows code pages
// are built in, and an exception left unhandled on a socket or pool thread is logged while the player runs on.
// Both are set once, when this assembly loads.
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;

namespace UnityEngine
{
    internal static class ModuleInit
    {
#pragma warning disable CA2255 // wanted here: the stand-in's own start-up
        [ModuleInitializer]
        internal static void Start()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            ExceptionHandling.SetUnhandledExceptionHandler(e =>
            {
                Debug.LogException(e);
                return true;
            });
        }
#pragma warning restore CA2255
    }
}
