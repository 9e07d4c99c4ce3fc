/*
 * A graph canvas for tinnitus results whose code only builds its XAML content, with or without a
 * supplied data context.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using static Common.Interfaces.Enums.SignalSideEnums;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Seldavex.WpfGraph;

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
            // Set before InitializeComponent so the canvas content starts out bound to this
            // context rather than an inherited one.
            DataContext = context;
            InitializeComponent();
        }
    }
}
