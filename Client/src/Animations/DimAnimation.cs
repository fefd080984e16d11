/*
 * Supplies the fade-out key frames for DimLightAnimation: opacity 1 at time zero falling to 0 at
 * 500 ms, played against the target's Opacity.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  /// <summary>
  /// Animation for opacity that starts at 100% and gradually decreases to 0.
  /// </summary>
  public class DimAnimation : DimLightAnimation
  {
    DoubleKeyFrameCollection frames;
    protected override DoubleKeyFrameCollection Frames
    {
      get
      {
        // Built on the first read and reused by later reads of this instance.
        if (frames == null)
        {
          frames = new DoubleKeyFrameCollection();
          frames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0))));
          frames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 500))));
        }
        return frames;
      }
    }
  }
}
