using System;
using System.Windows;
using Client.Animations;

namespace Client.Animations.TileEffects
{
  /// <summary>
  /// Each call creates its own animation, so taps on different tiles can overlap.
  /// </summary>
  public class TapInOutAnimator
  {
    /// <summary>
    /// Occurs when the TapIn animation is completed.
    /// </summary>
    public event EventHandler TapInAnimationCompleted;

    /// <summary>
    /// Occurs when the TapOut animation is completed.
    /// </summary>
    public event EventHandler TapOutAnimationCompleted;

    /// <summary>
    /// Animates the specified item to TapIn.
    /// </summary>
    /// <param name="item">The item to animate.</param>
    public void AnimateTapIn(FrameworkElement item)
    {
      // Target is assigned before Begin because the setter installs the skew transform that the
      // storyboard path needs.
      TapInAnimation animation = new TapInAnimation();
      animation.Target = item;
      animation.AnimationCompleted += TapInAnimationCompletedHandler;
      animation.Begin();
    }

    /// <summary>
    /// Raises the <see cref="TapInAnimationCompleted"/> event.
    /// </summary>
    /// <param name="sender">The object that raising the event.</param>
    private void OnTapInAnimationCompleted(object sender)
    {
      if (TapInAnimationCompleted != null)
        TapInAnimationCompleted(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Raises the <see cref="TapOutAnimationCompleted"/> event.
    /// </summary>
    /// <param name="sender">The object that raising the event.</param>
    private void OnTapOutAnimationCompleted(object sender)
    {
      if (TapOutAnimationCompleted != null)
        TapOutAnimationCompleted(sender, EventArgs.Empty);
    }

    /// <summary>
    /// The event sender is the tile element rather than the animation object.
    /// </summary>
    private void TapInAnimationCompletedHandler(object sender, EventArgs e)
    {
      OnTapInAnimationCompleted((sender as TapInAnimation).Target);
    }

    /// <summary>
    /// Animates the specified item to Tap Out.
    /// </summary>
    /// <param name="item">The item to animate.</param>
    public void AnimateTapOut(FrameworkElement item)
    {
      TapOutAnimation animation = new TapOutAnimation();
      animation.Target = item;
      animation.AnimationCompleted += TapOutAnimationCompletedHandler;
      animation.Begin();
    }

    /// <summary>
    /// As with tapping in, the element is passed on as the sender.
    /// </summary>
    private void TapOutAnimationCompletedHandler(object sender, EventArgs e)
    {
      OnTapOutAnimationCompleted((sender as TapOutAnimation).Target);
    }
  }
}
