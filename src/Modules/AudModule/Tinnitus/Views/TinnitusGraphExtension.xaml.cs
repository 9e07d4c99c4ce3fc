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

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            ((TinnitusTestViewModel)DataContext).TinnitusGraphViewModel.MousePosition = e.GetPosition(this);
        }
    }
}
