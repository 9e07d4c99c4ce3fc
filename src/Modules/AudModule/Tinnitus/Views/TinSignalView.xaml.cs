using System.Windows;
using System.Windows.Controls;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Seldavex.WpfGraph;
using static Common.Interfaces.Enums.SignalSideEnums;

namespace Modules.AudModule.Tinnitus.Views
{
    /// <summary>
    /// Interaction logic for TinSignalView.xaml
    /// </summary>
    public partial class TinSignalView : GraphCanvas
    {
        public TinSignalView()
        {
            InitializeComponent();
        }

        public TinSignalView(object context)
        {
            DataContext = context;
            InitializeComponent();
        }
    }
}
