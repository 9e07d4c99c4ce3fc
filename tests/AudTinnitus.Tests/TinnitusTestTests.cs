/*
 * Runs the tinnitus test view model against an audiometer device, a module controller holding one
 * audiometry session, and an audiometry test whose audiogram sets the starting levels. The
 * constructor builds this fixture, and each test opens the tinnitus test with UpdateDataSet
 * followed by Activate, which finds or makes the tinnitus data set in the session and turns each
 * stored point into a signal. Levels are set on the test view model and read back from the
 * selected signal. Store and Restore calls move levels and noise shape between the signal and its
 * stored point. The expected start levels are the audiogram value at the signal's frequency plus
 * the threshold offset, capped at the device maximum.
 */
using System;
using System.Linq;
using Common.Data.Aud.Audiometry;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram;
using Modules.AudBaseModule.ViewModels;
using Modules.AudModule.Tinnitus.Settings;
using Modules.AudModule.Tinnitus.ViewModels;
using Testa.Devices;
using Testa.Main;
using Xunit;

namespace AudTinnitus.Tests
{
    /// <summary>
    /// Drives the tinnitus test as the host does: an audiometry session, an audiogram in the audiometry test
    /// (left 20/30/40 dB, right 50/95/60 dB at 500/1000/2000 Hz), then UpdateDataSet and Activate.
    /// The threshold offset is 10 dB and the device's maximum 100 dB.
    /// </summary>
    public class TinnitusTestTests
    {
        /// <summary>
        /// Name and serial are what UpdateDataSet is expected to copy onto the session.
        /// </summary>
        private readonly AudiometerDevice m_device = new AudiometerDevice("Audiometer", "SN-1");
        private readonly ModuleController m_controller = new ModuleController();
        private readonly Session m_session = new Session(ModuleId.Audiometry);
        private readonly AudiometryTestViewModel m_audiometry = new AudiometryTestViewModel();
        private readonly BaseAudViewModel m_audViewModel;
        private readonly TinnitusTestViewModel m_test;

