/*
 * Supplies the fade-in key frames for DimLightAnimation: opacity 0 at time zero rising to 1 at 500
 * ms, the reverse of DimAnimation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public class LightAnimation : DimLightAnimation
  {
    DoubleKeyFrameCollection frames;
    protected override DoubleKeyFrameCollection Frames
    {
      get
      {
        // Built once and reused.
        if (frames == null)
        {
          frames = new DoubleKeyFrameCollection();
          frames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0))));
          frames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 500))));
        }
        return frames;
      }
    }
  }
}
