using System.Windows.Controls;
using System.Windows.Input;
using Modules.AudModule.Tinnitus.ViewModels;


namespace Modules.AudModule.Tinnitus.Views
{
    /// <summary>
    /// Interaction logic for TinnitusGraphExtension.xaml
    /// </summary>
    public partial class TinnitusGraphExtension : Seldavex.WpfGraph.GraphCanvas
    {
        public TinnitusGraphExtension()
        {
            InitializeComponent();
        }

        public TinnitusGraphExtension(object context)
        {
            DataContext = context;
            InitializeComponent();
        }

        // The graph view model is made with this overlay, after a binding to it would have been read.
        private TinnitusGraphViewModel GraphViewModel => ((TinnitusTestViewModel)DataContext).TinnitusGraphViewModel;

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            GraphViewModel.MousePosition = e.GetPosition(this);
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GraphViewModel.ClickCommand.Execute(e.GetPosition(this));
        }
    }
}
