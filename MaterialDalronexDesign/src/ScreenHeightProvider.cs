/*
 * A XAML markup extension that returns the primary screen height multiplied by Ratio, evaluated
 * when the markup value is provided.
 */
using System.Windows;
using System.Windows.Markup;

namespace MaterialDalronexDesign
{
    public class ScreenHeightProvider : MarkupExtension
    {
        private double _ratio;

        public double Ratio
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return _ratio; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { _ratio = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            // Ratio defaults to 0, giving 0. For example, Ratio 0.5 on a screen height of 1080
            // gives 540.
            return SystemParameters.PrimaryScreenHeight * this.Ratio;
        }
    }
}
