/*
 * Attached true/false properties mark one element as the braille dots line, one as the print line
 * and one as the translation bar, and setting a mark to true stores that element in a static
 * field. UpdateBrailleTranslationBar then joins the two lines' selection rectangles and moves and
 * sizes the bar so it spans them across. The fields are shared by every window in the process, so
 * the element marked last of each kind wins. Setting a mark back to false never forgets the stored
 * element.
 */
using System.Windows;
using BrailleAndTextViewer.Views.Controls;

namespace BrailleAndTextViewer.Views.Behaviors
{
    internal static class BrailleMessageBehavior
    {
        /// <summary>
        /// The default is false, so the change callback runs only when an element's value differs
        /// from false, which means that marking with true is what registers it.
        /// </summary>
        public static readonly DependencyProperty IsBrailleDotsControlProperty =
            DependencyProperty.RegisterAttached(
                "IsBrailleDotsControl",
                typeof(bool),
                typeof(BrailleMessageBehavior),
                new PropertyMetadata(false, OnIsBrailleDotsControlChanged));

        public static readonly DependencyProperty IsBrailleTextControlProperty =
            DependencyProperty.RegisterAttached(
                "IsBrailleTextControl",
                typeof(bool),
                typeof(BrailleMessageBehavior), 
                new PropertyMetadata(false, OnIsBrailleTextControlChanged));

        public static readonly DependencyProperty IsBrailleTranslationBarProperty =
            DependencyProperty.RegisterAttached(
                "IsBrailleTranslationBar",
                typeof(bool),
                typeof(BrailleMessageBehavior),
                new PropertyMetadata(false, OnIsBrailleTranslationBarChanged));

        /// <summary>
        /// Each field stays null until some element is marked; the dots and print fields may stay
        /// null, but without a bar UpdateBrailleTranslationBar does nothing.
        /// </summary>
        private static IBrailleMessageControl BrailleDotsControl = null;
        private static IBrailleMessageControl BrailleTextControl = null;
        private static IBrailleTranslationBar BrailleTranslationBar = null;

        public static bool GetIsBrailleDotsControl(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBrailleDotsControlProperty);
        }
        public static void SetIsBrailleDotsControl(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBrailleDotsControlProperty, value);
        }



        public static bool GetIsBrailleTextControl(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBrailleTextControlProperty);
        }
        public static void SetIsBrailleTextControl(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBrailleTextControlProperty, value);
        }



        public static bool GetIsBrailleTranslationBar(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBrailleTranslationBarProperty);
        }
        public static void SetIsBrailleTranslationBar(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBrailleTranslationBarProperty, value);
        }



        public static void UpdateBrailleTranslationBar()
        {
            if (BrailleTranslationBar == null)
            {
                return;
            }

            // A missing line counts as Rect.Empty, which Rect.Union ignores, so one line alone
            // still places the bar.
            Rect dotsRect = BrailleDotsControl?.GetSelectionRect() ?? Rect.Empty;
            Rect textRect = BrailleTextControl?.GetSelectionRect() ?? Rect.Empty;

            // Example: dots selection at left 10, width 40 and an empty print selection give a
            // union at left 10, width 40; with both empty the union stays empty.
            Rect translationRect = Rect.Union(dotsRect, textRect);

            // An empty union yields width 0 and left 0, which shrinks the bar to nothing at its
            // origin and does not hide it.
            double width = translationRect.IsEmpty ? 0d : translationRect.Width;

            double left = translationRect.IsEmpty ? 0d : translationRect.Left;

            // The vertical offset is always 0; only the horizontal place follows the selection.
            BrailleTranslationBar.SetPosition(left, 0d);
            BrailleTranslationBar.SetWidth(width);
        }

        private static void OnIsBrailleDotsControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // An element that does not implement IBrailleMessageControl is passed over even when
            // set to true.
            if (d is IBrailleMessageControl control && (bool)e.NewValue)
            {
                BrailleDotsControl = control;
            }
        }

        private static void OnIsBrailleTextControlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IBrailleMessageControl control && (bool)e.NewValue)
            {
                BrailleTextControl = control;
            }
        }

        private static void OnIsBrailleTranslationBarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is IBrailleTranslationBar translationBar && (bool)e.NewValue)
            {
                BrailleTranslationBar = translationBar;
            }
        }
    }
}
