using System.CodeDom.Compiler;
using System.Diagnostics;
using MaterialDalronexDesign;

namespace ZenreVex.MarkedHands
{
    /// <summary>
    ///     MarkedHandsWindow.xaml
    /// </summary>
    public class MarkedHandsWindow : MaterialWindow
    {
        private bool _contentLoaded;

        public MarkedHandsWindow()
        {
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded) return;
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/ZenreVex;component/markedhands/markedhandswindow.xaml", System.UriKind.Relative));
        }
    }
}
