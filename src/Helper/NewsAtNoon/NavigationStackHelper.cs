/*
 * Hands out one shared semaphore with a count of one, and every caller receives the same instance.
 */
using System.Threading;

namespace JalveTo.Helper.NewsAtNoon
{
    public static class NavigationStackHelper
    {
        static readonly SemaphoreSlim NavigationMutex = new SemaphoreSlim(1);

        public static SemaphoreSlim GetNavigationMutex()
        {
            return NavigationMutex;
        }
    }
    }
