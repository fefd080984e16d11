/*
 * An adorner attached to a given element; its rendering only calls the base Adorner
 * implementation, so it draws nothing of its own.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Ink;
using Client.Animations;

namespace Client.Controls.Selection
{
    public class Selector : Adorner
    {
        public Selector(UIElement element)
            : base(element)
        {         
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }
    }
}
