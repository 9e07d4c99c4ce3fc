using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static Common.Interfaces.Enums.SignalSideEnums;
using Seldavex.MvvmTools.Converters;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Common.Interfaces.Localization;
using Common.Localization;
using Seldavex.MvvmTools.Converters.Adapters;
using Seldavex.WpfGraph;
using Drawing.Element;
using Seldavex.MvvmTools.Commands.Implementations;
using Common.Interfaces.Settings;
using Common.Data.Settings;
using Common.Interfaces.Signal.Common;

namespace Modules.AudModule.Tinnitus.Views
{
    /// <summary>
    /// Interaction logic for TinResultView.xaml
    /// </summary>
    public partial class TinResultView : GraphCanvas
    {
        public TinResultView()
        {
            InitializeComponent();
        }

        public TinResultView(object context)
        {
            DataContext = context;
            InitializeComponent();
        }
    }
}
