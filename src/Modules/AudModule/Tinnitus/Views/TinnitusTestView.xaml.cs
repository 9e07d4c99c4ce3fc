using System.Windows.Controls;

namespace Modules.AudModule.Tinnitus.Views
{
    /// <summary>
    /// Interaction logic for TinnitusTestView.xaml: the graph's overlay and the legend of stored results.
    /// </summary>
    public partial class TinnitusTestView : UserControl
    {
        public TinnitusTestView(object context)
        {
            DataContext = context;
            InitializeComponent();
        }
    }
}
