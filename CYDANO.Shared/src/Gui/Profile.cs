/*
 * Names a saved set of conversion settings, with a description and a flag marking it as
 * user-created. A Profile whose name, description and settings are all null counts as empty and
 * displays as the prompt for adding a new one.
 */
namespace CYDANO.Shared.Data.Gui
{
    public class Profile
    {
        private string name;
        private string description;
        private ConvertationSettings convertationSettings;
        private bool userProfile;

        public Profile(string name, string description, ConvertationSettings convertationSettings, bool userProfile)
        {
            this.name = name;
            this.description = description;
            this.convertationSettings = convertationSettings;
            this.userProfile = userProfile;
        }

        public Profile()
        {
        }

        public string Name { get { return this.name; } set { this.name = value; } }
        public string Description { get { return this.description; } set { this.description = value; } }
        public ConvertationSettings ConvertationSettings { get { return this.convertationSettings; } set { this.convertationSettings = value; } }
        public bool UserProfile { get { return this.userProfile; } set { this.userProfile = value; } }
        /// <summary>
        /// UserProfile is ignored, so new Profile() and any profile whose three references are null
        /// both report empty.
        /// </summary>
        public bool IsEmpty { get { return this.name == null && this.description == null && this.convertationSettings == null; } }
        public override string ToString()
        {
            // Only a null name gives the prompt; an empty-string name displays as empty text.
            return this.name != null ? this.name : "[Add new profile]";
        }
    }
}
