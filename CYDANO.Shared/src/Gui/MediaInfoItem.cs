/*
 * Holds one name/value line of media information with an indent offset and a bold flag. Every
 * overload funnels into the four-argument constructor, filling in offset 0 and bold false unless
 * given. Numeric values are turned into text with ToString.
 */
namespace CYDANO.Shared.Data.Gui
{
    public class MediaInfoItem
    {
        private string name;
        private string val;
        private int hOffset;
        private bool bold;

        public MediaInfoItem(string name, string val, int hOffset, bool bold)
        {
            this.name = name;
            this.val = val;
            this.hOffset = hOffset;
            this.bold = bold;
        }

        public MediaInfoItem(string name, int val, bool bold) : this(name, val.ToString(), 0, bold) { }
        /// <summary>
        /// A name with no value is bold by default, unlike the (name, bool) overload, which takes
        /// bold explicitly.
        /// </summary>
        public MediaInfoItem(string name) : this(name, null, 0, true) { }
        public MediaInfoItem(string name, string val, int hOffset) : this(name, val, hOffset, false) { }
        public MediaInfoItem(string name, string val, bool bold) : this(name, val, 0, bold) { }
        public MediaInfoItem(string name, bool bold) : this(name, null, 0, bold) { }
        public MediaInfoItem(string name, string val) : this(name, val, 0, false) { }
        /// <summary>
        /// For example, ("Width", 1280) picks this overload and stores "1280", not bold, at offset
        /// 0.
        /// </summary>
        public MediaInfoItem(string name, int val) : this(name, val.ToString(), 0, false) { }
        public MediaInfoItem(string name, long val) : this(name, val.ToString(), 0, false) { }
        public MediaInfoItem(string name, uint val) : this(name, val.ToString(), 0, false) { }
        public MediaInfoItem()
        {
        }

        public string Name { get { return this.name; } set { this.name = value; } }
        public string Val { get { return this.val; } set { this.val = value; } }
        public int HOffset { get { return this.hOffset; } set { this.hOffset = value; } }
        public bool Bold { get { return this.bold; } set { this.bold = value; } }
    }
}
