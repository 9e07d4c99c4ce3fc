/*
 * A graph canvas that draws a tinnitus signal's response line and passes mouse-wheel movement to
 * its view model. When the data context changes, the view moves its PropertyChanged subscription
 * to the new TinSignalViewModel and redraws the line. After that, each Response change redraws the
 * line again.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using Modules.AudModule.Tinnitus.ViewModels;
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

        /// <summary>
        /// Unsubscribing from the old view model stops a replaced context from still redrawing this
        /// view.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is TinSignalViewModel oldSignal)
            {
                oldSignal.PropertyChanged -= OnSignalPropertyChanged;
            }
            if (e.NewValue is TinSignalViewModel newSignal)
            {
                newSignal.PropertyChanged += OnSignalPropertyChanged;
            }
            // Redraws at once, since the new context may already hold a Response that no change
            // event will report.
            UpdateResponseLine();
        }

        private void OnSignalPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TinSignalViewModel.Response))
            {
                UpdateResponseLine();
            }
        }

        private void UpdateResponseLine()
        {
            var response = (DataContext as TinSignalViewModel)?.Response;
            // A missing view model or null Response gives an empty line instead of leaving the
            // previous points drawn.
            ResponseLine.Points = response == null ? new PointCollection() : new PointCollection(response);
        }

        /// <summary>
        /// Delta is positive for forward wheel movement; the call does nothing if the context is
        /// not a TinSignalViewModel.
        /// </summary>
        private void OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            (DataContext as TinSignalViewModel)?.OnMouseWheelAction(e.Delta);
        }
    }
}
