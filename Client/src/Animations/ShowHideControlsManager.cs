/*
 * Shows or hides a control with a fade: ShowAnimated makes it visible at zero opacity and fades it
 * in, while HideAnimated fades it out and then collapses it. Each runs its optional callback when
 * its fade ends, and the callback invoked is whichever was stored last for that kind of call.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Animations
{
  public class ShowHideControlsManager
  {
    Action actionToPerformAfterLighted;
    Action actionToPerformAfterDimmed;
    public void ShowAnimated(Action actionToPerformAfterLighted, FrameworkElement control)
    {
      this.actionToPerformAfterLighted = actionToPerformAfterLighted;
      // Opacity goes to 0 before the control becomes visible so it does not appear at full opacity
      // before the fade-in's first frame.
      control.Opacity = 0;
      control.Visibility = Visibility.Visible;
      DimLightAnimator animator = new DimLightAnimator();
      animator.LightAnimationCompleted += LightAnimationCompletedHandler;
      animator.Light(control);
    }

    private void LightAnimationCompletedHandler(object sender, EventArgs e)
    {
      if (actionToPerformAfterLighted != null)
        actionToPerformAfterLighted();
    }

    public void HideAnimated(Action actionToPerformAfterDimmed, FrameworkElement control)
    {
      this.actionToPerformAfterDimmed = actionToPerformAfterDimmed;
      DimLightAnimator animator = new DimLightAnimator();
      animator.DimAnimationCompleted += DimAnimationCompletedHandler;
      animator.Dim(control);
    }

    private void DimAnimationCompletedHandler(object sender, EventArgs e)
    {
      (sender as FrameworkElement).Visibility = Visibility.Collapsed;
      if (actionToPerformAfterDimmed != null)
        actionToPerformAfterDimmed();
    }
  }
}
