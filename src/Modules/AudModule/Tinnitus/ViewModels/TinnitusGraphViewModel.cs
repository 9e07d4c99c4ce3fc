/*
 * Shows the tinnitus test on an audiogram-style graph running up to 20000 Hz and from -10 to 120
 * in level, drawing the owning test's audiograms with a tinnitus overlay. Clicking the graph moves
 * the selected signal to the clicked frequency. The rounding overrides snap pointer positions to
 * whole frequencies and levels within the graph limits.
 */
using Common.Config.TestSettings;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Seldavex.MvvmTools.Commands;
using Seldavex.MvvmTools.Collections.Interfaces;
using Modules.BaseModule.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;
using Modules.AudModule.Tinnitus.Views;

namespace Modules.AudModule.Tinnitus.ViewModels
{
    public class TinnitusGraphViewModel : BaseAudiogramGraphViewModel
    {
        #region Ctor

        private readonly TinnitusTestViewModel m_tinnitusTestViewModel;
        /// <summary>
        /// The graph starts on the ear side of the selected signal, or on both ears when nothing is
        /// selected.
        /// </summary>
        public TinnitusGraphViewModel(TinnitusTestViewModel tinTestVm,
            IObservableCollection<AudiogramCurveViewModel> audiograms)
            : base(tinTestVm.SelectedSignal?.Earside ?? Earside.Both, audiograms, tinTestVm.EarsideController, false)
        {
            m_tinnitusTestViewModel = tinTestVm;
            m_startLevel = -10;
            m_stopLevel = 120;
            m_graphYMax = 120;
            m_graphYMin = -10;
            StopFrequency = m_graphXMax = 20000;
            FrequencyRange = Common.Interfaces.Enums.FrequencyRange.FullAudiometric;
            ExtensionOverlay = new TinnitusGraphExtension(tinTestVm);
            ClickCommand = new GenericManualCommand<Point>(OnClick);
        }

        #endregion
        #region Properties

        public override ITransducer Transducer => m_tinnitusTestViewModel?.Transducer;

        public GeneralSettings GeneralSettings => m_tinnitusTestViewModel?.GeneralSettings;

        #endregion
        #region Commands
        public ICommand ClickCommand { get; private set; }
        #endregion

        protected override int RoundFrequency(double doubleValue)
        {
            // Midpoints round away from zero, e.g. 1000.5 becomes 1001, and the result is then
            // clamped to the start and stop frequency.
            int frequency = (int)Math.Round(doubleValue, MidpointRounding.AwayFromZero);
            if (frequency < m_startFrequency) frequency = m_startFrequency;
            if (frequency > m_stopFrequency) frequency = m_stopFrequency;
            return frequency;
        }

        protected override int RoundLevel(double doubleValue)
        {
            // Math.Round rounds midpoints to even by default, e.g. 2.5 becomes 2 and 3.5 becomes
            // 4, unlike RoundFrequency. The result is clamped to the start and stop level, which
            // the constructor sets to -10 and 120.
            int level = (int)Math.Round(doubleValue);
            if (level < m_startLevel) level = m_startLevel;
            if (level > m_stopLevel) level = m_stopLevel;
            return level;
        }
        private void OnClick(Point point)
        {
            if (m_tinnitusTestViewModel.SelectedSignal != null)
            {
                // The signal clamps the value to 125..20000 and ignores it if a result is already
                // stored; a click with no selected signal does nothing.
                m_tinnitusTestViewModel.SelectedSignal.Frequency = point.X;
            }
        }
    }
}
