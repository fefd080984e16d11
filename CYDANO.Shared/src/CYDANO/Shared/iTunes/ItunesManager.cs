/*
 * Singleton that queues media projections and, on request, hands a queued projection's file to the
 * iTunes library playlist through the iTunesLib COM interface. A projection must be registered
 * with Add before InitiateProjection will act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using iTunesLib;
using CYDANO.Shared.Data;

namespace CYDANO.Shared.iTunes
{
    public partial class iTunesManager
    {
        private static iTunesManager instance = new iTunesManager();
        private iTunesApp itunes;
        private List<MediaFileProjection> projections = new List<MediaFileProjection>();

        private iTunesManager()
        {
        }

        public static iTunesManager Instance
        {
            get { return iTunesManager.instance; }
            
        }

        private void ItunesQuittingHandler()
        {
            itunes = null;
        }

        
        public void Add(MediaFileProjection projection)
        {
            projections.Add(projection);
        }

        public void InitiateProjection(MediaFileProjection projection)
        {
            // Contains uses the projection's Equals. The entry is removed before importing, so a
            // second call for the same projection does nothing. It is removed even when
            // AppInstance is null and nothing is imported.
            if (projections.Contains(projection))
            {
                Remove(projection);
                if (AppInstance != null)
                {
                    
                    AppInstance.LibraryPlaylist.AddFile(projection.FileName);
                }
            }
        }

        private void Remove(MediaFileProjection projection)
        {
            projections.Remove(projection);
        }


    }
}
