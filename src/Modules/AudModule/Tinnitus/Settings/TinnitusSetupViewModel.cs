using Common.Config.TestSettings.Aud;
using Common.Interfaces.Setup;
using Seldavex.MvvmTools.Helpers.Implementations;
using Settings.Interfaces;

namespace Modules.AudModule.Tinnitus.Settings
{
    /// <summary>The tinnitus test's setup page; the host shows it.</summary>
    public class TinnitusSetupViewModel : PropertyChangeHelper, ISetup
    {
        private readonly TinnitusSettings m_settings;

        public TinnitusSetupViewModel(ISettingsManager settingsManager)
        {
            m_settings = settingsManager.AudSettings.TinnitusSettings;
        }

        /// <summary>dB above the threshold at which a signal starts when Follow audiogram is on.</summary>
        public int ThresholdOffset
        {
            get { return m_settings.ThresholdOffset; }
            set { SetProperty(value, ThresholdOffset, () => { m_settings.ThresholdOffset = value; }); }
        }
    }
}
