/*
 * Supplies the tap-in key frames for TapInOutAnimation: skew AngleX from 0 to 10 degrees over 100
 * ms, which TapOutAnimation reverses.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations.TileEffects
{
  public class TapInAnimation : TapInOutAnimation
  {
    DoubleKeyFrameCollection frames;
    protected override DoubleKeyFrameCollection Frames
    {
      get
      {
        // Built once per instance and reused.
        if (frames == null)
        {
          frames = new DoubleKeyFrameCollection();
          frames.Add(new SplineDoubleKeyFrame(0, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0))));
          frames.Add(new SplineDoubleKeyFrame(10, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 100))));
        }
        return frames;
      }
    }
  }
}
