// Stand-in for the suite's test framework: the test view model bases, the audiometry module view model and its outputs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Config.TestSettings;
using Common.Config.TestSettings.Aud;
using Common.Data.Aud.Audiometry;
using Common.Data.Common;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Data;
using Common.Interfaces.Enums;
using Common.Interfaces.Hardware;
using Common.Interfaces.ModuleInterface;
using Common.Interfaces.Setup;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Modules.AudBaseModule.ViewModels;
using Modules.BaseModule.Settings.General;
using Seldavex.MvvmTools.Collections;
using Seldavex.MvvmTools.Commands;
using Seldavex.MvvmTools.Helpers.Implementations;
using SelviTixUiElements.Elements;

namespace Common.Data.Common
{
    /// <summary>The output that a result was measured with.</summary>
    public class TransducerData
    {
        public OutputType OutputType { get; set; }
        public Earside Earside { get; set; }
    }
}

namespace Common.Data.Aud.Audiometry
{
    public class AudiogramPoint
    {
        public AudiogramPoint(double frequency, double level)
        {
            Frequency = frequency;
            Level = level;
        }

        public double Frequency { get; }
        public double Level { get; }
    }

    public static class AudiometryExtensions
    {
        public static AudioMode ToAudioMode(this TestAudioMode testAudioMode, OutputType outputType)
        {
            return testAudioMode == TestAudioMode.Binaural ? AudioMode.Binaural : AudioMode.Monaural;
        }
    }
}

namespace Modules.BaseModule.ViewModels
{
    public abstract class BaseTestViewModel : PropertyChangeHelper, ITestViewModel
    {
        protected readonly IModuleController m_moduleController;
        protected readonly ObservableCollection<BaseSidePanel> m_sidePanels = new ObservableCollection<BaseSidePanel>();
        private BaseSidePanel m_activeSidePanel;
        private FrameworkElement m_view;
        private ISetup m_setup;

        protected BaseTestViewModel(TestId testId, IModuleController moduleController)
        {
            TestId = testId;
            m_moduleController = moduleController;
        }

        public TestId TestId { get; }
        public bool IsActive { get; private set; }
        public GeneralSettings GeneralSettings => m_moduleController.SettingsManager.GeneralSettings;
        protected abstract IDataSet IDataSet { get; }

        public FrameworkElement View => m_view ?? (m_view = GenerateView());
        public ISetup Setup => m_setup ?? (m_setup = GenerateSetup());

        public IList<BaseSidePanel> SidePanels
        {
            get
            {
                CreateSidePanels();
                return m_sidePanels;
            }
        }

        public BaseSidePanel ActiveSidePanel
        {
            get
            {
                CreateSidePanels();
                return m_activeSidePanel;
            }
            set { SetProperty(value, ref m_activeSidePanel, nameof(ActiveSidePanel)); }
        }

        protected abstract FrameworkElement GenerateView();
        protected abstract ISetup GenerateSetup();
        /// <summary>Fills m_sidePanels when it is empty.</summary>
        protected abstract void CreateSidePanels();
        public abstract void UpdateDataSet(ISession session);

        public virtual void Activate(bool loadDefault = true)
        {
            IsActive = true;
        }

        public virtual void Deactivate(bool resetTest)
        {
            IsActive = false;
        }

        public virtual bool CommandExecuter(Commands command, bool repeat)
        {
            return CommandExecuter(command);
        }

        public virtual bool CommandExecuter(Commands command)
        {
            return false;
        }
    }

    public class OutputViewModel : ITransducer
    {
        public OutputViewModel(OutputType outputType)
        {
            OutputType = outputType;
        }

        public OutputType OutputType { get; }
    }

    /// <summary>One ear's channel of the selected output.</summary>
    public class OutputChannel
    {
        public OutputType? OutputType { get; set; }
        public Earside Earside { get; set; }
    }

    public class OutputsViewModel : PropertyChangeHelper
    {
        private OutputViewModel m_selectedOutputViewModel;

        public OutputsViewModel(IEnumerable<OutputType> availableOutputs, BaseAudViewModel audViewModel, TransducerSettings transducerSettings)
        {
            AvailableOutputs = availableOutputs.Select(o => new OutputViewModel(o)).ToList();
        }

