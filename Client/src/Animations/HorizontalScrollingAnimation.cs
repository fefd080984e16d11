/*
 * Plays the shared scrolling key frames on the X offset of a TranslateTransform, for items wider
 * than tall.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace Client.Animations
{
  public class HorizontalScrollingAnimation : ScrollingAnimation
  {
    Storyboard currentStory;
    protected override Storyboard CurrentStory
    {
      get
      {
        if (currentStory == null)
        {
          currentStory = new Storyboard();
          // Copied only when the storyboard is first built, so set these before Begin.
          currentStory.AutoReverse = AutoReverse;
          currentStory.RepeatBehavior = RepeatBehavior;
          currentStory.Children.Add(CurrentAnimation);
          // The target's RenderTransform must already be a TransformGroup whose first child is a
          // TranslateTransform; nothing here creates it.
          Storyboard.SetTargetProperty(currentStory, new PropertyPath("(UIElement.RenderTransform).(TransformGroup.Children)[0].(TranslateTransform.X)"));
          Storyboard.SetTarget(currentStory, Target);
        }
        return currentStory;
      }
    }
  }
}
