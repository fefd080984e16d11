/*
 * Carries the CMediaElement items that an event concerns.
 */
using System;

namespace Client.Data {
    public class CMediaElementEventsArgs : EventArgs {
        public CMediaElement[] AffectedItems { get; set; }
    }
}
