/*
 * Wraps an audio channel count so it can be compared, hashed and shown as text, with -1 reserved
 * as the marker for keeping the source's count. ToString(false) gives a display label and
 * ToString(true) the bare number; the bare form has no text for -1 and throws instead. Equality
 * and hashing use only the count.
 */
using CYDANO.Shared.Resources;
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class Channels
    {
        private int val;

        public Channels(int value)
        {
            this.val = value;
        }

        public Channels()
        {
        }

        public int Value { get { return this.val; } set { this.val = value; } }
        /// <summary>
        /// Compares with the shared SameAsSource instance, whose value is -1.
        /// </summary>
        public bool IsSameAsSource { get { return this.val == SameAsSource.Value; } }

        public string Name { get { return this.ToString(); } }

        public override string ToString()
        {
            return this.ToString(false);
        }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                if (this.IsSameAsSource)
                {
                    // Numeric mode has no text for the -1 marker, so it throws
                    // InvalidOperationException instead.
                    throw new InvalidOperationException("Can't case Channels to string");
                }
                else
                {
                    return this.val.ToString();
                }
            }
            else
            {
                // Counts 1, 2 and 6 get labels. For example, 4 falls to the default case and
                // becomes "4", while -1 becomes the localized SameAsSource text.
                switch (this.val)
                {
                    case 1: return "1 (Mono)";
                    case 2: return "2 (Stereo)";
                    case 6: return "6 (Dolby 5+1)";
                    default:
                        if (this.val != SameAsSource.Value)
                        {
                            return this.val.ToString();
                        }
                        else
                        {
                            return ResourcesHelper.SameAsSource;
                        }
                }
            }
        }

        public override int GetHashCode()
        {
            return this.val.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is Channels)
            {
                Channels target = (Channels)obj;
                // Only the count is compared, matching GetHashCode, so new Channels(2) equals
                // Stereo.
                return this.val == target.val;
            }
            else
            {
                return false;
            }
        }

        public static Channels SameAsSource = new Channels(-1);
        public static Channels Mono = new Channels(1);
        public static Channels Stereo = new Channels(2);
        public static Channels Dolby51 = new Channels(6);
    }
}
