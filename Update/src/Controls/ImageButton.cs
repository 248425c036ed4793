/*
 * Button subclass that adds three brush properties for its normal, active and pressed backgrounds,
 * registered as dependency properties so they can be set in XAML, styled and bound. The class
 * draws nothing itself; the brushes take effect only where a style or template reads them.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace Update.Controls
{
    public class ImageButton : Button
    {
        #region dependency property

        /// <summary>
        /// Registered without metadata, so each property defaults to null and a change triggers no
        /// layout or render on its own.
        /// </summary>
        public static readonly DependencyProperty ActiveBackgroundImageProperty = DependencyProperty.Register("ActiveBackgroundImage", typeof(Brush), typeof(ImageButton));
        public static readonly DependencyProperty NormalBackgroundImageProperty = DependencyProperty.Register("NormalBackgroundImage", typeof(Brush), typeof(ImageButton));
        public static readonly DependencyProperty PressedBackgroundImageProperty = DependencyProperty.Register("PressedBackgroundImage", typeof(Brush), typeof(ImageButton));

        #endregion dependency property

        #region clr properties

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue; XAML and bindings go straight to
        /// the dependency property, so logic added here would be skipped.
        /// </summary>
        public Brush ActiveBackgroundImage
        {
            get
            {
                return (Brush)GetValue(ActiveBackgroundImageProperty);
            }
            set
            {
                SetValue(ActiveBackgroundImageProperty, value);
            }
        }

        public Brush NormalBackgroundImage
        {
            get
            {
                return (Brush)GetValue(NormalBackgroundImageProperty);
            }
            set
            {
                SetValue(NormalBackgroundImageProperty, value);
            }
        }

        public Brush PressedBackgroundImage
        {
            get
            {
                return  (Brush)GetValue(PressedBackgroundImageProperty);
            }
            set
            {
                SetValue(PressedBackgroundImageProperty, value);
            }
        }

        #endregion clr properties
    }
}
