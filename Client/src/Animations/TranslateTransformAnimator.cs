/*
 * Singleton that slides an element from one offset to another along one axis over a given number
 * of milliseconds, then runs an optional callback. Each move clones a storyboard template from
 * application resources, points it at the element, appends a start and an end key frame to the
 * clone's first child and begins it, so every call gets its own storyboard and the templates stay
 * unchanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public class TranslateTransformAnimator
  {
    public enum Direction
    {
      Horizontal,
      Vertical
    }

    public static TranslateTransformAnimator Current 
    { 
      get { return current; } 
    }

    /// <summary>
    /// Example: Vertical, destination 0, original 200, duration 300 moves from 200 to 0 over 300
    /// ms; any direction other than Vertical takes the horizontal path.
    /// </summary>
    public void MoveObject(FrameworkElement element, Direction direction, double destinationValue, 
      double originalValue, int duration, Action actionAfterCompleted)
    {
      if (direction == Direction.Vertical)
        BeginVerticalAnimation(element, destinationValue, originalValue, duration, actionAfterCompleted);
      else
        BeginHorizontalAnimation(element, destinationValue, originalValue, duration, actionAfterCompleted);
    }

    private void SetTransform(FrameworkElement element)
    {
      // Replaces any RenderTransform that is not a TranslateTransform, including a TransformGroup,
      // so transforms set by other animators are discarded.
      if (element.RenderTransform == null || !(element.RenderTransform is TranslateTransform))
        element.RenderTransform = new TranslateTransform();
    }

    private void BeginVerticalAnimation(FrameworkElement element, double destinationValue,
      double originalValue, int duration, Action actionAfterCompleted)
    {
      BeginAnimation(VerticalAnimation, element, destinationValue, originalValue, duration, actionAfterCompleted);
    }

    private void BeginHorizontalAnimation(FrameworkElement element, double destinationValue,
      double originalValue, int duration, Action actionAfterCompleted)
    {
      BeginAnimation(HorizontalAnimation, element, destinationValue, originalValue, duration, actionAfterCompleted);
    }

    private void BeginAnimation(Storyboard animation, FrameworkElement element, double destinationValue, 
      double originalValue, int duration, Action actionAfterCompleted)
    {
      SetTransform(element);
      Storyboard.SetTarget(animation, element);
      AddFrame(animation, originalValue, new TimeSpan(0, 0, 0));
      AddFrame(animation, destinationValue, new TimeSpan(0, 0, 0, 0, duration));
      if (actionAfterCompleted != null)
      {
        animation.Completed += delegate(object sender, EventArgs args)
        {
          actionAfterCompleted();
        };
      }
      animation.Begin();
    }

    /// <summary>
    /// The storyboard's first child must be a DoubleAnimationUsingKeyFrames; frames are appended to
    /// any the template already holds.
    /// </summary>
    private void AddFrame(Storyboard story, double value, TimeSpan keyTime)
    {
      (story.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames.Add(new SplineDoubleKeyFrame(value, KeyTime.FromTimeSpan(keyTime)));
    }

    private Storyboard VerticalAnimation
    {
      // Application resources must hold a Storyboard under this key.
      get { return (Application.Current.Resources["TranslateVerticalStory"] as Storyboard).Clone(); }
    }

    private Storyboard HorizontalAnimation
    {
      get { return (Application.Current.Resources["TranslateHorizontalStory"] as Storyboard).Clone(); }
    }

    #region singleton
    private TranslateTransformAnimator() { }
    private static TranslateTransformAnimator current = new TranslateTransformAnimator();
    #endregion
  }
}
