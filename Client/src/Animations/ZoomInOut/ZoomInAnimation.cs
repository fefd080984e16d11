/*
 * Supplies the zoom-in key frames for the base class's scale animation, moving from StartValue at
 * 0 ms to EndValue at 500 ms.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations.ZoomInOut
{
    public class ZoomInAnimation : ZoomInOutAnimation
    {
        private DoubleKeyFrameCollection frames;

        protected override DoubleKeyFrameCollection Frames
        {
            get
            {
                // Built once on first read, so StartValue and EndValue must already be set when
                // the storyboard is first created.
                if (frames == null)
                {
                    frames = new DoubleKeyFrameCollection();
                    frames.Add(new SplineDoubleKeyFrame(StartValue, KeyTime.FromTimeSpan(new TimeSpan(0))));
                    frames.Add(new SplineDoubleKeyFrame(EndValue, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 500))));
                }

                return frames;
            }
        }
    }
}
