using System.Windows;
using System.Windows.Controls;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Common.Interfaces.Localization;
using Common.Localization;
using Seldavex.CalcObjects;
using Seldavex.MvvmTools.Commands.Implementations;
using Seldavex.MvvmTools.Converters;
using Seldavex.MvvmTools.Converters.Adapters;
using Seldavex.WpfGraph;
using Drawing.Element;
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
