// Stand-in for the audiometer: the device interfaces the module calls and a plain device that keeps what it is told.
// It plays nothing; the tinnitus signals only hold their settings and compute their spectrum.
using System;
using System.Collections.Generic;
using System.Windows;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Enums;
using Common.Interfaces.Hardware;

namespace Common.Interfaces.Hardware
{
    public interface IHardware
    {
        string Name { get; }
        IDevice Device { get; }
    }

    public interface IDevice
    {
        T GetInterface<T>() where T : class;
    }

    public interface IProductInfo
    {
        string Serial { get; }
    }
}

namespace Common.Interfaces.Core.Common
{
    /// <summary>Holds back a device's updates while it lives; the stand-in device applies each change at once, so there is nothing to hold.</summary>
    public sealed class SuspendUpdate : IDisposable
    {
        public SuspendUpdate(object device)
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace Common.Interfaces.Core.Aud
{
    public interface ITransducer
    {
    }

    public interface IPatientResponse
    {
        bool IsEnabled { get; set; }
    }

    public interface IAudiometer
    {
        IHardware Hardware { get; }
        IPatientResponse PatientResponse { get; }
        AudioMode AudioMode { get; set; }
        int PulseOnTime { get; set; }
        int PulseOffTime { get; set; }
        ITinnitusControl ActivateTinnitusControl(bool activate);
    }

    public interface ITinnitusControl
    {
        IList<ITinnitusSignal> Signals { get; }
        ITinnitusSignal CreateSignal();
    }

    public interface ITinnitusSignal
    {
        public struct NoiseShape
        {
            public double Bandwidth { get; set; }
            public double Slope { get; set; }
        }

        Earside Earside { get; set; }
        double Frequency { get; set; }
        double ToneToNoiseRatio { get; set; }
        int PulseTime { get; set; }
        bool IsPresented { get; set; }
        IList<Point> Response { get; }
        double GetLevel(Earside earside);
        void SetLevel(Earside earside, double level);
        double GetMaxLevel(Earside earside);
        NoiseShape GetNoise(int channel);
        void SetNoise(NoiseShape noise, int channel);
        double OrderToAttenuation(int order);
        int AttenuationToOrder(double attenuation);
    }
}

namespace Testa.Devices
{
    public class AudiometerDevice : IHardware, IDevice, IAudiometer, IProductInfo
    {
        public AudiometerDevice(string name, string serial)
        {
            Name = name;
            Serial = serial;
        }

        public string Name { get; }
        public string Serial { get; }
        public IDevice Device => this;
        public IHardware Hardware => this;
        public IPatientResponse PatientResponse { get; } = new PatientResponse();
        public AudioMode AudioMode { get; set; }
        public int PulseOnTime { get; set; }
        public int PulseOffTime { get; set; }
        public ITinnitusControl TinnitusControl { get; private set; }

        public T GetInterface<T>() where T : class
        {
            return this as T;
        }

        public ITinnitusControl ActivateTinnitusControl(bool activate)
        {
            TinnitusControl = activate ? TinnitusControl ?? new TinnitusControl() : null;
            return TinnitusControl;
        }
    }

    public class PatientResponse : IPatientResponse
    {
        public bool IsEnabled { get; set; }
    }

    public class TinnitusControl : ITinnitusControl
    {
        public IList<ITinnitusSignal> Signals { get; } = new List<ITinnitusSignal>();

        public ITinnitusSignal CreateSignal()
        {
            return new TinnitusSignal();
        }
    }

    public class TinnitusSignal : ITinnitusSignal
    {
        /// <summary>The device's maximum output level for a tinnitus signal, in dB.</summary>
        public const double MaxLevel = 100;
        private const double DecibelsPerOrder = 6;

        private readonly ITinnitusSignal.NoiseShape[] m_noise = new ITinnitusSignal.NoiseShape[2];
        private double m_leftLevel;
        private double m_rightLevel;

        public Earside Earside { get; set; } = Earside.Both;
        public double Frequency { get; set; } = 1000;
        public double ToneToNoiseRatio { get; set; }
        public int PulseTime { get; set; }
        public bool IsPresented { get; set; }

        public double GetLevel(Earside earside)
        {
            return earside == Earside.Right ? m_rightLevel : m_leftLevel;
        }

        public void SetLevel(Earside earside, double level)
        {
            if (earside.IsIntersected(Earside.Left))
            {
                m_leftLevel = level;
            }
            if (earside.IsIntersected(Earside.Right))
            {
                m_rightLevel = level;
            }
        }

        public double GetMaxLevel(Earside earside)
        {
            return MaxLevel;
        }

        /// <summary>Channel 0 is the low side of the band, 1 the high side, 2 both.</summary>
        public ITinnitusSignal.NoiseShape GetNoise(int channel)
        {
            return m_noise[channel];
        }

        public void SetNoise(ITinnitusSignal.NoiseShape noise, int channel)
        {
            if (channel != 1)
            {
                m_noise[0] = noise;
            }
            if (channel != 0)
            {
                m_noise[1] = noise;
            }
        }

        public double OrderToAttenuation(int order)
        {
            return order * DecibelsPerOrder;
        }

        public int AttenuationToOrder(double attenuation)
        {
            return (int)Math.Round(attenuation / DecibelsPerOrder, MidpointRounding.AwayFromZero);
        }

        /// <summary>The spectrum: flat between the band edges, falling by each side's slope over the octave beyond.</summary>
        public IList<Point> Response
        {
            get
            {
                var level = Math.Max(m_leftLevel, m_rightLevel);
                var frequencyLo = Frequency / (m_noise[0].Bandwidth + 1);
                var frequencyHi = Frequency * (m_noise[1].Bandwidth + 1);
                return new List<Point>
                {
                    new Point(frequencyLo / 2, level - m_noise[0].Slope),
                    new Point(frequencyLo, level),
                    new Point(Frequency, level),
                    new Point(frequencyHi, level),
                    new Point(frequencyHi * 2, level - m_noise[1].Slope)
                };
            }
        }
    }
}
