/*
 * A list of Profile objects whose XmlSerializer form uses a root element named Profiles.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CYDANO.Shared.Data.Gui
{
    [XmlRoot("Profiles")]
    public class ProfileCollection : List<Profile>
    {
        public ProfileCollection()
        {
        }

        public ProfileCollection(IEnumerable<Profile> profiles)
        {
            this.AddRange(profiles);
        }
    }
}
