/*
 * Scales a FrameworkElement uniformly by animating ScaleX and ScaleY of its ScaleTransform through
 * one lazily built Storyboard. Subclasses supply the key frames through Frames, and both axis
 * animations are given that one collection, so the two axes move together. The caller sets Target,
 * StartValue and EndValue, subscribes to AnimationCompleted, then calls Begin, which builds the
 * storyboard on first use and starts it. When the storyboard completes, AnimationCompleted is
 * raised with this animation object as sender.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Client.Animations.ZoomInOut
{
    public abstract class ZoomInOutAnimation
    {
        #region Properties
        /// <summary>
        /// Subclasses build this from StartValue and EndValue; it is read when CurrentAnimationX
        /// and CurrentAnimationY are first created, so those values must be in place before Begin.
        /// </summary>
        protected abstract DoubleKeyFrameCollection Frames { get; }
        
        private event EventHandler animationCompleted;

        public event EventHandler AnimationCompleted
        {
            add { animationCompleted += value; }
            remove { animationCompleted -= value; }
        }
        #endregion
        #region Public methods
        public void Begin()
        {
            CurrentStory.Begin();
        }
        #endregion
        #region Private properties
        private FrameworkElement target;
        private Storyboard currentStory;
        private DoubleAnimationUsingKeyFrames currentAnimationX;
        private DoubleAnimationUsingKeyFrames currentAnimationY;
        
        public FrameworkElement Target
        {
            get { return target; }
            set 
            { 
                target = value;
                // Target's RenderTransform must be a TransformGroup, otherwise AdjustCenters
                // throws NullReferenceException, as it also does for a null value.
                AdjustCenters();
            }
        }

        private void AdjustCenters()
        {
            ScaleTransform scaleTransform = (Target.RenderTransform as TransformGroup).Children[0] as ScaleTransform;
        }
        
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        
        private string PropertyPathToAnimateX
        {
            get
            {
                // Walks RenderTransform, then the TransformGroup's first child, then ScaleX, the
                // same layout the Target setter and ZoomInOutAnimator assume.
                return "(FrameworkElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleX)";
            }
        }
        
        private string PropertyPathToAnimateY
        {
            get
            {
                return "(FrameworkElement.RenderTransform).(TransformGroup.Children)[0].(ScaleTransform.ScaleY)";
            }
        }
        
        /// <summary>
        /// Created once and reused by every Begin; the target is bound at creation, so changing
        /// Target after the first Begin doesn't retarget the animations.
        /// </summary>
        protected Storyboard CurrentStory
        {
            get
            {
                if (currentStory == null)
                {
                    currentStory = new Storyboard();
                    currentStory.Children.Add(CurrentAnimationX);
                    currentStory.Children.Add(CurrentAnimationY);

                    // Wired once here, so repeated Begin calls don't stack handlers.
                    currentStory.Completed += new EventHandler(StoryCompletedHandler);

                    Storyboard.SetTargetProperty(CurrentAnimationX, new PropertyPath(PropertyPathToAnimateX));
                    Storyboard.SetTarget(CurrentAnimationX, Target);

                    Storyboard.SetTargetProperty(CurrentAnimationY, new PropertyPath(PropertyPathToAnimateY));
                    Storyboard.SetTarget(CurrentAnimationY, Target);
                }
                return currentStory;
            }
        }
        #endregion
        #region Event handlers
        private void StoryCompletedHandler(object sender, EventArgs e)
        {
            OnAnimationCompleted();
        }
        #endregion
        #region Support routines
        /// <summary>
        /// Passes this animation rather than the storyboard's clock as sender, which
        /// ZoomInOutAnimator relies on to read Target back.
        /// </summary>
        private void OnAnimationCompleted()
        {
            if (animationCompleted != null)
            {
                animationCompleted.Invoke(this, EventArgs.Empty);
            }
        }
        
        protected DoubleAnimationUsingKeyFrames CurrentAnimationX
        {
            get
            {
                if (currentAnimationX == null)
                {
                    currentAnimationX = new DoubleAnimationUsingKeyFrames();
                    // Zero offset keeps both axis animations in step inside the storyboard.
                    currentAnimationX.BeginTime = TimeSpan.FromMilliseconds(0);
                    currentAnimationX.KeyFrames = Frames;
                }
                return currentAnimationX;
            }
        }
        
        protected DoubleAnimationUsingKeyFrames CurrentAnimationY
        {
            get
            {
                if (currentAnimationY == null)
                {
                    currentAnimationY = new DoubleAnimationUsingKeyFrames();
                    currentAnimationY.BeginTime = TimeSpan.FromMilliseconds(0);
                    currentAnimationY.KeyFrames = Frames;
                }
                return currentAnimationY;
            }
        }
        #endregion
    }
}
