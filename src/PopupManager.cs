using System.Windows;
using System.Windows.Controls;

namespace MyPaint
{
    /// <summary>
    /// Helpers for content hosted inside a PopupContainer.
    /// </summary>
    public static class PopupManager
    {
        /// <summary>
        /// Closes the popup that this view is contained within
        /// </summary>
        public static void CloseMeAsPopup(this FrameworkElement popupContent)
        {
            // The content is contained within a grid, which
            // is contained in a grid, which is contained within
            // another grid, which is contained within a popup.
            // Essentially:
            //  Grid (closePopupElementHolder)
            //      Grid
            //          Grid
            //              PopupContentElement (baseContentControl)
            //      PopupContainer
            var closePopupElementHolder = popupContent.Parent as Grid;
            // Each step stops silently on a type mismatch. Any change to the wrapping layout
            // leaves the popup open, with no error raised.
            if (closePopupElementHolder != null)
            {
                var parentGrid = closePopupElementHolder.Parent as Grid;
                if (parentGrid != null)
                {
                    var outerGrid = parentGrid.Parent as Grid;
                    if (outerGrid != null)
                    {
                        // Exactly three Grid levels must sit between the content and the
                        // container. Any other depth finds no PopupContainer.
                        var referencedPopup = outerGrid.Parent as PopupContainer;
                        if (referencedPopup != null)
                        {                            
                            referencedPopup.Close();                            
                        }
                    }
                }
            }
        }
    }
}
