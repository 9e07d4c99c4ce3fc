using System.Windows.Controls;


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
    }
}
