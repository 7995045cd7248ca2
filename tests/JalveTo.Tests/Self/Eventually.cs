using System;
using System.Threading;

namespace JalveTo.Tests.Self
{
    /// <summary>
    /// Retries a step that needs data a page is still loading (a picker's items), for up to 10 s.
    /// </summary>
    static class Eventually
    {
        public static void Do(Action step)
        {
            for (int i = 0; ; i++)
            {
                try { step(); return; }
                catch (InvalidOperationException) when (i < 100) { Thread.Sleep(100); }
            }
        }
    }
}
