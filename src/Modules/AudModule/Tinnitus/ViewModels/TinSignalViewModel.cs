/*
 * Presents one tinnitus matching signal to the UI. Getters read the wrapped ITinnitusSignal, and
 * setters clamp the value, write it back and raise change notifications for every dependent
 * property, including the Response curve. The noise around the tone has a low side (index 0) and a
 * high side (index 1), which are kept identical while IsLinked is true. The store methods copy the
 * current levels and noise shape into a single TinnitusPoint, which is created on the first store
 * and added to the owning test's data set. The restore commands write those values back through
 * the same setters, and once a result exists Frequency can no longer change.
 */
using Common.Config.TestSettings.Aud;
using Common.Data.Common;
using Common.Data.Tinnitus;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Enums;
using Common.Interfaces.ModuleInterface;
using Seldavex.MvvmTools.Commands;
using Seldavex.MvvmTools.Helpers.Implementations;
using Modules.AudModule.Tinnitus.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Modules.AudModule.Tinnitus.ViewModels
{
    /// <summary>
    /// The owning test view model supplies thresholds, settings, the data set, selection and
    /// removal. Every signal parameter lives in m_signal, except the link flag, the selection flag
    /// and the stored result, which are kept in fields here.
    /// </summary>
    public class TinSignalViewModel : PropertyChangeHelper
    {
        #region Ctor
        private readonly TinnitusTestViewModel m_testVm;
        private readonly ITinnitusSignal m_signal;

        /// <summary>
        /// With a stored point, the ear side, frequency and link flag are taken from it. Without
        /// one, the link flag only reflects whether the two noise sides currently compare equal.
        /// </summary>
        public TinSignalViewModel(TinnitusTestViewModel testVm, ITinnitusSignal signal, TinnitusPoint tinPoint = null)
        {
            m_testVm = testVm;
            m_signal = signal;
            if (tinPoint != null)
            {
                Earside = tinPoint.Earside;
                Frequency = tinPoint.Frequency;
                IsLinked = tinPoint.IsLinked;
                // m_result is assigned only after Frequency is set, because the Frequency setter
                // ignores writes once a result exists; assigning it first would leave the signal
                // at its old frequency.
                m_result = tinPoint;
            }
            else
            {
                // This writes the field directly, so no notification is raised and the noise sides
                // are not copied the way the IsLinked setter would copy them.
                m_isLinked = signal.GetNoise(0).Equals(signal.GetNoise(1));
            }

            OnMouseDownCommand = new Command(OnMouseDown);
            RestorePitchCommand = new Command(RestorePitch);
            RestoreThresholdCommand = new Command(RestoreThreshold);
            RestoreMmlCommand = new Command(RestoreMml);
            OnMouseWheelAction = OnMouseWheel;
            DeleteSignalCommand = new Command(Delete);
        }
        #endregion

        #region Ranges
        public TinnitusDataSet DataSet => m_testVm.DataSet;
        internal ITinnitusSignal Signal => m_signal;
        /// <summary>
        /// A new tuple is built on each read. Adjust clamps frequency to 125..20000 and bandwidth
        /// to 0..6, and the order is bounded to 0..16.
        /// </summary>
        public Tuple<double, double> FrequencyRange => new Tuple<double, double>(125, 20000);
        public Tuple<double, double> BandwidthRange => new Tuple<double, double>(0, 6);
        public Tuple<int, int> OrderRange => new Tuple<int, int>(0, 16);
        public IEarsideController EarsideController => m_testVm.EarsideController;
        public TinnitusSettings TinSettings => m_testVm.TinSettings;
        public IPatientResponse PatientResponse => m_testVm.PatientResponse;
        #endregion

        #region Signal parameters
        public bool IsBinaural => Earside.IsBinaural();

        public Earside Earside
        {
            get
            {
                return m_signal.Earside;
            }
            set
            {
                // Changing the ear side changes which per-ear levels apply, so the level-related
                // properties are re-announced, but only when the value actually changed.
                if (SetProperty(value, Earside, () =>
                {
                    m_signal.Earside = value;
                }))
                {
                    OnPropertyChanged("MaxLevel");
                    OnPropertyChanged("MaxLevel2");
                    OnPropertyChanged("Level");
                    OnPropertyChanged("Level2");
                    OnPropertyChanged("CommonLevel");
                    OnPropertyChanged("IsBinaural");
                    OnPropertyChanged("Response");
                }
            }
        }


        public double Frequency
        {
            get
            {
                return m_signal.Frequency;
            }
            set
            {
                // Once a result exists, every write is ignored, including frequency clicks from
                // the graph and SetTinnitusType.
                if (Result != null)
                {
                    return;
                }
                // Out-of-range values are clamped, e.g. 30000 becomes 20000 and 50 becomes 125.
                value = Adjust(value, FrequencyRange);
                if (SetProperty(value, Frequency, () =>
                {
                    m_signal.Frequency = value;
                }))
                {
                    // With FollowAudiogram on, moving the tone also moves the levels to the
                    // audiogram threshold at the new frequency.
                    MoveLevels();
                    OnPropertyChanged("FrequencyLo");
                    OnPropertyChanged("FrequencyHi");
                    OnPropertyChanged("MaxLevel");
                    OnPropertyChanged("MaxLevel2");
                    OnPropertyChanged("Level");
                    OnPropertyChanged("Level2");
                    OnPropertyChanged("Response");
                    if (m_result != null)
                    {
                        m_result.Frequency = Frequency;
                    }
                }
            }
        }

        public double Level
        {
            get
            {
                // Level is the left-ear level and Level2 is the right-ear level.
                return m_signal.GetLevel(Earside.Left);
            }
            set
            {
                if (SetProperty(value, Level, () =>
                {
                    // For a binaural signal only the left level is written. Otherwise the value
                    // goes to Earside.Both, so on a one-ear signal Level and Level2 both take this
                    // value.
                    m_signal.SetLevel(Earside.IsBinaural() ? Earside.Left : Earside.Both, value);
                }))
                {
                    OnPropertyChanged("CommonLevel");
                    OnPropertyChanged("Response");
                }
            }
        }

        public double Level2
        {
            get
            {
                return m_signal.GetLevel(Earside.Right);
            }
            set
            {
                if (SetProperty(value, Level2, () =>
                {
                    // This mirrors Level: it writes the right ear only when the signal is
                    // binaural, and both ears otherwise.
                    m_signal.SetLevel(Earside.IsBinaural() ? Earside.Right : Earside.Both, value);
                }))
                {
                    OnPropertyChanged("CommonLevel");
                    OnPropertyChanged("Response");
                }
            }
        }


        /// <summary>
        /// Sets each ear the signal covers to its audiogram threshold at the current Frequency plus
        /// TinSettings.ThresholdOffset, e.g. a threshold of 30 with an offset of 10 gives 40. An
        /// ear with no threshold found keeps its level, and nothing happens unless the test's
        /// FollowAudiogram is on.
        /// </summary>
        private void MoveLevels()
        {
            if (!m_testVm.FollowAudiogram)
            {
                return;
            }

            if (Earside.IsIntersected(Earside.Left))
            {
                int? threshold = m_testVm.FindThreshold(Earside.Left, Frequency);
                if (threshold != null)
                {
                    Level = threshold.Value + TinSettings.ThresholdOffset;
                }
            }

            if (Earside.IsIntersected(Earside.Right))
            {
                int? threshold = m_testVm.FindThreshold(Earside.Right, Frequency);
                if (threshold != null)
                {
                    Level2 = threshold.Value + TinSettings.ThresholdOffset;
                }
            }
        }

        /// <summary>
        /// For one-ear signals this reports Level when the side is Earside.Left and Level2 for any
        /// other one-ear side. For binaural signals it reports the louder ear, e.g. 40 and 55 give
        /// 55.
        /// </summary>
        public double CommonLevel => !IsBinaural ? (Earside == Earside.Left ? Level : Level2) : Math.Max(Level, Level2);

        public double MaxLevel => m_signal.GetMaxLevel(Earside.Left);
        public double MaxLevel2 => m_signal.GetMaxLevel(Earside.Right);

        #endregion

        #region "GUI parameters"

        private bool m_isSelected;
        public bool IsSelected
        {
            get
            {
                return m_isSelected;
            }
            set
            {
                SetProperty(value, ref m_isSelected, "IsSelected");
            }
        }

        /// <summary>
        /// Defaults to true; the constructor overrides it from the stored point or from comparing
        /// the two noise sides.
        /// </summary>
        private bool m_isLinked = true;
        public bool IsLinked
        {
            get
            {
                return m_isLinked;
            }
            set
            {
                if (!SetProperty(value, ref m_isLinked, "IsLinked"))
                {
                    return;
                }

                if (IsLinked)
                {
                    // Linking copies the low-side noise onto index 1, overwriting the high side,
                    // so the shared Order, Attenuation and Bandwidth values read from index 0
                    // apply to both sides.
                    m_signal.SetNoise(m_signal.GetNoise(0), 1);
                    OnPropertyChanged("Order");
                    OnPropertyChanged("Attenuation");
                    OnPropertyChanged("Bandwidth");
                    OnPropertyChanged("FrequencyLo");
                    OnPropertyChanged("FrequencyHi");
                    OnPropertyChanged("Response");
                }
                else
                {
                    // Unlinking changes no noise data; it only re-announces the per-side values so
                    // bound controls show them separately.
                    OnPropertyChanged("OrderLo");
                    OnPropertyChanged("AttenuationLo");
                    OnPropertyChanged("BandwidthLo");
                    OnPropertyChanged("FrequencyLo");
                    OnPropertyChanged("OrderHi");
                    OnPropertyChanged("AttenuationHi");
                    OnPropertyChanged("BandwidthHi");
                    OnPropertyChanged("FrequencyHi");
                }
            }
        }

        /// <summary>
        /// Clamps value into the inclusive range Item1..Item2.
        /// </summary>
        private double Adjust(double value, Tuple<double, double> range)
        {
            return Math.Max(Math.Min(value, range.Item2), range.Item1);
        }

        private int Adjust(int value, Tuple<int, int> range)
        {
            return Math.Max(Math.Min(value, range.Item2), range.Item1);
        }

        public int Order
        {
            get
            {
                // The shared order is read from the low side, index 0, just as OrderLo is.
                return m_signal.AttenuationToOrder(m_signal.GetNoise(0).Slope);
            }
            set
            {
                // The check compares the unclamped value, so a request outside 0..16 still passes
                // and is clamped below.
                if (Order == value)
                {
                    return;
                }
                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(0);
                noise.Slope = m_signal.OrderToAttenuation(Adjust(value, OrderRange));
                // Index 2 is written here and again inside UpdateSignal, which also uses 2 because
                // channel is 2; what = 2 marks an order change.
                m_signal.SetNoise(noise, 2);
                UpdateSignal(noise, 2, 2);
            }
        }

        public int OrderLo
        {
            get
            {
                return m_signal.AttenuationToOrder(m_signal.GetNoise(0).Slope);
            }
            set
            {
                if (OrderLo == value)
                {
                    return;
                }
                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(0);
                noise.Slope = m_signal.OrderToAttenuation(Adjust(value, OrderRange));
                // When linked, the low-side change is written with index 2, as Order does, and
                // UpdateSignal then writes it again.
                m_signal.SetNoise(noise, IsLinked ? 2 : 0);
                UpdateSignal(noise, 0, 2);
            }
        }

        public int OrderHi
        {
            get
            {
                return m_signal.AttenuationToOrder(m_signal.GetNoise(1).Slope);
            }
            set
            {
                if (value == OrderHi)
                {
                    return;
                }
                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(1);
                noise.Slope = m_signal.OrderToAttenuation(Adjust(value, OrderRange));
                // Only UpdateSignal writes the high side here, with index 1 when unlinked or 2
                // when linked.
                UpdateSignal(noise, 1, 2);
            }
        }

        /// <summary>
        /// The attenuation values are converted back from the order rather than read from the
        /// stored slope directly.
        /// </summary>
        public double Attenuation => m_signal.OrderToAttenuation(Order);

        public double AttenuationLo => m_signal.OrderToAttenuation(OrderLo);

        public double AttenuationHi => m_signal.OrderToAttenuation(OrderHi);

        public double Bandwidth
        {
            get
            {
                return m_signal.GetNoise(0).Bandwidth;
            }
            set
            {
                // Clamping happens before the equality check, so a request beyond 0..6 that clamps
                // to the current value does nothing.
                value = Adjust(value, BandwidthRange);
                if (value == Bandwidth)
                    return;

                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(0);
                noise.Bandwidth = value;
                // Channel 2 with what = 1 announces the bandwidth and edge frequencies of both
                // sides.
                UpdateSignal(noise, 2, 1);
            }
        }

        public double BandwidthLo
        {
            get
            {
                return m_signal.GetNoise(0).Bandwidth;
            }
            set
            {
                value = Adjust(value, BandwidthRange);
                if (value == BandwidthLo)
                    return;

                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(0);
                noise.Bandwidth = value;
                UpdateSignal(noise, 0, 1);
            }
        }

        public double BandwidthHi
        {
            get
            {
                return m_signal.GetNoise(1).Bandwidth;
            }
            set
            {
                value = Adjust(value, BandwidthRange);
                if (value == BandwidthHi)
                    return;

                ITinnitusSignal.NoiseShape noise = m_signal.GetNoise(1);
                noise.Bandwidth = value;
                UpdateSignal(noise, 1, 1);
            }
        }

        /// <summary>
        /// The lower edge of the noise band is Frequency divided by (BandwidthLo + 1), e.g. 4000 Hz
        /// with BandwidthLo 1 gives 2000 Hz. The 0..6 bandwidth clamp keeps the edge between
        /// Frequency/7 and Frequency.
        /// </summary>
        public double FrequencyLo
        {
            get
            {
                return Frequency / (BandwidthLo + 1);
            }
            set
            {
                // This is the inverse of the getter: a 1000 Hz edge at 4000 Hz gives BandwidthLo
                // 3. An edge above Frequency gives a negative bandwidth, which the clamp turns
                // into 0.
                BandwidthLo = Frequency / value - 1;
            }
        }

        public double FrequencyHi
        {
            get
            {
                // The upper edge is Frequency times (BandwidthHi + 1), e.g. 4000 Hz with
                // BandwidthHi 1 gives 8000 Hz; the bandwidth clamp caps it at 7 times Frequency.
                return Frequency * (BandwidthHi + 1);
            }
            set
            {
                // For example, 8000 Hz at a Frequency of 4000 Hz gives BandwidthHi 1.
                BandwidthHi = (value / Frequency) - 1;
            }
        }

        public double ToneToNoiseRatio
        {
            get
            {
                // Falls back to 0.3 while no signal is set.
                return m_signal?.ToneToNoiseRatio ?? 0.3;
            }
            set
            {
                SetProperty(value, ToneToNoiseRatio, (() =>
                {
                    m_signal.ToneToNoiseRatio = value;
                }), "ToneToNoiseRatio");
            }
        }

        public double PulseTime
        {
            get
            {
                return m_signal?.PulseTime ?? 1000;
            }
            set
            {
                SetProperty(value, PulseTime, () =>
                {
                    // The value is stored as an int, so fractions are truncated, e.g. 250.9
                    // becomes 250.
                    m_signal.PulseTime = (int)value;
                }, "PulseTime");
            }
        }


        /// <summary>
        /// Writes the noise shape, then raises notifications. channel is 0 for the low side, 1 for
        /// the high side and 2 for the shared properties, and what is a bit mask: 1 for bandwidth,
        /// 2 for order. channel + 1 turns the side into a mask as well: 0 gives 1 (low), 1 gives 2
        /// (high) and 2 gives 3 (both). When linked, index 2 is written and every side is
        /// announced.
        /// </summary>
        private void UpdateSignal(ITinnitusSignal.NoiseShape noise, int channel, int what)
        {
            m_signal.SetNoise(noise, IsLinked ? 2 : channel);

            if((what & 1) != 0)
            {
                // Because + binds tighter than &, this tests (channel + 1) & 1.
                if (IsLinked || (channel + 1 & 1) != 0)
                {
                    OnPropertyChanged("BandwidthLo");
                    OnPropertyChanged("FrequencyLo");
                }

                if (IsLinked || (channel + 1 & 2) != 0)
                {
                    OnPropertyChanged("BandwidthHi");
                    OnPropertyChanged("FrequencyHi");
                }

                if (IsLinked)
                {
                    OnPropertyChanged("Bandwidth");
                }
            }

            if((what & 2) != 0)
            { 
                if (IsLinked || (channel + 1 & 1) != 0)
                {
                    OnPropertyChanged("OrderLo");
                    OnPropertyChanged("AttenuationLo");
                }

                if (IsLinked || (channel + 1 & 2) != 0)
                {
                    OnPropertyChanged("OrderHi");
                    OnPropertyChanged("AttenuationHi");
                }

                if (IsLinked)
                {
                    OnPropertyChanged("Order");
                    OnPropertyChanged("Attenuation");
                }
            }

            // Response is re-announced after every change, since the curve depends on both
            // bandwidth and order.
            OnPropertyChanged("Response");

        }

        public bool IsPlaying
        {
            get
            {
                return m_signal.IsPresented;
            }
            set
            {
                SetProperty(value, IsPlaying, () =>
                {
                    m_signal.IsPresented = value;
                }, "IsPlaying");
            }
        }

        #endregion

        #region Response
        /// <summary>
        /// This is null when there is no signal; otherwise it holds the response points taken from
        /// the signal.
        /// </summary>
        public IList<Point> Response => m_signal?.Response;

        private void Delete()
        {
            // Removal is delegated to the owning test view model.
            m_testVm.RemoveSignal(this);
        }

        public void SetTinnitusType(TinnitusType type)
        {
            // Linking first makes the Bandwidth write below apply to both noise sides. The
            // Frequency write is ignored if a result is already stored.
            IsLinked = true;
            (double freq, double bandwidth) = type.Filter();
            Frequency = freq;
            Bandwidth = bandwidth;
        }
        #endregion

        #region Tuning
        private TinnitusPoint m_result;

        /// <summary>
        /// Creates the result point only once, capturing the ear side, frequency, link state and
        /// transducer data for both ears, and adds it to the data set. Later stores fill in this
        /// same point.
        /// </summary>
        private void FixResult()
        {
            if (m_result != null)
            {
                return;
            }
            m_result = new TinnitusPoint
            {
                Earside = Earside,
                Frequency = Frequency,
                IsLinked = IsLinked,
                TransducerData = m_testVm.OutputsViewModel.CreateTransducerData(Earside.Both)
            };
            DataSet.TinnitusPoints.Add(m_result);
        }

        /// <summary>
        /// A linked signal produces one entry and an unlinked one produces two, low then high.
        /// RestoreNoiseShape reads the first and last entries, so both forms restore.
        /// </summary>
        private ITinnitusSignal.NoiseShape[] MakeNoiseShape()
        {
            if (IsLinked)
            {
                return new[] {new ITinnitusSignal.NoiseShape(){Bandwidth = BandwidthLo, Slope = m_signal.OrderToAttenuation(OrderLo)}};
            }
            return new[]
            {
                new ITinnitusSignal.NoiseShape(){Bandwidth = BandwidthLo, Slope = m_signal.OrderToAttenuation(OrderLo)},
                new ITinnitusSignal.NoiseShape(){Bandwidth = BandwidthHi, Slope = m_signal.OrderToAttenuation(OrderHi)}
            };
        }

        #region Pitch
        public void StorePitch()
        {
            FixResult();
            // Pitch stores the levels, the noise shape and the pulse time; threshold stores only
            // the levels; MML stores the levels with its own noise shape.
            m_result.SetLevel(Earside, Level, Level2);
            m_result.NoiseShape = MakeNoiseShape();
            m_result.PulseTime = PulseTime;
            UpdateStored();
        }
        #endregion

        #region Threshold
        public void StoreThreshold()
        {
            FixResult();
            m_result.SetThreshold(Earside, Level, Level2);
            UpdateStored();
        }
        #endregion

        #region MML
        public void StoreMml()
        {
            FixResult();
            m_result.SetMml(Earside, Level, Level2);
            m_result.MmlNoiseShape = MakeNoiseShape();
            UpdateStored();
        }
        #endregion

        public TinnitusPoint Result
        {
            get { return m_result; }
            set
            {
                // Replacing the result from outside also marks the data set modified, and
                // Frequency becomes locked while the result is non-null.
                if (SetProperty(value, ref m_result, "Result"))
                {
                    UpdateStored();
                }
            }
        }

        /// <summary>
        /// Marks the data set modified and refreshes the three stored-state flags.
        /// </summary>
        private void UpdateStored()
        {
            OnPropertyChanged("Result");
            DataSet.IsModified = true;

            OnPropertyChanged("IsPitchStored");
            OnPropertyChanged("IsThresholdStored");
            OnPropertyChanged("IsMmlStored");
        }

        /// <summary>
        /// Each flag is true when either ear has a stored value, and false when there is no result.
        /// </summary>
        public bool IsPitchStored => m_result?.LeftLevel != null || m_result?.RightLevel != null;

        public bool IsThresholdStored => m_result?.LeftThreshold != null || m_result?.RightThreshold != null;

        public bool IsMmlStored => m_result?.LeftMml != null || m_result?.RightMml != null;


        #endregion
        #region "Commands and invocations"

        private void OnMouseDown()
        {
            // Clicking a signal makes it the test's selected signal, which is the one the graph
            // moves on frequency clicks.
            m_testVm.SelectedSignal = this;
        }
        public Command OnMouseDownCommand { get; private set; }

        /// <summary>
        /// A missing shape leaves the current noise untouched. Unlinked restores take the low side
        /// from the first entry and the high side from the last, so a one-entry shape restores both
        /// sides alike. Writes go through the public setters, so clamping and notifications still
        /// apply.
        /// </summary>
        private void RestoreNoiseShape(ITinnitusSignal.NoiseShape[] noiseShape)
        {
            if (noiseShape == null)
            {
                return;
            }
            if (IsLinked)
            {
                Bandwidth = noiseShape[0].Bandwidth;
                Order = m_signal.AttenuationToOrder(noiseShape[0].Slope);
            }
            else
            {
                BandwidthLo = noiseShape[0].Bandwidth;
                OrderLo = m_signal.AttenuationToOrder(noiseShape[0].Slope);
                BandwidthHi = noiseShape[noiseShape.Length - 1].Bandwidth;
                OrderHi = m_signal.AttenuationToOrder(noiseShape[noiseShape.Length - 1].Slope);
            }
        }

        public void Restore()
        {
            RestorePitch();
        }

        private void RestorePitch()
        {
            // Selection happens before the null check, so the signal is selected even when there
            // is nothing to restore.
            m_testVm.SelectedSignal = this;
            if (m_result == null)
            {
                return;
            }
            // The left value is restored whenever it is present, and the right value only when the
            // signal covers the right ear. On a one-ear signal the Level setter writes both ears.
            if (m_result.LeftLevel != null)
            {
                Level = m_result.LeftLevel.Value;
            }
            if (Earside.IsIntersected(Earside.Right))
            {
                if (m_result.RightLevel != null)
                {
                    Level2 = m_result.RightLevel.Value;
                }
            }
            RestoreNoiseShape(m_result.NoiseShape);
        }

        private void RestoreThreshold()
        {
            m_testVm.SelectedSignal = this;
            if (m_result == null)
            {
                return;
            }
            if (m_result.LeftThreshold != null)
            {
                Level = m_result.LeftThreshold.Value;
            }
            if (Earside.IsIntersected(Earside.Right))
            {
                if (m_result.RightThreshold != null)
                {
                    Level2 = m_result.RightThreshold.Value;
                }
            }
            // The threshold restore reuses the pitch noise shape, since StoreThreshold saves no
            // shape of its own.
            RestoreNoiseShape(m_result.NoiseShape);
        }

        private void RestoreMml()
        {
            m_testVm.SelectedSignal = this;
            if (m_result == null)
            {
                return;
            }
            if (m_result.LeftMml != null)
            {
                Level = m_result.LeftMml.Value;
            }
            if (Earside.IsIntersected(Earside.Right))
            {
                if (m_result.RightMml != null)
                {
                    Level2 = m_result.RightMml.Value;
                }
            }

            // MML restores the separate noise shape saved by StoreMml.
            RestoreNoiseShape(m_result.MmlNoiseShape);
        }

        private void OnMouseWheel(int delta)
        {
            // Passes this signal and the wheel delta to the test view model, which handles the
            // wheel.
            m_testVm?.OnMouseWheel(this, delta);
        }

        public Command RestorePitchCommand { get; private set; }

        public Command RestoreThresholdCommand { get; private set; }

        public Command RestoreMmlCommand { get; private set; }
        public Action<int> OnMouseWheelAction { get; }

        #endregion

        #region "Delete"

        public Command DeleteSignalCommand { get; }

        #endregion


        public override string ToString()
        {
            return $"Signal {Frequency}";
        }

    }
}
