/*
 * Base for opacity fades. A subclass supplies the key frames, and Begin lazily builds one
 * storyboard holding one key-frame animation bound to the Target's Opacity. When the storyboard
 * finishes, AnimationCompleted is raised with this instance as sender.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public abstract class DimLightAnimation
  {
    protected abstract DoubleKeyFrameCollection Frames { get; }

    public event EventHandler AnimationCompleted;

    public void Begin()
    {
      CurrentStory.Begin();
    }

    public FrameworkElement Target { get; set; }

    Storyboard currentStory;
    protected Storyboard CurrentStory
    {
      get
      {
        if (currentStory == null)
        {
          // The storyboard is created on the first Begin and kept, so Target must be set before
          // that call; assigning another Target afterwards does not retarget it.
          currentStory = new Storyboard();
          currentStory.Children.Add(CurrentAnimation);
          currentStory.Completed += StoryCompletedHandler;
          Storyboard.SetTargetProperty(currentStory, new PropertyPath("Opacity"));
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
          // No delay: the fade starts as soon as the storyboard begins.
          currentAnimation.BeginTime = TimeSpan.FromMilliseconds(0);
          currentAnimation.KeyFrames = Frames;
        }
        return currentAnimation;
      }
    }
  }
}
