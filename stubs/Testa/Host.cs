// Stand-in for the suite's host program and module framework: sessions, data sets, settings and the module controller.
using System.Collections.Generic;
using Common.Config.TestSettings;
using Common.Config.TestSettings.Aud;
using Common.Interfaces.Data;
using Common.Interfaces.Enums;
using Common.Interfaces.ModuleInterface;
using Modules.BaseModule.Settings.General;
using Seldavex.MvvmTools.Helpers.Implementations;
using Settings.Interfaces;

namespace Common.Interfaces.Data
{
    public interface IDataSet
    {
        TestId TestId { get; }
    }

    /// <summary>The data sets of one module, with the device they were measured on.</summary>
    public interface ISession : IList<IDataSet>
    {
        ModuleId ModuleId { get; }
        string DeviceName { get; set; }
        string DeviceSerial { get; set; }
    }
}

namespace Common.Interfaces.ModuleInterface
{
    public interface IModuleController
    {
        IList<ISession> Sessions { get; }
        ISettingsManager SettingsManager { get; }
    }

    public interface IEarsideController
    {
    }

    public interface ITestViewModel
    {
        TestId TestId { get; }
    }
}

namespace Common.Interfaces.Setup
{
    public interface ISetup
    {
    }
}

namespace Settings.Interfaces
{
    public interface ISettingsManager
    {
        AudSettings AudSettings { get; }
        GeneralSettings GeneralSettings { get; }
    }
}

namespace Common.Config.TestSettings
{
    public class GeneralSettings
    {
    }
}

namespace Common.Config.TestSettings.Aud
{
    public class AudSettings
    {
        public TinnitusSettings TinnitusSettings { get; } = new TinnitusSettings();
        public GeneralAudiometrySettings GeneralAudSettings { get; } = new GeneralAudiometrySettings();
    }

    public class TinnitusSettings
    {
        /// <summary>dB above the threshold at which a signal starts when it follows the audiogram.</summary>
        public int ThresholdOffset { get; set; } = 10;
    }

    public class TransducerSettings
    {
    }
}

namespace Modules.BaseModule.Settings.General
{
    public class GeneralAudiometrySettings : PropertyChangeHelper
    {
        private TestAudioMode m_testAudioMode = TestAudioMode.Binaural;

        public int DefaultLevel { get; set; } = 30;
        public OutputType DefaultOutputType { get; set; } = OutputType.Headphones;
        public TransducerSettings TransducerSettings { get; } = new TransducerSettings();

        public TestAudioMode TestAudioMode
        {
            get { return m_testAudioMode; }
            set { SetProperty(value, ref m_testAudioMode, nameof(TestAudioMode)); }
        }
    }
}

namespace Testa.Main
{
    public class Session : List<IDataSet>, ISession
    {
        public Session(ModuleId moduleId)
        {
            ModuleId = moduleId;
        }

        public ModuleId ModuleId { get; }
        public string DeviceName { get; set; }
        public string DeviceSerial { get; set; }
    }

    public class SettingsManager : ISettingsManager
    {
        public AudSettings AudSettings { get; } = new AudSettings();
        public GeneralSettings GeneralSettings { get; } = new GeneralSettings();
    }

    public class ModuleController : IModuleController
    {
        public IList<ISession> Sessions { get; } = new List<ISession>();
        public ISettingsManager SettingsManager { get; } = new SettingsManager();
    }
}
