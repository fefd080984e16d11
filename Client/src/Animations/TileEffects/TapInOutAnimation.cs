/*
 * Base for the tile tap effects. A subclass supplies key frames, and Begin plays them on the
 * AngleX of a SkewTransform inside the Target's RenderTransform, raising AnimationCompleted with
 * this instance as sender when done. Setting Target prepares the transform; the storyboard is
 * built lazily on the first Begin.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Animations.TileEffects
{
  public abstract class TapInOutAnimation
  {
    protected abstract DoubleKeyFrameCollection Frames { get; }

    public event EventHandler AnimationCompleted;

    public void Begin()
    {
      CurrentStory.Begin();
    }

    FrameworkElement target;
    public FrameworkElement Target
    {
      get { return target; }
      set
      {
        target = value;
        // The transform must exist before Begin because the storyboard's property path resolves
        // through it.
        AddTransforms();
      }
    }

    void AddTransforms()
    {
      // An existing TransformGroup is kept untouched, so its first child must already be a
      // SkewTransform for the path to resolve; any other transform is replaced by a group holding
      // only a SkewTransform.
      if (Target.RenderTransform == null || !(Target.RenderTransform is TransformGroup))
      {
        TransformGroup group = new TransformGroup();
        group.Children.Add(new SkewTransform());
        Target.RenderTransform = group;
      }
    }

    Storyboard currentStory;
    protected Storyboard CurrentStory
    {
      get
      {
        if (currentStory == null)
        {
          currentStory = new Storyboard();
          currentStory.Children.Add(CurrentAnimation);
          currentStory.Completed += StoryCompletedHandler;
          Storyboard.SetTargetProperty(currentStory, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(SkewTransform.AngleX)"));
          Storyboard.SetTarget(currentStory, Target);
        }
        return currentStory;
      }
    }

    private void StoryCompletedHandler(object sender, EventArgs e)
    {
      OnAnimationCompleted();
    }

    private void OnAnimationCompleted()
    {
      if (AnimationCompleted != null)
        AnimationCompleted(this, EventArgs.Empty);
    }

    DoubleAnimationUsingKeyFrames currentAnimation;
    protected DoubleAnimationUsingKeyFrames CurrentAnimation
    {
      get
      {
        if (currentAnimation == null)
        {
          currentAnimation = new DoubleAnimationUsingKeyFrames();
          currentAnimation.BeginTime = TimeSpan.FromMilliseconds(0);
          currentAnimation.KeyFrames = Frames;
        }
        return currentAnimation;
      }
    }
  }
}
