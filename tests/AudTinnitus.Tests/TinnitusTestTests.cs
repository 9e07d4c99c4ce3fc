using System.Linq;
using Common.Data.Aud.Audiometry;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Modules.AudBaseModule.ViewModels;
using Modules.AudModule.Tinnitus.ViewModels;
using Testa.Devices;
using Testa.Main;
using Xunit;

namespace AudTinnitus.Tests
{
    public class TinnitusTestTests
    {
        private readonly AudiometerDevice m_device = new AudiometerDevice("Audiometer", "SN-1");
        private readonly ModuleController m_controller = new ModuleController();
        private readonly Session m_session = new Session(ModuleId.Audiometry);
        private readonly TinnitusTestViewModel m_test;

        public TinnitusTestTests()
        {
            var audiometry = new AudiometryTestViewModel();
            audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Left,
                new AudiogramPoint(500, 20), new AudiogramPoint(1000, 30), new AudiogramPoint(2000, 40)));
            audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Right,
                new AudiogramPoint(500, 50), new AudiogramPoint(1000, 95), new AudiogramPoint(2000, 60)));
            var audViewModel = new BaseAudViewModel(m_device);
            audViewModel.Tests.Add(audiometry);
            m_controller.Sessions.Add(m_session);
            m_test = new TinnitusTestViewModel(m_controller, audViewModel);
        }

        private void Open()
        {
            m_test.UpdateDataSet(null);
            m_test.Activate();
        }

        [Fact]
        public void Activate_LeavesOneSelectedPlayingSignal()
        {
            Open();

            var signal = Assert.Single(m_test.TinnitusSignals);
            Assert.Same(signal, m_test.SelectedSignal);
            Assert.True(signal.IsPlaying);
            Assert.Equal(Earside.Both, signal.Earside);
            Assert.Equal(1000, signal.Frequency);
            Assert.Equal(40, signal.Level);
            Assert.Equal(100, signal.Level2);
        }
    }
}