        public IList<OutputViewModel> AvailableOutputs { get; }

        public OutputViewModel SelectedOutputViewModel
        {
            get { return m_selectedOutputViewModel; }
            set { SetProperty(value, ref m_selectedOutputViewModel, nameof(SelectedOutputViewModel)); }
        }

        public OutputChannel CreateOutputChannel(Earside earside)
        {
            return new OutputChannel { OutputType = SelectedOutputViewModel?.OutputType, Earside = earside };
        }

        public TransducerData CreateTransducerData(Earside earside)
        {
            return new TransducerData { OutputType = SelectedOutputViewModel?.OutputType ?? default, Earside = earside };
        }
    }
}

namespace Modules.AudBaseModule.ViewModels
{
    using Modules.BaseModule.ViewModels;

    public class ChannelViewModel
    {
        public bool IsSignalPresented { get; set; }
        public OutputChannel OutputChannel { get; set; }
        public PulseType PulseType { get; set; }
        public double Frequency { get; set; }
        public SignalType SignalType { get; set; }
        public double Level { get; set; }
        public string EqualizerType { get; set; }
    }

    public class AudSummaryViewModel
    {
        public OutputsViewModel OutputViewModel { get; set; }
    }

    /// <summary>The audiometry module on one device, with its tests.</summary>
    public class BaseAudViewModel
    {
        public BaseAudViewModel(IHardware hardware)
        {
            Hardware = hardware;
        }

        public IHardware Hardware { get; }
        public IList<ITestViewModel> Tests { get; } = new List<ITestViewModel>();
        public IList<AudSummaryViewModel> AudSummary { get; } = new List<AudSummaryViewModel>();
    }

    public abstract class BaseAudiometryTestViewModel : BaseTestViewModel, IEarsideController
    {
        protected readonly BaseAudViewModel m_audViewModel;
        protected readonly AudSettings m_audSettings;
        protected IAudiometer m_audiometer;
        protected IPatientResponse m_patientResponse;
        protected OutputsViewModel m_outputsViewModel;
        protected Earside m_signalChannelSide;
        protected bool m_isSignalPresented;
        private AudioMode m_audioMode;
        private int m_level;
        private int m_level2;

        protected BaseAudiometryTestViewModel(TestId testId, IModuleController moduleController, BaseAudViewModel audViewModel)
            : base(testId, moduleController)
        {
            m_audViewModel = audViewModel;
            m_audSettings = moduleController.SettingsManager.AudSettings;
            LevelUpCommand = new Command(() => MoveLevel(1, 0), () => CanMoveLevel(1, 0));
            LevelDownCommand = new Command(() => MoveLevel(-1, 0), () => CanMoveLevel(-1, 0));
            Level2UpCommand = new Command(() => MoveLevel(1, 1), () => CanMoveLevel(1, 1));
            Level2DownCommand = new Command(() => MoveLevel(-1, 1), () => CanMoveLevel(-1, 1));
        }

        #region Properties
        public BaseAudViewModel BaseAudViewModel => m_audViewModel;
        public IHardware Hardware => m_audViewModel.Hardware;
        public GeneralAudiometrySettings AudiometryGeneralSettings => m_audSettings.GeneralAudSettings;
        public IEarsideController EarsideController => this;
        public ITransducer Transducer => m_outputsViewModel?.SelectedOutputViewModel;
        protected OutputType OutputType => m_outputsViewModel?.SelectedOutputViewModel?.OutputType ?? AudiometryGeneralSettings.DefaultOutputType;

        public ChannelViewModel Channel1 { get; } = new ChannelViewModel();
        public ChannelViewModel Channel2 { get; } = new ChannelViewModel();
        public ChannelViewModel SignalChannel => EffectiveSignalEarside == Earside.Right ? Channel2 : Channel1;
        public ChannelViewModel MaskingChannel => SignalChannel == Channel1 ? Channel2 : Channel1;
        protected virtual Earside EffectiveSignalEarside => Earside;