        public TinnitusTestTests()
        {
            // The left points are given out of frequency order, yet the tests still expect 30 dB
            // at 1000 Hz and a value between 30 and 40 at 1414 Hz.
            m_audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Left,
                new AudiogramPoint(1000, 30), new AudiogramPoint(500, 20), new AudiogramPoint(2000, 40)));
            // 95 dB plus the 10 dB offset is 105, above the 100 dB maximum, which is how the tests
            // reach the cap on Level2.
            m_audiometry.AudiogramCurveViewModels.Add(new AudiogramCurveViewModel(Earside.Right,
                new AudiogramPoint(500, 50), new AudiogramPoint(1000, 95), new AudiogramPoint(2000, 60)));
            m_audViewModel = new BaseAudViewModel(m_device);
            // The audiogram is read from this test, so it must be in Tests before opening;
            // clearing Tests gives the 70 dB fallback.
            m_audViewModel.Tests.Add(m_audiometry);
            // UpdateDataSet(null) looks here for an audiometry session; with Sessions cleared,
            // DataSet stays null.
            m_controller.Sessions.Add(m_session);
            m_test = new TinnitusTestViewModel(m_controller, m_audViewModel);
        }

        private TinSignalViewModel Open()
        {
            // UpdateDataSet runs before Activate, as the host does, so Activate sees the session's
            // data set and its stored points.
            m_test.UpdateDataSet(null);
            m_test.Activate();
            return m_test.SelectedSignal;
        }

        /// <summary>Opens the test on a session that already holds stored points for the ear side at these frequencies.</summary>
        private void OpenWithStoredPoints(Earside earside, params double[] frequencies)
        {
            var dataSet = new TinnitusDataSet();
            foreach (var frequency in frequencies)
            {
                var point = new TinnitusPoint { Earside = earside, Frequency = frequency, IsLinked = true };
                // Both gives left 50 and right 60; the right-ear reload test expects 60 back on
                // Level2.
                point.SetLevel(Earside.Both, 50, 60);
                dataSet.TinnitusPoints.Add(point);
            }
            // Added before Open, so UpdateDataSet finds this data set instead of making a new one.
            m_session.Add(dataSet);
            Open();
        }

        /// <summary>Stores pitch at 50/60 dB, threshold at 20/25 dB, then changes the shape and stores MML at 70/80 dB.</summary>
        private void StoreAll(TinSignalViewModel signal, Action changeShapeBeforeMml)
        {
            m_test.Level = 50;
            m_test.Level2 = 60;
            signal.StorePitch();
            m_test.Level = 20;
            m_test.Level2 = 25;
            signal.StoreThreshold();
            // Runs between the threshold and MML steps, so the MML noise shape can differ from the
            // shape stored with pitch and threshold.
            changeShapeBeforeMml();
            m_test.Level = 70;
            m_test.Level2 = 80;
            signal.StoreMml();
        }

        [Fact]
        public void ActivateAndDeactivate()
        {
            var signal = Open();

            Assert.NotNull(m_device.TinnitusControl);
            Assert.Same(signal, Assert.Single(m_test.TinnitusSignals));
            Assert.True(signal.IsSelected);
            Assert.True(signal.IsPlaying);
            Assert.Equal(Earside.Both, signal.Earside);
            Assert.Equal(1000, signal.Frequency);
            Assert.True(signal.IsLinked);
            // 40 is the left audiogram's 30 dB at 1000 Hz plus 10; 100 is the right's 95 + 10 =
            // 105 capped at the device maximum.
            Assert.Equal(40, signal.Level);
            Assert.Equal(100, signal.Level2);

            m_test.Deactivate(true);

            Assert.Empty(m_test.TinnitusSignals);
            Assert.Null(m_device.TinnitusControl);
            Assert.False(m_test.IsActive);
        }

        [Fact]
        public void UpdateDataSet_MakesTheDataSetInTheAudiometrySessionAndFindsItAgain()
        {
            m_test.UpdateDataSet(null);
            var other = new TinnitusTestViewModel(m_controller, m_audViewModel);
            other.UpdateDataSet(null);

            // Only one data set is added to the session, and a second view model finds that same
            // instance.
            Assert.Same(m_test.DataSet, Assert.Single(m_session));
            Assert.Same(m_test.DataSet, other.DataSet);
            Assert.Equal("Audiometer", m_session.DeviceName);
            Assert.Equal("SN-1", m_session.DeviceSerial);
        }

        [Fact]
        public void UpdateDataSet_WithoutAnAudiometrySessionLeavesNoDataSet()
        {
            m_controller.Sessions.Clear();

            m_test.UpdateDataSet(null);

            Assert.Null(m_test.DataSet);
        }

        [Fact]
        public void TuneSignal()
        {
            var signal = Open();

            // Frequency is clamped to 125..20000 Hz.
            signal.Frequency = 50;
            Assert.Equal(125, signal.Frequency);
            signal.Frequency = 30000;
            Assert.Equal(20000, signal.Frequency);
            // 1414 Hz is half an octave above 1000, so log interpolation lands halfway: left 30 +
            // 10·0.5 = 35, plus 10 gives 45; right 95 − 35·0.5 = 77.5, plus 10 gives 87.5,
            // expected as 88.
            signal.Frequency = 1000 * Math.Sqrt(2);
            Assert.Equal(45, signal.Level);
            Assert.Equal(88, signal.Level2);
            // With FollowAudiogram off, returning to 1000 Hz keeps 45 instead of going back to 40.
            m_test.FollowAudiogram = false;
            signal.Frequency = 1000;
            Assert.Equal(45, signal.Level);

            // Bandwidth is clamped to 0..6 and Order to at most 16.
            signal.Bandwidth = 10;
            Assert.Equal(6, signal.Bandwidth);
            signal.Bandwidth = -1;
            Assert.Equal(0, signal.Bandwidth);
            signal.Order = 20;
            Assert.Equal(16, signal.Order);

            // While linked, Bandwidth and Order write both their Lo and Hi values.
            signal.Bandwidth = 1;
            signal.Order = 2;
            Assert.Equal((1, 1, 2, 2), (signal.BandwidthLo, signal.BandwidthHi, signal.OrderLo, signal.OrderHi));

            // Unlinked, the Hi values change alone; at 1000 Hz a low bandwidth of 1 and a high of
            // 2 are expected to give edges of 500 and 3000 Hz.
            signal.IsLinked = false;
            signal.BandwidthHi = 2;
            signal.OrderHi = 4;
            Assert.Equal((1, 2, 2, 4), (signal.BandwidthLo, signal.BandwidthHi, signal.OrderLo, signal.OrderHi));
            Assert.Equal(500, signal.FrequencyLo);
            Assert.Equal(3000, signal.FrequencyHi);
        }

        [Fact]
        public void SetTinnitusType_GivesTheTypesFrequencyAndBandwidthLinked()
        {
            var signal = Open();
            signal.IsLinked = false;

            // For WideBand the type sets 2000 Hz and bandwidth 3, and links the signal again.
            signal.SetTinnitusType(TinnitusType.WideBand);

            Assert.True(signal.IsLinked);
            Assert.Equal(2000, signal.Frequency);
            Assert.Equal(3, signal.Bandwidth);
        }

        [Fact]
        public void Store_FillsOneStoredPoint()
        {
            var signal = Open();
            signal.IsLinked = false;
            signal.BandwidthLo = 0.5;
            signal.BandwidthHi = 1;
            signal.PulseTime = 200;

            // The high bandwidth widens to 2 only before MML, so NoiseShape keeps 0.5/1 while
            // MmlNoiseShape holds 0.5/2.
            StoreAll(signal, () => signal.BandwidthHi = 2);

            var point = Assert.Single(m_test.DataSet.TinnitusPoints);
            Assert.Same(point, signal.Result);
            Assert.Equal((Earside.Both, 1000.0, false), (point.Earside, point.Frequency, point.IsLinked));
            Assert.Equal((50.0, 60.0), (point.LeftLevel, point.RightLevel));
            Assert.Equal((20.0, 25.0), (point.LeftThreshold, point.RightThreshold));
            Assert.Equal((70.0, 80.0), (point.LeftMml, point.RightMml));
            Assert.Equal(new[] { 0.5, 1 }, point.NoiseShape.Select(n => n.Bandwidth));
            Assert.Equal(new[] { 0.5, 2 }, point.MmlNoiseShape.Select(n => n.Bandwidth));
            Assert.Equal(200, point.PulseTime);
            Assert.Equal(OutputType.Headphones, point.TransducerData.OutputType);
            // Result is the stored point itself; storing marks the data set modified and adds one
            // legend entry.
            Assert.True(m_test.DataSet.IsModified);
            Assert.Equal(1, m_test.LegendViewModels.Count);

            // Once a point is stored, the frequency stays 1000 Hz.
            signal.Frequency = 3000;
            Assert.Equal(1000, signal.Frequency);
        }

        [Fact]
        public void Store_OneEarKeepsOnlyThatEar()
        {
            // The stored left-ear point switches the test to Earside.Left on open.
            OpenWithStoredPoints(Earside.Left, 1000);
            var signal = m_test.SelectedSignal;

            m_test.Level = 55;
            signal.StorePitch();

            Assert.Equal(Earside.Left, m_test.Earside);
            // In one-ear mode the level is copied to Level2, and RightLevel stays null on the
            // stored point.
            Assert.Equal(55, signal.Level2);
            Assert.Equal(55, signal.Result.GetLevel());
            Assert.Null(signal.Result.RightLevel);
        }

        [Fact]
        public void Restore_BringsBackWhatEachStored()
        {
            var signal = Open();
            // Pitch and threshold are stored with bandwidth 0.5, MML with 1; moving the shape to
            // 3/5 afterwards means each restore must bring back its own values.
            signal.Bandwidth = 0.5;
            signal.Order = 2;
            StoreAll(signal, () => signal.Bandwidth = 1);
            signal.Bandwidth = 3;
            signal.Order = 5;

            // Pitch restores 50/60 with 0.5, MML 70/80 with 1, threshold 20/25 with 0.5; Order
            // returns to 2 each time.
            signal.RestorePitchCommand.Execute(null);
            Assert.Equal((50.0, 60.0, 0.5, 2), (signal.Level, signal.Level2, signal.Bandwidth, signal.Order));
            signal.RestoreMmlCommand.Execute(null);
            Assert.Equal((70.0, 80.0, 1.0, 2), (signal.Level, signal.Level2, signal.Bandwidth, signal.Order));
            signal.RestoreThresholdCommand.Execute(null);
            Assert.Equal((20.0, 25.0, 0.5, 2), (signal.Level, signal.Level2, signal.Bandwidth, signal.Order));

            // The pitch shape was stored linked, so restoring it resets both sides to 0.5 even
            // after Hi moved alone.
            signal.IsLinked = false;
            signal.BandwidthHi = 3;
            signal.RestorePitchCommand.Execute(null);
            Assert.Equal((0.5, 0.5), (signal.BandwidthLo, signal.BandwidthHi));
        }

        [Fact]
        public void DeleteSignal_RemovesItFromTestAndDeviceAndSelectsAnother()
        {
            OpenWithStoredPoints(Earside.Both, 1000, 2000);
            var first = m_test.SelectedSignal;
            var second = m_test.TinnitusSignals[1];

            // Deleting the selected signal removes it from the test and the device, and selection
            // moves to the remaining one.
            first.DeleteSignalCommand.Execute(null);

            Assert.Same(second, Assert.Single(m_test.TinnitusSignals));
            Assert.Single(m_device.TinnitusControl.Signals);
            Assert.Same(second, m_test.SelectedSignal);
        }

        [Fact]
        public void SelectAndPlay()
        {
            OpenWithStoredPoints(Earside.Both, 1000, 2000);
            var first = m_test.TinnitusSignals[0];
            var second = m_test.TinnitusSignals[1];

            // A mouse down selects the signal; only the selected one plays until PlayAll is set.
            second.OnMouseDownCommand.Execute(null);

            Assert.Same(second, m_test.SelectedSignal);
            Assert.Equal((false, true), (first.IsPlaying, second.IsPlaying));

            m_test.PlayAll = true;

            Assert.Equal((true, true), (first.IsPlaying, second.IsPlaying));
        }

        [Fact]
        public void Reload_MakesEachStoredPointASignalAgain()
        {
            var signal = Open();
            m_test.Level = 50;
            m_test.Level2 = 60;
            signal.StorePitch();

            // After Deactivate(false), Activate rebuilds a signal from the stored point, selects
            // it and gives it the same Result with its levels.
            m_test.Deactivate(false);
            m_test.Activate();

            var reloaded = Assert.Single(m_test.TinnitusSignals);
            Assert.Same(reloaded, m_test.SelectedSignal);
            Assert.Same(signal.Result, reloaded.Result);
            Assert.Equal((50.0, 60.0), (reloaded.Level, reloaded.Level2));
        }

        [Fact]
        public void Reload_RightEarPointGetsItsRightLevelBack()
        {
            OpenWithStoredPoints(Earside.Right, 1000);

            Assert.Equal(60, m_test.SelectedSignal.Level2);
        }

        [Fact]
        public void Legend_FollowsTheDataSet()
        {
            OpenWithStoredPoints(Earside.Both, 1000, 2000);
            Assert.Equal(2, m_test.LegendViewModels.Count);

            // The legend follows the newly given session, which holds no points, so it drops to
            // zero.
            m_test.UpdateDataSet(new Session(ModuleId.Audiometry));

            Assert.Equal(0, m_test.LegendViewModels.Count);
        }

        [Fact]
        public void Setup_ThresholdOffsetSetsWhereTheNextActivateStarts()
        {
            ((TinnitusSetupViewModel)m_test.Setup).ThresholdOffset = 20;

            // The offset set before opening makes the start level 30 + 20 = 50.
            var signal = Open();

            Assert.Equal(50, signal.Level);
        }

        [Fact]
        public void WithoutAudiogram_SignalStartsAt70()
        {
            // With no audiometry test there is no audiogram, so both ears start at 70 dB.
            m_audViewModel.Tests.Clear();

            var signal = Open();

            Assert.Equal((70.0, 70.0), (signal.Level, signal.Level2));
        }

        [Fact]
        public void Levels()
        {
            Open();

            // Both levels cap at the 100 dB device maximum, where the up command is disabled.
            m_test.Level = 150;
            m_test.Level2 = 150;
            Assert.Equal((100, 100), (m_test.Level, m_test.Level2));
            Assert.False(m_test.Level2UpCommand.CanExecute(null));

            // Down and up commands step by 1 dB: 100 → 99 → 100.
            m_test.LevelDownCommand.Execute(null);
            m_test.Level2DownCommand.Execute(null);
            Assert.Equal((99, 99), (m_test.Level, m_test.Level2));
            m_test.LevelUpCommand.Execute(null);
            Assert.Equal(100, m_test.Level);

            // One pulse time sets the device's on and off times alike.
            m_test.PulseTime = 300;
            Assert.Equal((300, 300), (m_device.PulseOnTime, m_device.PulseOffTime));
        }
    }
}
