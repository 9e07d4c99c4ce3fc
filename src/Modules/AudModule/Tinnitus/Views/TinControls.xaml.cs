/*
 * Code-behind for a tinnitus controls panel that sets its data context and closes its signal-edit
 * popup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Modules.AudModule.Tinnitus.Views
{
    /// <summary>
    /// Interaction logic for TinControls.xaml
    /// </summary>
    public partial class TinControls : UserControl
    {
        public TinControls(object context)
        {
            // The context is assigned before the XAML content is built, so its bindings start out
            // against this object.
            this.DataContext = context;
            InitializeComponent();
        }

        public TinControls()
        {

            InitializeComponent();
        }
        /// <summary>
        /// Only IsOpen is cleared, so the popup can be opened again.
        /// </summary>
        private void SignalEditPopup_CloseButtonClick(object sender, RoutedEventArgs e)
        {
            SignalEditPopup.IsOpen = false;
        }
    }
}
