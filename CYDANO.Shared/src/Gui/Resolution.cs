/*
 * Wraps an output frame size with an optional label, using -1 by -1 as the marker for keeping the
 * source size. Text comes as "WxH", with the label in brackets when present. Equality and hashing
 * ignore the label, which matters wherever a list of resolutions is searched with Equals.
 */
using CYDANO.Shared.Resources;
using System;

namespace CYDANO.Shared.Data.Gui
{
    public class Resolution
    {
        private int width;
        private int height;
        private string abbr;

        public Resolution(int width, int height, string abbr)
        {
            this.width = width;
            this.height = height;
            this.abbr = abbr;
        }

        public Resolution(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Resolution()
        {
        }

        public int Width { get { return this.width; } set { this.width = value; } }
        public int Height { get { return this.height; } set { this.height = value; } }
        public string Abbr { get { return this.abbr; } set { this.abbr = value; } }
        /// <summary>
        /// Checks the literal -1 values rather than the SameAsSource instance. Both must be -1, so
        /// -1x720 is an ordinary size.
        /// </summary>
        public bool IsSameAsSource { get { return this.Width == -1 && this.Height == -1; } }

        public string ToString(bool numericMode)
        {
            if (numericMode)
            {
                if (this.IsSameAsSource)
                {
                    // Numeric mode has no text for the marker, so it throws.
                    throw new InvalidOperationException("Can't cast Resolution to string");
                }
                else
                {
                    return string.Format("{0}x{1}", this.width, this.height);
                }
            }
            else
            {
                // For example, 1280x720 with Abbr "A" gives "1280x720 (A)", and without Abbr just
                // "1280x720".
                return this.IsSameAsSource ? ResourcesHelper.SameAsSource : (string.IsNullOrEmpty(this.abbr) ? string.Format("{0}x{1}", this.width, this.height) : string.Format("{0}x{1} ({2})", this.width, this.height, this.abbr));
            }
        }

        public override string ToString()
        {
            return this.ToString(false);
        }

        public string Name { get { return this.ToString(); } }
        public override int GetHashCode()
        {
            return this.width.GetHashCode() ^ this.height.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj is Resolution)
            {
                Resolution target = (Resolution)obj;
                // Abbr is not compared, so new Resolution(1280, 720, "A") equals new
                // Resolution(1280, 720).
                return this.width == target.width && this.height == target.height;
            }
            else
            {
                return false;
            }
        }

        public static Resolution SameAsSource = new Resolution(-1, -1);
    }
}
