/*
 * Hosts a 640 by 390 FinishedDialog inside the DialogBase frame. Four tiles are animated in when
 * the dialog is shown, and animated out before the base close handler runs when OK is clicked. The
 * Dialog property builds the inner dialog on first read and caches it.
 */
using Client.Animations;
using System;
using System.Windows;
namespace Client.Controls
{
    public class FinishedDialogUI : DialogBase
    {
        private FinishedDialog dialog;
        public FinishedDialogUI()
        {
            // Reading Dialog here creates the inner dialog and wires OkClick during construction,
            // before any DialogShown event can fire.
            UserElementChild = Dialog;
            DialogShown += DialogShownHandler;
        }
        private void DialogShownHandler(object sender, EventArgs e)
        {
            new ShowHideControlsManager().ShowAnimated(null, Dialog.fascebookTile);
            new ShowHideControlsManager().ShowAnimated(null, Dialog.twitterTile);
            new ShowHideControlsManager().ShowAnimated(null, Dialog.gPlusTile);
            new ShowHideControlsManager().ShowAnimated(null, Dialog.youtubeTile);
        }
        private FinishedDialog Dialog
        {
            get
            {
               
                // Creating only when null keeps a single instance, so OkClickHandler is subscribed
                // once, not on every read.
                if (dialog == null)
                {
                    dialog = new FinishedDialog();
                    dialog.OkClick += OkClickHandler;
                    dialog.Width = 640;
                    dialog.Height = 390;
                }
                return dialog;
            }
        }
        private void OkClickHandler(object sender, RoutedEventArgs e)
        {
            new ShowHideControlsManager().HideAnimated(null, Dialog.fascebookTile);
            new ShowHideControlsManager().HideAnimated(null, Dialog.twitterTile);
            new ShowHideControlsManager().HideAnimated(null, Dialog.gPlusTile);
            new ShowHideControlsManager().HideAnimated(null, Dialog.youtubeTile);
            // The hide animations are started first, then closing goes through the base handler
            // with the original sender and arguments.
            CloseClickHandler(sender, e);
        }
    }
}
