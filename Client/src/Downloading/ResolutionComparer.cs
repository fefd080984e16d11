/*
 * Compares resolutions by pixel width to pick the largest or the closest match from a set offered
 * for download. One shared instance is reached through Current, and widths come from a fixed table
 * of five resolutions, so any other value, Unknown included, throws KeyNotFoundException once it
 * reaches a lookup.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Resolution = MovieFinder.ExtendedFinder.Resolution;

namespace Client.Downloading
{
    public class ResolutionComparer
    {
        // Implement this with the singleton pattern
        private static ResolutionComparer current = new ResolutionComparer();
        private ResolutionComparer() { }
        public static ResolutionComparer Current { get { return current; } }

        /// <summary>
        /// Builds a new dictionary on each read, so a loop reads it twice per item.
        /// </summary>
        private Dictionary<Resolution, double> WidthsTable
        {
            get
            {
                return new Dictionary<Resolution, double>() 
                {
                    { Resolution.p720, 1280 }, 
                    { Resolution.p1080, 1920 }, 
                    { Resolution.p240, 400 },
                    { Resolution.p360, 640 },
                    { Resolution.p480, 854 }
                };
            }
        }

        /// <summary>
        /// Starts from p240, the narrowest entry, so an empty array returns p240; offers p360 and
        /// p720 give 640 then 1280, ending at p720.
        /// </summary>
        public Resolution GetLargestResolution(Resolution[] availableResolutions) {
            Resolution largestResolution = Resolution.p240;
            foreach (Resolution res in availableResolutions) {
                if (WidthsTable[res] > WidthsTable[largestResolution]) {
                    largestResolution = res;
                }
            }

            return largestResolution;
        }

        /// <summary>
        /// An exact match wins first, and Unknown as preference returns Unknown before any width
        /// lookup.
        /// </summary>
        public Resolution GetNearestResolution(Resolution preferredResolution, Resolution[] availableResolutions) {
            if (availableResolutions.Contains(preferredResolution)) {
                return preferredResolution;
            }

            if (preferredResolution == Resolution.Unknown) {
                return preferredResolution;
            }

            var nearestResolution = Resolution.Unknown;

            double preferredWidth = WidthsTable[preferredResolution];
            double nearestDifference = 0;

            double newdifference;
            foreach (Resolution awailableResolution in availableResolutions) {
                newdifference = GetNewDifference(preferredWidth, WidthsTable[awailableResolution]);
                // A zero difference could only come from an exact match, already returned above,
                // so zero serves as the "nothing chosen yet" mark; the strict comparison keeps the
                // first of two equally close entries.
                if (nearestDifference == 0 || newdifference < nearestDifference) {
                    nearestDifference = newdifference;
                    nearestResolution = awailableResolution;
                }
            }

            return nearestResolution;
        }

        private double GetNewDifference(double desiredWidth, double width) {
            if (width > desiredWidth) {
                return width - desiredWidth;
            } else {
                return desiredWidth - width;
            }
        }
    }
}
