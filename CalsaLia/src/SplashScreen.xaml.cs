namespace CalsaLia
{
    /// <summary>
    /// The window shown while the program loads.
    /// </summary>
    public partial class SplashScreen
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }
}
