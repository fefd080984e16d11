/*
 * Lets XmlSerializer store a history list under a "HistoryItems" root element; the second
 * constructor copies the given items in order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Client.Data {
    [XmlRootAttribute("HistoryItems")]
    public class HistoryCollection : List<HistoryItem> {
        public HistoryCollection()
        {
        }
        public HistoryCollection(List<HistoryItem> items) {
            AddRange(items);
        }
    }
}
