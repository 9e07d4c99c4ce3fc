// Stand-in for the suite's UI elements and common helpers: side panels, icons, legends, the audiogram graph's
// view model base, the audiometry test that holds the audiogram, keyboard state and frequency calculations.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Data.Aud.Audiometry;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Enums;
using Common.Interfaces.ModuleInterface;
using Common.SelviTixUiElements.Module.ViewModels.Common;
using Seldavex.MvvmTools.Collections;
using Seldavex.MvvmTools.Collections.Interfaces;
using Seldavex.MvvmTools.Helpers.Implementations;

namespace SelviTixUiElements.Elements
{
    public class BaseSidePanel
    {
        public BaseSidePanel(FrameworkElement icon, FrameworkElement content)
        {
            Icon = icon;
            Content = content;
        }

        public FrameworkElement Icon { get; }
        public FrameworkElement Content { get; }
    }
}

namespace Common.Icons
{
    public class ControlsIcon : TextBlock
    {
        public ControlsIcon()
        {
            Text = "Controls";
        }
    }
}

namespace Common.SelviTixUiElements.Module.ViewModels.Common
{
    public abstract class LegendItemViewModel : PropertyChangeHelper
    {
        private Color m_lineColor;
        private string m_description;

        public Color LineColor
        {
            get { return m_lineColor; }
            set { SetProperty(value, ref m_lineColor, nameof(LineColor)); }
        }

        public string Description
        {
            get { return m_description; }
            set { SetProperty(value, ref m_description, nameof(Description)); }
        }

        public abstract string Comment { get; set; }

        protected abstract void UpdateDescription();
    }

    public class LegendCommands
    {
        public LegendCommands(ICommand deleteCommand)
        {
            DeleteCommand = deleteCommand;
        }

        public ICommand DeleteCommand { get; }
    }
}

namespace Modules.BaseModule.ViewModels.Common
{
    public class BaseLegendViewModel
    {
        protected readonly LegendItemViewModel m_legendItemViewModel;

        public BaseLegendViewModel(LegendItemViewModel legendItemViewModel, LegendCommands commands)
        {
            m_legendItemViewModel = legendItemViewModel;
            Commands = commands;
        }

        public LegendItemViewModel LegendItemViewModel => m_legendItemViewModel;
        public LegendCommands Commands { get; }
    }
}

namespace Common.SelviTixUiElements.Module.ViewModels.Aud.Audiometry.Audiogram
{
    public class AudiogramCurveViewModel
    {
        public AudiogramCurveViewModel(Earside earside, params AudiogramPoint[] points)
        {
            Earside = earside;
            Points = points;
        }

        public Earside Earside { get; }
        public IList<AudiogramPoint> Points { get; }
    }

    public interface IAudiometryDataViewModel : ITestViewModel
    {
        IObservableCollection<AudiogramCurveViewModel> AudiogramCurveViewModels { get; }
    }

    /// <summary>The suite's audiometry test, reduced to the audiogram it holds.</summary>
    public class AudiometryTestViewModel : IAudiometryDataViewModel
    {
        public TestId TestId => TestId.Audiometry;
        public IObservableCollection<AudiogramCurveViewModel> AudiogramCurveViewModels { get; } = new ObservableCollection<AudiogramCurveViewModel>();
    }

    /// <summary>The audiogram graph's view model. The renderer is not rebuilt: positions are the canvas's own.</summary>
    public abstract class BaseAudiogramGraphViewModel : PropertyChangeHelper
    {
        protected int m_startFrequency = 125;
        protected int m_stopFrequency = 8000;
        protected int m_startLevel;
        protected int m_stopLevel;
        protected int m_graphXMin = 125;
        protected int m_graphXMax = 8000;
        protected int m_graphYMin;
        protected int m_graphYMax;
        private Earside m_earside;
        // Kept as two numbers, not a Point, so that the view model loads where WPF does not.
        private double m_mouseX;
        private double m_mouseY;

        protected BaseAudiogramGraphViewModel(Earside earside, IObservableCollection<AudiogramCurveViewModel> audiograms, IEarsideController earsideController, bool isEditable)
        {
            m_earside = earside;
        }

        public virtual ITransducer Transducer => null;
        public FrameworkElement ExtensionOverlay { get; protected set; }
        public FrequencyRange FrequencyRange { get; protected set; }
        public double GraphXMin => m_graphXMin;
        public double GraphXMax => m_graphXMax;
        public double GraphYMin => m_graphYMin;
        public double GraphYMax => m_graphYMax;

        public int StopFrequency
        {
            get { return m_stopFrequency; }
            set { m_stopFrequency = value; }
        }

        public Earside Earside
        {
            get { return m_earside; }
            set { SetProperty(value, ref m_earside, nameof(Earside)); }
        }

        public Point MousePosition
        {
            get { return new Point(m_mouseX, m_mouseY); }
            set
            {
                m_mouseX = value.X;
                m_mouseY = value.Y;
                OnPropertyChanged(nameof(MousePosition));
            }
        }

        protected abstract int RoundFrequency(double doubleValue);
        protected abstract int RoundLevel(double doubleValue);
    }
}

namespace Common.Data.Helpers
{
    public static class KeyboardHelper
    {
        public static bool IsAltDown => (Keyboard.Modifiers & ModifierKeys.Alt) != 0;
        public static bool IsCtrlDown => (Keyboard.Modifiers & ModifierKeys.Control) != 0;
        public static bool IsShiftDown => (Keyboard.Modifiers & ModifierKeys.Shift) != 0;
    }
}

namespace Common.Data.Helpers.Calc
{
    public static class Calc
    {
        /// <summary>The step index of a frequency on a log scale of stepsPerOctave steps from minFrequency.</summary>
        public static int Frequency2Index(double frequency, int stepsPerOctave, double minFrequency)
        {
            return (int)Math.Round(Math.Log2(frequency / minFrequency) * stepsPerOctave, MidpointRounding.AwayFromZero);
        }

        public static double Index2Frequency(int index, int stepsPerOctave, double minFrequency)
        {
            return minFrequency * Math.Pow(2, (double)index / stepsPerOctave);
        }

        /// <summary>Interpolates y linearly over log frequency x.</summary>
        public static double LogInterpolate(double x, double x1, double y1, double x2, double y2)
        {
            return y1 + (y2 - y1) * Math.Log(x / x1) / Math.Log(x2 / x1);
        }
    }
}
