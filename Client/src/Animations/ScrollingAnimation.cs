/*
 * Base for the thumbnail scrolling animations: it holds the settings and builds one key-frame
 * animation whose frames glide a value out to ScrollChange and back, while each subclass decides
 * which transform property its storyboard drives. Begin triggers lazy construction of the
 * storyboard, this animation and the frame list, each built once per instance, so every setting
 * must be assigned before Begin is called.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public abstract class ScrollingAnimation
  {
    DoubleAnimationUsingKeyFrames currentAnimation;
    DoubleKeyFrameCollection frames;

    protected abstract Storyboard CurrentStory { get; }

    /// <summary>
    /// Begins this animation.
    /// </summary>
    public void Begin()
    {
      CurrentStory.Begin();
    }

    /// <summary>
    /// Gets or sets the amount scrolling should be done in pixels.
    /// </summary>
    [DefaultValue(10d)]
    public double ScrollChange { get; set; }

    /// <summary>
    /// Gets or sets the target.
    /// </summary>
    /// <value>The target.</value>
    public FrameworkElement Target { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether animation should play back in reverse order after reaching target.
    /// </summary>
    /// <value><c>true</c> if the animation should play back in reverse; otherwise, <c>false</c>.</value>
    public bool AutoReverse { get; set; }

    /// <summary>
    /// Gets or sets animation start time or when the animation should begin running in milliseconds.
    /// </summary>
    public double StartTime { get; set; }

    /// <summary>
    /// Read by the subclass storyboards when they are first built; ThumbnailAnimator passes Forever
    /// so the glide cycle keeps looping.
    /// </summary>
    public RepeatBehavior RepeatBehavior { get; set; }

    protected DoubleAnimationUsingKeyFrames CurrentAnimation
    {
      get
      {
        if (currentAnimation == null)
        {
          currentAnimation = new DoubleAnimationUsingKeyFrames();
          // StartTime is taken in milliseconds; ThumbnailAnimator raises it by 3000 for each item
          // so successive thumbnails start staggered.
          currentAnimation.BeginTime = TimeSpan.FromMilliseconds(StartTime);
          currentAnimation.KeyFrames = Frames;
        }
        return currentAnimation;
      }
    }

    protected DoubleKeyFrameCollection Frames
    {
      get
      {
        if (frames == null)
        {
          // Values are computed from ScrollChange at first read, so changing ScrollChange
          // afterwards does not alter the frames.
          frames = new DoubleKeyFrameCollection();
          // Holds at 0 for the first 2000 ms; each following step covers a shrinking fraction of
          // the remaining distance, easing out to ScrollChange at 3500 ms.
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 2000)), Value = 0d });
          // Example with ScrollChange -100: -50 at 2300 ms, then -75, -88, -94, -97, -99, reaching
          // -100 at 3500 ms.
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 2300)), Value = ScrollChange * .5 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 2500)), Value = ScrollChange * .75 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 2700)), Value = ScrollChange * .88 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 2900)), Value = ScrollChange * .94 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 3100)), Value = ScrollChange * .97 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 3300)), Value = ScrollChange * .99 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 3500)), Value = ScrollChange });
          // Stays at ScrollChange from 3500 to 6500 ms, then eases back toward 0, roughly halving
          // the remaining offset at each step.
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 6500)), Value = ScrollChange });
          // Example with ScrollChange -100: -50 at 6700 ms, then -25, -12, -6, -3, -1, and 0 at
          // the last frame, 7900 ms.
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 6700)), Value = ScrollChange * .5 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 6900)), Value = ScrollChange * .25 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 7100)), Value = ScrollChange * .12 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 7300)), Value = ScrollChange * .06 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 7500)), Value = ScrollChange * .03 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 7700)), Value = ScrollChange * .01 });
          frames.Add(new SplineDoubleKeyFrame() { KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 7900)), Value = 0d });
        }
        return frames;       
      }
    }
  }
}
