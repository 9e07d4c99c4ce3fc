/*
 * Drives a tinnitus-matching test: it keeps a list of noise signals, each shaped by frequency,
 * bandwidth and slope order on its lower and upper side, and sends them to the audiometer through
 * a tinnitus control while the user adjusts them with keys, mouse and wheel. Activate sets up both
 * audiometer channels, opens the tinnitus control and rebuilds one signal view model per stored
 * TinnitusPoint. Deactivate tears these down again. Level and Level2 read and write the selected
 * signal's left and right levels, capped by that signal's maximum. Results are written into a
 * TinnitusDataSet that UpdateDataSet finds in, or adds to, the session, and the legend mirrors its
 * points.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Config.TestSettings.Aud;
using Common.Data.Aud.Audiometry;
using Common.Data.Helpers.Calc;
using Common.Data.Tinnitus;
using Common.Icons;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Core.Common;
using Common.Interfaces.Data;
using Common.Interfaces.Enums;
using Common.Interfaces.Hardware;
using Common.Interfaces.ModuleInterface;
using Common.Interfaces.Setup;
using Seldavex.MvvmTools.Commands;
using Seldavex.MvvmTools.Helpers.Implementations;
using SelviTixUiElements.Elements;
using Modules.AudBaseModule.ViewModels;
using Modules.AudModule.Tinnitus.Settings;
using Modules.AudModule.Tinnitus.Views;
using Modules.BaseModule.Settings.General;
using Modules.BaseModule.ViewModels;
using Modules.BaseModule.ViewModels.Common;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Common.Data.Helpers;
using Seldavex.MvvmTools.Collections;
using Settings.Interfaces;

namespace Modules.AudModule.Tinnitus.ViewModels
{
    public class TinnitusTestViewModel : BaseAudiometryTestViewModel
    {
        /// <summary>
        /// Indices passed to ITinnitusSignal.SetNoise that choose which side of the noise shape is
        /// set: the lower slope, the upper slope, or both together.
        /// </summary>
        private const int NoiseLo = 0;
        private const int NoiseHi = 1;
        private const int NoiseBoth = 2;

        private TinnitusGraphViewModel m_tinGraphViewModel;
        private ITinnitusControl m_tinControl;
        private TinnitusDataSet m_tinDataSet;
        /// <summary>
        /// Signal view models shown in the UI; each wraps one ITinnitusSignal that is also held in
        /// m_tinControl.Signals, so additions and removals must touch both lists.
        /// </summary>
        private readonly ObservableCollection<TinSignalViewModel> m_signals = new ObservableCollection<TinSignalViewModel>();
        private TinSignalViewModel m_selectedSignal;
        /// <summary>
        /// Playback rules: PlaySolo lets only the selected signal sound, and PlayAll makes every
        /// signal sound and takes precedence over PlaySolo.
        /// </summary>
        private bool m_followAudiogram = true;
        private bool m_playSolo = true;
        private bool m_playAll;
        private int m_pulseTime;
        /// <summary>
        /// Legend entries, converted one per TinnitusPoint of the current data set; the DataSet
        /// setter sets their Source.
        /// </summary>
        private readonly ConverterObservableCollection<TinnitusPoint, TinLegendViewModel> m_legendViewModels = new ConverterObservableCollection<TinnitusPoint, TinLegendViewModel>(false);
        /// <summary>
        /// Every TinnitusType value except None, offered as choices for SetTinnitusTypeCommand.
        /// </summary>
        public IList<TinnitusType> TinnitusTypes { get; } = Enum.GetValues(typeof(TinnitusType)).Cast<TinnitusType>().Where(t => t!=TinnitusType.None).ToList();

        public TinnitusTestViewModel(IModuleController moduleController, BaseAudViewModel audViewModel)
            : base(TestId.Tinnitus, moduleController, audViewModel)
        {
            // The test starts on both ears with the signal presented; Activate later copies
            // IsSignalPresented to both channels.
            m_signalChannelSide = Earside.Both;
            m_isSignalPresented = true;

            // The command parameter is expected to be a TinLegendItemViewModel; any other object
            // gives a null point to DeleteTinPoint.
            DeleteLegendItemCommand = new GenericManualCommand<object>(o =>
            {
                DeleteTinPoint((o as TinLegendItemViewModel)?.TinPoint);
            });
            m_legendViewModels.Converter = p => new TinLegendViewModel(p, DeleteLegendItemCommand);
        }


        public TinnitusSettings TinSettings
        {
            get { return m_audSettings.TinnitusSettings; }
        }

        public TinnitusDataSet DataSet
        {
            get { return m_tinDataSet; }
            set
            {
                // Only a real change rebinds the legend, and a null data set leaves the legend
                // with no source.
                if (SetProperty(value, ref m_tinDataSet, nameof(DataSet)))
                {
                    m_legendViewModels.Source = m_tinDataSet?.TinnitusPoints;
                }
            }
        }

        protected override IDataSet IDataSet
        {
            get { return m_tinDataSet; }
        }

        public IList<TinLegendViewModel> LegendViewModels
        {
            get { return m_legendViewModels; }
        }

        public override bool IsMaskingSupported
        {
            get { return false; }
        }

        public override bool IsLevel2Supported
        {
            get { return true; }
        }


        /// <summary>
        /// Level belongs to the left ear and Level2 to the right, so each level control is visible
        /// only while the current Earside includes its ear.
        /// </summary>
        public override bool ShowLevel
        {
            get { return Earside.Includes(Earside.Left); }
        }

        public override bool ShowLevel2
        {
            get { return Earside.Includes(Earside.Right); }
        }

        public override bool IsLevelBinaural
        {
            get { return true; }
        }

        protected override Earside EffectiveSignalEarside
        {
            get { return Earside.Left; }
        }


        /// <summary>
        /// Presentation is mirrored onto both the signal and the masking channel, so every tinnitus
        /// signal is muted or unmuted at once; setting the same value again does nothing.
        /// </summary>
        public override bool IsSignalPresented
        {
            get { return base.IsSignalPresented; }
            set
            {
                if (value == m_isSignalPresented)
                {
                    return;
                }
                m_isSignalPresented = value;
                SignalChannel.IsSignalPresented = value;
                MaskingChannel.IsSignalPresented = value;
            }
        }

        public ObservableCollection<TinSignalViewModel> TinnitusSignals => m_signals;

        public TinSignalViewModel SelectedSignal
        {
            get
            {
                return m_selectedSignal;
            }
            // Selecting a signal moves the PropertyChanged subscription, the IsSelected flag and,
            // under the playback rules, the IsPlaying flag to the new signal, then copies its ear
            // side to the view model and the graph. Level, Level2 and the maxima are raised
            // afterwards because all of them read from the selected signal.
            set
            {
                if (value == m_selectedSignal)
                {
                    return;
                }

                if (m_selectedSignal != null)
                {
                    m_selectedSignal.PropertyChanged -= OnTinSignalPropertyChanged;
                }

                foreach (var tinSignal in m_signals)
                {
                    tinSignal.IsSelected = false;
                    // In solo mode without PlayAll, every signal stops here so only the newly
                    // selected one plays below.
                    if (m_playSolo && !m_playAll)
                    {
                        tinSignal.IsPlaying = false;
                    }
                }

                m_selectedSignal = value;

                if (m_selectedSignal != null)
                {
                    m_selectedSignal.PropertyChanged += OnTinSignalPropertyChanged;
                    m_selectedSignal.IsSelected = true;
                    if (m_playSolo || m_playAll)
                    {
                        m_selectedSignal.IsPlaying = true;
                    }
                    Earside = m_selectedSignal.Earside;

                    if (m_tinGraphViewModel != null)
                    {
                        m_tinGraphViewModel.Earside = m_selectedSignal.Earside;
                    }
                }

                OnPropertyChanged(nameof(SelectedSignal));
                OnPropertyChanged(nameof(Level));
                OnPropertyChanged(nameof(Level2));
                OnPropertyChanged(nameof(MaxLevel));
                OnPropertyChanged(nameof(MaxLevel2));
            }
        }

        public bool FollowAudiogram
        {
            get
            {
                return m_followAudiogram;
            }
            set
            {
                SetProperty(value, ref m_followAudiogram, nameof(FollowAudiogram));
            }
        }

        /// <summary>
        /// Level locking needs both level controls, which is the case only when the right-ear level
        /// is visible.
        /// </summary>
        public bool CanLockLevels => ShowLevel2;


        public bool PlaySolo
        {
            get
            {
                return m_playSolo;
            }
            set
            {
                // Turning solo on while PlayAll is off leaves only the selected signal playing.
                // Turning solo off leaves the current playback unchanged.
                if (SetProperty(value, ref m_playSolo, nameof(PlaySolo)) && m_playSolo && !m_playAll)
                {
                    foreach (var tinSignal in m_signals)
                    {
                        tinSignal.IsPlaying = tinSignal.IsSelected;
                    }
                }
            }
        }

        public bool PlayAll
        {
            get
            {
                return m_playAll;
            }
            set
            {
                if (SetProperty(value, ref m_playAll, nameof(PlayAll)))
                {
                    // Turning PlayAll on starts every signal. Turning it off drops back to the
                    // selected signal only if solo is on, otherwise playback stays as it is.
                    if (m_playAll)
                    {
                        foreach (var tinSignal in m_signals)
                        {
                            tinSignal.IsPlaying = m_playAll;
                        }
                    }
                    else if (m_playSolo)
                    {
                        foreach (var tinSignal in m_signals)
                        {
                            tinSignal.IsPlaying = tinSignal.IsSelected;
                        }
                    }
                }
            }
        }

        public override void Activate(bool loadDefault = true)
        {
            // Repeated activation is ignored, so the settings handler subscribed below is attached
            // only once.
            if (IsActive)
            {
                return;
            }

            AudioMode = AudioMode.Binaural;

            // The audiometer interface is fetched again only when the hardware has changed, and
            // the Level2 up/down commands are refreshed because their ability to execute depends
            // on it.
            if (m_audiometer == null ||
                m_audiometer.Hardware != m_audViewModel.Hardware)
            {
                m_audiometer = m_audViewModel.Hardware.Device.GetInterface<IAudiometer>();

                if (m_audiometer != null)
                {
                    PatientResponse = m_audiometer.PatientResponse;
                }

                Level2DownCommand.Update();
                Level2UpCommand.Update();
            }

            if (m_outputsViewModel == null)
            {
                SetOutputsViewModel();
            }

            // All hardware setup is batched inside SuspendUpdate. Both channels are muted while
            // they are configured as modulated noise at 1000 Hz and 65 on separate left and right
            // outputs, and their presentation is restored only after the signals exist.
            using (new SuspendUpdate(m_audiometer))
            {
                m_audiometer.AudioMode = AudioMode;

                Channel1.IsSignalPresented = false;
                Channel1.OutputChannel = m_outputsViewModel.CreateOutputChannel(Earside.Left);
                Channel1.PulseType = PulseType.ToneModulated;
                Channel1.Frequency = 1000;
                Channel1.SignalType = SignalType.Noise;
                Channel1.Level = 65;

                Channel2.IsSignalPresented = false;
                Channel2.OutputChannel = m_outputsViewModel.CreateOutputChannel(Earside.Right);
                Channel2.PulseType = PulseType.ToneModulated;
                Channel2.Frequency = 1000;
                Channel2.SignalType = SignalType.Noise;
                Channel2.Level = 65;

                base.Activate(loadDefault);

                // The tinnitus control must be active before any signal is created. DataSet must
                // already be set at this point, and each stored point gets its own signal.
                m_tinControl = m_audiometer.ActivateTinnitusControl(true);
                foreach (var tinPoint in DataSet.TinnitusPoints)
                {
                    AddSignal(tinPoint);
                }

                Channel1.IsSignalPresented = IsSignalPresented;
                Channel2.IsSignalPresented = IsSignalPresented;

                SetPulseTiming();
            }

            if (m_patientResponse != null)
            {
                m_patientResponse.IsEnabled = true;
            }

            if (loadDefault)
            {
                foreach (var audSummary in BaseAudViewModel.AudSummary)
                {
                    audSummary.OutputViewModel = m_outputsViewModel;
                }
                Level = AudiometryGeneralSettings.DefaultLevel;
            }

            AudiometryGeneralSettings.PropertyChanged += OnAudiometryGeneralSettingsPropertyChanged;

            // With stored signals the first one is restored. Otherwise a default signal on both
            // ears (1000 Hz, bandwidth 0.3, order 0) is added and selected.
            if (m_signals.Any())
            {
                m_signals.FirstOrDefault().Restore();
            }
            else
            {
                AddSignal(Earside.Both, 1000, 0.3, 0);
                SelectedSignal = m_signals.FirstOrDefault();
            }

            UpdateCommands();
        }

        public override void Deactivate(bool resetTest)
        {
            // Playback stops before the base teardown. Equalizers are cleared and the tinnitus
            // control is switched off, and the signal list is emptied so the next Activate
            // rebuilds it from the data set.
            Stop();
            base.Deactivate(resetTest);

            if (m_audiometer != null)
            {
                Channel1.EqualizerType = null;
                Channel2.EqualizerType = null;

                m_audiometer.ActivateTinnitusControl(false);
            }
            m_tinControl = null;
            m_signals.Clear();

            if (m_patientResponse != null)
            {
                m_patientResponse.IsEnabled = false;
            }

            if (resetTest)
            {
                foreach (var audSummary in BaseAudViewModel.AudSummary)
                {
                    audSummary.OutputViewModel = null;
                }
            }

            // Matches the subscription made in Activate.
            AudiometryGeneralSettings.PropertyChanged -= OnAudiometryGeneralSettingsPropertyChanged;
        }

        /// <summary>
        /// On and off times are both set to PulseTime, so each pulse is on and off for the same
        /// duration.
        /// </summary>
        protected override void SetPulseTiming()
        {
            using (new SuspendUpdate(m_audiometer))
            {
                m_audiometer.PulseOnTime = m_pulseTime;
                m_audiometer.PulseOffTime = m_pulseTime;
            }
        }

        private void CopySignal()
        {
            var signalVm = SelectedSignal;
            // Passing the upper-side values makes AddSignal shape the lower and upper slopes
            // separately, so an asymmetric signal is copied as it is.
            AddSignal(signalVm.Earside,signalVm.Frequency, signalVm.BandwidthLo,signalVm.OrderLo, signalVm.BandwidthHi,signalVm.OrderHi);
        }

        private void AddSignal()
        {
            // The new signal is placed on a single side derived from the selected signal, or from
            // the view model's Earside when nothing is selected, using Earside.Left as the
            // fallback of SingleOrDefault. It starts at 1000 Hz, bandwidth 0.2 and order 0.
            AddSignal(m_selectedSignal?.Earside.SingleOrDefault(Earside.Left) ?? Earside.SingleOrDefault(Earside.Left), 1000, 0.2, 0);
        }

        /// <summary>
        /// Restores a stored point: the signal's settings come from the point through
        /// TinSignalViewModel, and unlike the other overload this neither selects the signal nor
        /// sets its levels.
        /// </summary>
        private void AddSignal(TinnitusPoint tinPoint)
        {
            var tinSignal = m_tinControl.CreateSignal();
            m_tinControl.Signals.Add(tinSignal);
            m_signals.Add(new TinSignalViewModel(this, tinSignal,tinPoint));
        }

        /// <summary>
        /// Creates a signal with both levels at 0 and adds it to the hardware list and the UI list.
        /// It then selects the signal and, when FollowAudiogram is on, sets its levels from the
        /// audiogram.
        /// </summary>
        private void AddSignal(Earside earside, double frequency, double bandwidth, int order, double? bandwidthHi = null, int? orderHi = null)
        {
            var tinSignal = m_tinControl.CreateSignal();

            tinSignal.Earside = earside;
            tinSignal.Frequency = frequency;
            tinSignal.SetLevel(Earside.Left, 0);
            tinSignal.SetLevel(Earside.Right, 0);
            // Any upper-side argument splits the shape: missing upper values fall back to the
            // lower ones, so orderHi 2 with no bandwidthHi gives an upper shape with the lower
            // bandwidth and order 2.
            if (bandwidthHi != null || orderHi != null)
            {
                tinSignal.SetNoise(new ITinnitusSignal.NoiseShape { Bandwidth = bandwidth, Slope = tinSignal.OrderToAttenuation(order) }, NoiseLo);
                tinSignal.SetNoise(new ITinnitusSignal.NoiseShape { Bandwidth = bandwidthHi ?? bandwidth, Slope = tinSignal.OrderToAttenuation(orderHi ?? order) }, NoiseHi);
            }
            else
            {
                tinSignal.SetNoise(new ITinnitusSignal.NoiseShape { Bandwidth = bandwidth, Slope = tinSignal.OrderToAttenuation(order) }, NoiseBoth);
            }
            tinSignal.IsPresented = true;

            m_tinControl.Signals.Add(tinSignal);
            m_signals.Add(new TinSignalViewModel(this, tinSignal));

            // Selection must come before the levels are set, because Level, Level2 and FixLevel
            // act on the selected signal.
            SelectedSignal = m_signals.LastOrDefault();
            if (FollowAudiogram)
            {
                if (earside.IsIntersected(Earside.Left))
                {
                    // '+' binds tighter than '??', so a missing threshold gives 70 rather than an
                    // offset. For example, a threshold of 40 with offset 10 gives 50, which
                    // FixLevel then caps at the signal's maximum.
                    Level = FixLevel(FindThreshold(Earside.Left, frequency) + TinSettings.ThresholdOffset ?? 70, 0);
                }
                if (earside.IsIntersected(Earside.Right))
                {
                    Level2 = FixLevel(FindThreshold(Earside.Right, frequency) + TinSettings.ThresholdOffset ?? 70, 1);
                }
            }
        }

        /// <summary>
        /// Removes the signal from both the UI list and the hardware list. If it was selected, the
        /// last remaining signal is selected instead, or null when none is left.
        /// </summary>
        public void RemoveSignal(TinSignalViewModel signalVm)
        {
            m_signals.Remove(signalVm);
            m_tinControl.Signals.Remove(signalVm.Signal);
            if (signalVm == SelectedSignal)
            {
                SelectedSignal = m_signals.LastOrDefault();
            }
        }

        protected override void OnEarsideChanged()
        {
            if (!IsActive)
            {
                return;
            }

            // The new side goes to the selected signal, and the visibility of both level controls
            // is refreshed in one batched hardware update.
            using (new SuspendUpdate(m_audiometer))
            {
                if (SelectedSignal != null)
                {
                    SelectedSignal.Earside = Earside;
                }

                OnPropertyChanged(nameof(ShowLevel));
                OnPropertyChanged(nameof(ShowLevel2));
            }
        }

        protected override void SetOutputsViewModel()
        {
            if (OutputsViewModel == null)
            {
                // Only headphones and headset are offered. The default output from the general
                // settings is preselected, and if it is not available the first output is used.
                var availableOutputs = new ObservableCollection<OutputType>();
                availableOutputs.Add(OutputType.Headphones);
                availableOutputs.Add(OutputType.Headset);
                OutputsViewModel = new OutputsViewModel(availableOutputs, m_audViewModel, m_audSettings.GeneralAudSettings.TransducerSettings);
                OutputsViewModel.SelectedOutputViewModel = OutputsViewModel.AvailableOutputs.FirstOrDefault(n =>n.OutputType== AudiometryGeneralSettings.DefaultOutputType)?? OutputsViewModel.AvailableOutputs.FirstOrDefault();
            }
        }

        protected override void SetDefaultLevels()
        {
            Level = AudiometryGeneralSettings.DefaultLevel;
        }

        protected override int RoundLevel(double dbValue, double min, double max, int? units = null)
        {
            // The caller's units argument is ignored and 1 is always passed to the base rounding.
            return base.RoundLevel(dbValue, min, max, 1);
        }

        /// <summary>
        /// Caps only from above; there is no lower bound here. Channel 0 uses VirtualMaxLevel and
        /// channel 1 uses VirtualMaxLevel2, both taken from the selected signal (0 when none is
        /// selected). With a maximum of 95, a request for 100 becomes 95 and a request for 80 stays
        /// 80.
        /// </summary>
        private int FixLevel(int level, int channel)
        {
            var maxLevel = channel == 0 ? VirtualMaxLevel ?? MaxLevel : VirtualMaxLevel2 ?? MaxLevel2;
            if (level > maxLevel)
            {
                level = maxLevel;
            }
            return level;
        }

        public override int Level
        {
            // The signal keeps a fractional level; it is shown rounded away from zero, so 72.5
            // reads as 73. With no selection it reads as 0.
            get => (int)Math.Round(m_selectedSignal?.Level ?? 0, MidpointRounding.AwayFromZero);
            set
            {
                // Without a selected signal the assignment is dropped. Otherwise the value is
                // capped, stored on the signal and followed by the locked-level update.
                if (m_selectedSignal != null)
                {
                    value = FixLevel(value, 0);

                    SetProperty(value, Level, () =>
                    {
                        m_selectedSignal.Level = value;
                    });
                    MoveLockedLevel();
                }
            }
        }

        public override int Level2
        {
            get => (int) Math.Round(m_selectedSignal?.Level2 ?? 0, MidpointRounding.AwayFromZero);
            set
            {
                if (m_selectedSignal != null)
                {
                    // The right-ear counterpart of Level, capped by the second channel's maximum
                    // and followed by SyncLockedLevel.
                    value = FixLevel(value, 1);
                    SetProperty(value, Level2, () =>
                    {
                        m_selectedSignal.Level2 = value;
                    });
                    SyncLockedLevel();
                }
            }
        }

        public override int? VirtualMaxLevel => (int?)m_selectedSignal?.MaxLevel ?? 0;
        public override int? VirtualMaxLevel2 => (int?)m_selectedSignal?.MaxLevel2 ?? 0;

        public override int MaxLevel => 120;
        public override int MaxLevel2 => 120;

        /// <summary>
        /// Only the upper cap is checked, so a step down is always allowed while a signal is
        /// selected. For example, with level 95 and a maximum of 95, a step of +1 is refused.
        /// </summary>
        protected override bool CanMoveLevel(int dirSteps, int channel)
        {
            if (m_selectedSignal == null)
            {
                return false;
            }
            return RoundLevel((channel == 0 ? Level : Level2) + dirSteps, double.MinValue, double.MaxValue) <= (channel == 0 ? VirtualMaxLevel ?? MaxLevel : VirtualMaxLevel2 ?? MaxLevel2);
        }

        protected override void MoveLevel(int dirSteps, int channel)
        {
            if (m_selectedSignal == null)
            {
                return;
            }

            // Rounding uses unbounded limits, and the Level or Level2 setter applies the cap
            // again.
            var val = RoundLevel((channel == 0 ? Level : Level2) + dirSteps, double.MinValue, double.MaxValue);
            if (channel == 0)
            {
                Level = val;
            }
            else
            {
                Level2 = val;
            }
        }

        public int PulseTime
        {
            get
            {
                return m_pulseTime;
            }
            set
            {
                // Each change is pushed to the audiometer at once.
                if (SetProperty(value, ref m_pulseTime, nameof(PulseTime)))
                {
                    SetPulseTiming();
                }
            }
        }

        protected override void CreateSidePanels()
        {
            // Commands are created once; GenerateView may already have created AddSignalCommand.
            // Only one side panel with the tinnitus controls is added.
            if (AddSignalCommand == null)
            {
                AddSignalCommand = new Command(AddSignal);
            }

            if (CopySignalCommand == null)
            {
                CopySignalCommand = new Command(CopySignal);
            }

            if (SetTinnitusTypeCommand == null)
            {
                SetTinnitusTypeCommand = new GenericCommand<TinnitusType>(t => SelectedSignal?.SetTinnitusType(t));
            }

            if (StoreCommand == null)
            {
                StoreCommand = new GenericCommand<TinnitusMode>(t => Store(t));
            }

            if (m_sidePanels.Count == 0)
            {
                m_sidePanels.Add(new BaseSidePanel(new ControlsIcon(), new TinControls(this)));

                ActiveSidePanel = m_sidePanels[0];
            }
        }

        private void OnAudiometryGeneralSettingsPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // Only a change of TestAudioMode is handled; the mode is recomputed for the
                // current output type.
                case nameof(GeneralAudiometrySettings.TestAudioMode):
                    AudioMode = AudiometryGeneralSettings.TestAudioMode.ToAudioMode(OutputType);

                    break;
            }
        }

        private void OnTinGraphPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                // Graph mouse movement drives frequency dragging in OnMouseMoved.
                case nameof(TinnitusGraphViewModel.MousePosition):
                    OnMouseMoved();
                    break;
            }
        }

        /// <summary>
        /// Subscribed only on the selected signal. It relays the signal's changes to this view
        /// model's bindings, and a changed Result clears LegacyData on the data set.
        /// </summary>
        private void OnTinSignalPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            switch (args.PropertyName)
            {
                case nameof(TinSignalViewModel.Earside):
                    m_tinGraphViewModel.Earside = m_selectedSignal.Earside;
                    break;
                case nameof(TinSignalViewModel.MaxLevel):
                    OnPropertyChanged(nameof(VirtualMaxLevel));
                    break;
                case nameof(TinSignalViewModel.MaxLevel2):
                    OnPropertyChanged(nameof(VirtualMaxLevel2));
                    break;
                case nameof(TinSignalViewModel.Level):
                    OnPropertyChanged(nameof(Level));
                    break;
                case nameof(TinSignalViewModel.Level2):
                    OnPropertyChanged(nameof(Level2));
                    break;
                case nameof(TinSignalViewModel.Result):
                    DataSet.LegacyData = null;
                    break;
            }
        }

        protected override void OnAudioModeChanged()
        {

        }

        protected override void UpdateOutputType(OutputType outputType)
        {
            // Playback stops first. The audio mode is then recomputed for the new output, and the
            // selected result's transducer data is rebuilt, all in one batched hardware update.
            Stop();

            using (new SuspendUpdate(m_audiometer))
            {
                AudioMode = AudiometryGeneralSettings.TestAudioMode.ToAudioMode(outputType);

                base.UpdateOutputType(outputType);
                if (SelectedSignal?.Result != null)
                {
                    SelectedSignal.Result.TransducerData = OutputsViewModel.CreateTransducerData(Earside.Both);
                }
            }
        }

        public override void UpdateDataSet(ISession session)
        {
            // Without a given session, the first Audiometry session is used; if there is none,
            // nothing changes.
            if (session == null)
            {
                session = m_moduleController.Sessions.FirstOrDefault(n => n.ModuleId == ModuleId.Audiometry);
            }

            if (session == null)
            {
                return;
            }
            // The session is stamped with the current device's name and serial before the data set
            // is looked up.
            session.DeviceName = Hardware.Name;
            session.DeviceSerial = Hardware.Device?.GetInterface<IProductInfo>()?.Serial;

            // The session's data set for this test is reused, or a new empty one is created and
            // added. Either way the DataSet setter rebinds the legend.
            DataSet = session.FirstOrDefault(d => d.TestId == TestId) as TinnitusDataSet;
            if (DataSet == null)
            {
                DataSet = new TinnitusDataSet();
                session.Add(DataSet);
            }
        }


        private void MoveFrequency(int dir)
        {
            if (SelectedSignal == null)
            {
                return;
            }
            // The modifier key chooses the bin count given to Calc, checked in the order Alt,
            // Ctrl, Shift.
            var bins = 192;

            if (KeyboardHelper.IsAltDown)
            {
                bins = 384;
            }
            else if (KeyboardHelper.IsCtrlDown)
            {
                bins = 48;
            }
            else if (KeyboardHelper.IsShiftDown )
            {
                bins = 3;
            }
            // The frequency is mapped to a bin index counted from the graph's left edge, moved by
            // one bin in the given direction, mapped back, and then clamped to the graph's X
            // range.
            var frequency = Calc.Index2Frequency(Calc.Frequency2Index(SelectedSignal.Frequency, bins, m_tinGraphViewModel.GraphXMin) + dir, bins, m_tinGraphViewModel.GraphXMin);
            if (frequency < m_tinGraphViewModel.GraphXMin)
            {
                frequency = m_tinGraphViewModel.GraphXMin;
            }
            else if (frequency > m_tinGraphViewModel.GraphXMax)
            {
                frequency = m_tinGraphViewModel.GraphXMax;
            }

            SelectedSignal.Frequency = frequency;
        }

        public override bool CommandExecuter(Commands command, bool repeat)
        {
            switch (command)
            {
                // Left and right arrows step the selected signal's frequency, repeated or not.
                // Everything else goes through the plain overload.
                case Commands.Right:
                    MoveFrequency(1);
                    return true;
                case Commands.Left:
                    MoveFrequency(-1);
                    return true;
            }

            return CommandExecuter(command);
        }

        public override bool CommandExecuter(Commands command)
        {
            switch (command)
            {
                // Ctrl+Play toggles only the selected signal's playing flag; plain Play mutes or
                // unmutes every signal.
                case Commands.Play: 
                    if (KeyboardHelper.IsCtrlDown)
                    {
                        if (SelectedSignal != null)
                        {
                            SelectedSignal.IsPlaying = !SelectedSignal.IsPlaying;
                        }
                    }
                    else
                    {
                        IsSignalPresented = !IsSignalPresented;
                    }

                    return true;
                case Commands.PlayOn:
                // Both PlayOn and PlayOff mute, then fall through to the base handling.
                case Commands.PlayOff:
                    IsSignalPresented = false;
                    break;
                // Up, Down, Store and New are consumed here so the base handler never acts on
                // them.
                case Commands.Up:
                    return true;
                case Commands.Down:
                    return true;
                case Commands.Store:
                    return true;
                case Commands.New:
                    return true;
            }

            return base.CommandExecuter(command);
        }

        public Action<int> OnMouseWheelAction { get; }


        private void OnMouseMoved()
        {
            if (SelectedSignal == null)
            {
                return;
            }
            // Only a left-button drag inside the graph's bounds moves the selected signal's
            // frequency to the pointer's X; positions outside the bounds are ignored.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (m_tinGraphViewModel.MousePosition.X < m_tinGraphViewModel.GraphXMin ||
                    m_tinGraphViewModel.MousePosition.X > m_tinGraphViewModel.GraphXMax ||
                    m_tinGraphViewModel.MousePosition.Y < m_tinGraphViewModel.GraphYMin ||
                    m_tinGraphViewModel.MousePosition.Y > m_tinGraphViewModel.GraphYMax)
                {
                    return;
                }
                SelectedSignal.Frequency = m_tinGraphViewModel.MousePosition.X;
            }
        }

        public void OnMouseWheel(TinSignalViewModel signalVm, int delta)
        {
            if (signalVm == null)
            {
                return;
            }
            // Holding the right or middle button changes bandwidth by 0.05 per wheel notch.
            // Otherwise the order changes by the opposite sign, so a positive delta adds 0.05 to
            // the bandwidth or subtracts 1 from the order.
            var changeBandwidth = Mouse.RightButton == MouseButtonState.Pressed || Mouse.MiddleButton == MouseButtonState.Pressed;
            var sign = delta > 0 ? 1 : -1;

            var val = changeBandwidth ? 0.05 * sign : -sign;

            // A linked signal changes both sides through Bandwidth and Order together.
            if (signalVm.IsLinked)
            {
                if (changeBandwidth)
                {
                    signalVm.Bandwidth += val;
                }
                else
                {
                    signalVm.Order += (int)val;
                }
                return;
            }

            // Unlinked, the side is picked by pointer position: right of the selected signal's
            // frequency changes the upper shape, left of it or on it changes the lower one.
            if (TinnitusGraphViewModel.MousePosition.X > SelectedSignal.Frequency)
            {
                if (changeBandwidth)
                {
                    signalVm.BandwidthHi += val;
                }
                else
                {
                    signalVm.OrderHi += (int)val;
                }

                return;
            }

            if (changeBandwidth)
            {
                signalVm.BandwidthLo += val;
            }
            else
            {
                signalVm.OrderLo += (int)val;
            }
        }

        private void UpdateCommands()
        {

        }

        public TinnitusGraphViewModel TinnitusGraphViewModel
        {
            get
            {
                return m_tinGraphViewModel;
            }
        }

        /// <summary>
        /// The graph view model is built once from the Audiometry test's audiogram curves, or null
        /// curves when that test is absent, and its mouse position is watched.
        /// </summary>
        protected override FrameworkElement GenerateView()
        {
            if (m_tinGraphViewModel == null)
            {
                m_tinGraphViewModel = new TinnitusGraphViewModel(this, (m_audViewModel.Tests.FirstOrDefault(n => n.TestId == TestId.Audiometry) as IAudiometryDataViewModel)?.AudiogramCurveViewModels);
                m_tinGraphViewModel.PropertyChanged += OnTinGraphPropertyChanged;
            }

            if (AddSignalCommand == null)
            {
                AddSignalCommand = new Command(AddSignal);
            }

            return new TinnitusTestView(this);
        }

        /// <summary>
        /// Walks consecutive audiogram points to find the pair where the lower frequency is at or
        /// below the target and the upper one is above it, then interpolates between them with
        /// Calc.LogInterpolate and rounds away from zero. With points at 1000, 2000 and 4000 Hz, a
        /// target of 3000 uses the 2000–4000 pair. A target of 4000, anything below 1000, or an
        /// audiogram with fewer than two points returns null.
        /// </summary>
        internal int? FindThreshold(Earside earside, double frequency)
        {
            var aud = GetCommonAudiogram(earside);

            if (aud == null)
            {
                return null;
            }

            for (var i = 0; i < aud.Count - 1; i++)
            {
                if (aud[i].Frequency <= frequency && aud[i + 1].Frequency > frequency)
                {
                    return (int)Math.Round(Calc.LogInterpolate(frequency, aud[i].Frequency, aud[i].Level, aud[i + 1].Frequency, aud[i + 1].Level), MidpointRounding.AwayFromZero);
                }
            }

            return null;
        }

        public ICommand AddSignalCommand { get; private set; }
        public ICommand CopySignalCommand { get; private set; }

        public GenericCommand<TinnitusType> SetTinnitusTypeCommand { get; private set; }
        public ICommand StoreCommand { get; private set; }
        public ICommand DeleteLegendItemCommand { get; private set; }
        public ICommand EditLegendItemCommentsCommand { get; }

        /// <summary>
        /// Stores the chosen measure on the selected signal; with no selection nothing happens.
        /// </summary>
        private void Store(TinnitusMode mode)
        {
            if (SelectedSignal == null)
            {
                return;
            }
            switch (mode)
            {
                case TinnitusMode.Pitch:
                    SelectedSignal.StorePitch();
                    break;
                case TinnitusMode.Threshold:
                    SelectedSignal.StoreThreshold();
                    break;
                case TinnitusMode.MML:
                    SelectedSignal.StoreMml();
                    break;
            }
        }

        private void DeleteTinPoint(TinnitusPoint point)
        {
            // Acts only when the point was actually in the data set. It marks the data set
            // modified and detaches the point from any signal whose Result it was.
            if (DataSet.TinnitusPoints.Remove(point))
            {
                DataSet.IsModified = true;
                var signalVm = m_signals.FirstOrDefault(s => s.Result == point);
                if (signalVm != null)
                {
                    signalVm.Result = null;
                }
            }
        }

        protected override ISetup GenerateSetup()
        {
            // Setup is built from the module controller's settings manager.
            return new TinnitusSetupViewModel(m_moduleController.SettingsManager);
        }


    }
}