        public Command LevelUpCommand { get; }
        public Command LevelDownCommand { get; }
        public Command Level2UpCommand { get; }
        public Command Level2DownCommand { get; }

        public virtual bool IsMaskingSupported => true;
        public virtual bool IsLevel2Supported => false;
        public virtual bool ShowLevel => true;
        public virtual bool ShowLevel2 => false;
        public virtual bool IsLevelBinaural => false;
        public virtual int MaxLevel => 120;
        public virtual int MaxLevel2 => 120;
        public virtual int? VirtualMaxLevel => null;
        public virtual int? VirtualMaxLevel2 => null;

        public Earside Earside
        {
            get { return m_signalChannelSide; }
            set
            {
                if (SetProperty(value, ref m_signalChannelSide, nameof(Earside)))
                {
                    OnEarsideChanged();
                }
            }
        }

        public AudioMode AudioMode
        {
            get { return m_audioMode; }
            set
            {
                if (SetProperty(value, ref m_audioMode, nameof(AudioMode)))
                {
                    OnAudioModeChanged();
                }
            }
        }

        public virtual bool IsSignalPresented
        {
            get { return m_isSignalPresented; }
            set { SetProperty(value, ref m_isSignalPresented, nameof(IsSignalPresented)); }
        }

        public IPatientResponse PatientResponse
        {
            get { return m_patientResponse; }
            protected set { SetProperty(value, ref m_patientResponse, nameof(PatientResponse)); }
        }

        public OutputsViewModel OutputsViewModel
        {
            get { return m_outputsViewModel; }
            protected set { SetProperty(value, ref m_outputsViewModel, nameof(OutputsViewModel)); }
        }

        public virtual int Level
        {
            get { return m_level; }
            set { SetProperty(value, ref m_level, nameof(Level)); }
        }

        public virtual int Level2
        {
            get { return m_level2; }
            set { SetProperty(value, ref m_level2, nameof(Level2)); }
        }
        #endregion

        #region Presentation
        public override void Activate(bool loadDefault = true)
        {
            base.Activate(loadDefault);
            if (loadDefault)
            {
                SetDefaultLevels();
            }
        }

        public override void Deactivate(bool resetTest)
        {
            Stop();
            base.Deactivate(resetTest);
        }

        public void Stop()
        {
            IsSignalPresented = false;
        }

        protected virtual void OnEarsideChanged()
        {
        }

        protected virtual void OnAudioModeChanged()
        {
        }

        protected virtual void SetOutputsViewModel()
        {
        }

        protected virtual void SetPulseTiming()
        {
        }

        protected virtual void SetDefaultLevels()
        {
        }

        protected virtual void UpdateOutputType(OutputType outputType)
        {
            m_outputsViewModel.SelectedOutputViewModel = m_outputsViewModel.AvailableOutputs.FirstOrDefault(o => o.OutputType == outputType);
        }
        #endregion

        #region Levels
        protected virtual bool CanMoveLevel(int dirSteps, int channel)
        {
            return true;
        }

        protected virtual void MoveLevel(int dirSteps, int channel)
        {
        }

        /// <summary>Rounds to the nearest step of the given units (5 dB when none is given), held to min and max.</summary>
        protected virtual int RoundLevel(double dbValue, double min, double max, int? units = null)
        {
            var step = units ?? 5;
            var level = Math.Round(dbValue / step, MidpointRounding.AwayFromZero) * step;
            return (int)Math.Max(min, Math.Min(max, level));
        }

        /// <summary>The suite keeps locked levels together; this stand-in never locks them.</summary>
        protected void MoveLockedLevel()
        {
        }

        protected void SyncLockedLevel()
        {
        }

        /// <summary>The ear's thresholds, ordered by frequency, from the audiometry test of the same module.</summary>
        protected IList<AudiogramPoint> GetCommonAudiogram(Earside earside)
        {
            var audiometry = m_audViewModel.Tests.FirstOrDefault(n => n.TestId == TestId.Audiometry) as IAudiometryDataViewModel;
            return audiometry?.AudiogramCurveViewModels.Where(c => c.Earside == earside).SelectMany(c => c.Points).OrderBy(p => p.Frequency).ToList();
        }
        #endregion
    }
}
