/*
 * Singleton that starts an endlessly repeating scroll on a thumbnail along its longer side, by the
 * difference between width and height, and staggers successive thumbnails 3000 ms apart through a
 * running start time.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public class ThumbnailAnimator
  {
    public static ThumbnailAnimator Current 
    { 
      get { return current; } 
    }

    public void AnimateImage(FrameworkElement item)
    {
      // Example: Height 300 and Width 200 scroll Y by -100; square items, or those whose Width or
      // Height is NaN, get no animation and leave the start time unchanged.
      if (item.Height > item.Width)
      {
        new VerticalScrollingAnimation()
        {
          Target = item,
          ScrollChange = -GetScrollChange(item),
          StartTime = startTime,
          RepeatBehavior = RepeatBehavior.Forever
        }.Begin();
        startTime += pause;
      }
      else if (item.Width > item.Height)
      {
        new HorizontalScrollingAnimation()
        {
          Target = item,         
          ScrollChange = -GetScrollChange(item),
          StartTime = startTime,
          RepeatBehavior = RepeatBehavior.Forever
        }.Begin();
        startTime += pause;
      }
    }

    /// <summary>
    /// Gets the scroll change for the specified element that needs to be animated.
    /// </summary>
    private double GetScrollChange(FrameworkElement element)
    {
      double change = 0;
      if (element.Width < element.Height)
      {
        change = element.Height - element.Width;
      }
      else if (element.Width > element.Height)
      {
        change = element.Width - element.Height;
      }
      return change;
    }

    /// <summary>
    /// Accumulates across every call and is not reset.
    /// </summary>
    double startTime;
    double pause = 3000;

    #region singleton
    private ThumbnailAnimator() { }
    private static ThumbnailAnimator current = new ThumbnailAnimator();
    #endregion
  }
}
