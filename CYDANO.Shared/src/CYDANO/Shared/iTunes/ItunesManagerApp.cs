/*
 * Creates the iTunes application on first read of AppInstance, subscribes ItunesQuittingHandler to
 * its quitting event and caches it in the shared itunes field. A failed creation yields null, and
 * the next read tries again.
 */
using System;
using iTunesLib;

namespace CYDANO.Shared.iTunes
{
    public partial class iTunesManager
    {
        /// <summary>
        /// iTunes, started on first use; null when it cannot be had.
        /// </summary>
        private iTunesApp AppInstance
        {
            get
            {
                if (itunes == null)
                {
                    try
                    {
                        itunes = new iTunesApp();
                        itunes.OnQuittingEvent += ItunesQuittingHandler;
                    }
                    catch (Exception)
                    {
                        // If creation succeeded but subscribing threw, the field is cleared here,
                        // so callers still get null and the next read starts afresh.
                        itunes = null;
                    }
                }
                return itunes;
            }
        }
    }
}
