using System;
using System.Windows;

namespace Client.Animations
{
  /// <summary>
  /// Each call starts a new fade, so several elements can fade at once and each raises its own
  /// completion event.
  /// </summary>
  public class DimLightAnimator
  {
    /// <summary>
    /// Occurs when the Dim animation is completed.
    /// </summary>
    public event EventHandler DimAnimationCompleted;

    /// <summary>
    /// Occurs when the Light animation is completed.
    /// </summary>
    public event EventHandler LightAnimationCompleted;
    
    /// <summary>
    /// Animates the specified item to disappear.
    /// </summary>
    /// <param name="item">The item to to animate to disappear.</param>
    public void Dim(FrameworkElement item)
    {
      DimAnimation animation = new DimAnimation();
      animation.Target = item;
      animation.AnimationCompleted += DimAnimationCompletedHandler;
      animation.Begin();
    }

    /// <summary>
    /// Animates the specified item to appear.
    /// </summary>
    /// <param name="item">The item to animate to appear.</param>
    public void Light(FrameworkElement item)
    {
      LightAnimation animation = new LightAnimation();
      animation.Target = item;
      animation.AnimationCompleted += LightAnimationCompletedHandler;
      animation.Begin();
    }

    /// <summary>
    /// Raises the <see cref="DimAnimationCompleted"/> event.
    /// </summary>
    /// <param name="sender">The object that raising the event.</param>
    private void OnDimAnimationCompleted(object sender)
    {
      if (DimAnimationCompleted != null)
        DimAnimationCompleted(sender, EventArgs.Empty);
    }

    /// <summary>
    /// Raises the <see cref="LightAnimationCompleted"/> event.
    /// </summary>
    /// <param name="sender">The object that raising the event.</param>
    private void OnLightAnimationCompleted(object sender)
    {
      if (LightAnimationCompleted != null)
        LightAnimationCompleted(sender, EventArgs.Empty);
    }

    /// <summary>
    /// The event sender is the faded element, not the animation, so handlers can act on the element
    /// directly.
    /// </summary>
    private void DimAnimationCompletedHandler(object sender, EventArgs e)
    {
      OnDimAnimationCompleted((sender as DimAnimation).Target);
    }

    /// <summary>
    /// As with dimming, the sender passed on is the element that appeared.
    /// </summary>
    private void LightAnimationCompletedHandler(object sender, EventArgs e)
    {
      OnLightAnimationCompleted((sender as LightAnimation).Target);
    }
  }
}
