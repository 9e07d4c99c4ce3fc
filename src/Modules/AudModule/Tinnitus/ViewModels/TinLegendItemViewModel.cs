/*
 * Keeps a legend entry in step with one tinnitus point. The constructor subscribes to the point's
 * PropertyChanged and then sets the line color from the point's ear side and the description from
 * its values. After that, every property change on the point rebuilds the description, and a
 * change named "Earside" also resets the color. Comment is read from and written to the point
 * itself.
 */
using System.ComponentModel;
using System.Windows.Media;
using Common.Data.Tinnitus;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Common;
using Seldavex.WpfGraph;
using static Common.Interfaces.Enums.SignalSideEnums;
using Color = System.Windows.Media.Color;
namespace Modules.AudModule.Tinnitus.ViewModels
{
    public class TinLegendItemViewModel : LegendItemViewModel
    {


        /// <summary>
        /// Assigned only in the constructor and exposed read-only through TinPoint.
        /// </summary>
        private TinnitusPoint m_tinPoint;

        
        public TinLegendItemViewModel(TinnitusPoint tinPoint)
        {
            m_tinPoint = tinPoint;
            // Subscribing before the first updates means any later edit to the point refreshes the
            // legend without further calls.
            m_tinPoint.PropertyChanged += OnTinPointPropertyChanged;
            UpdateColor();
            UpdateDescription();

        }
        
        public TinnitusPoint TinPoint
        { 
            get { return m_tinPoint; } 
        }
        /// <summary>
        /// Builds the text piece by piece, and each optional part is appended only when its value
        /// is present. For example, a unilateral point at 1000 Hz with level 40 and no noise shape
        /// gives "1000Hz, Level: 40dB".
        /// </summary>
        private string MakeDescription()
        {
            var str = string.Empty;
            str += string.Format("{0:F0}Hz", m_tinPoint.Frequency);
            

            if(m_tinPoint.NoiseShape != null)
            {
                // A linked shape shows only the first entry. An unlinked shape pairs the first and
                // last entries, giving text such as ", Bandwidth: 0.50:1.20".
                if (m_tinPoint.IsLinked)
                {
                    str += string.Format(", Bandwidth: {0:F2}", m_tinPoint.NoiseShape[0].Bandwidth);
                    str += string.Format(", Slope: {0:F0}dB", m_tinPoint.NoiseShape[0].Slope);
                }
                else
                {
                    str += string.Format(", Bandwidth: {0:F2}:{1:F2}", m_tinPoint.NoiseShape[0].Bandwidth, m_tinPoint.NoiseShape[m_tinPoint.NoiseShape.Length - 1].Bandwidth);
                    str += string.Format(", Slope: {0:F0}:{1:F0}:dB", m_tinPoint.NoiseShape[0].Slope, m_tinPoint.NoiseShape[m_tinPoint.NoiseShape.Length - 1].Slope);
                }
            }

            // Binaural points show left and right values as "left:right". Only the left value is
            // tested for null, so the right value is printed however it formats.
            if (m_tinPoint.Earside.IsBinaural())
            {
                if (m_tinPoint.LeftLevel != null)
                {
                    str += string.Format(", Level: {0:F0}:{1:F0}dB", m_tinPoint.LeftLevel, m_tinPoint.RightLevel);
                }

                if (m_tinPoint.LeftThreshold != null)
                {
                    str += string.Format(", Threshold: {0:F0}:{1:F0}dB", m_tinPoint.LeftThreshold, m_tinPoint.RightThreshold);
                }

                if (m_tinPoint.LeftMml != null)
                {
                    str += string.Format(", MML: {0:F0}:{1:F0}dB", m_tinPoint.LeftMml, m_tinPoint.RightMml);
                }
            }
            else
            {
                // For other ear sides, each value comes from the point's getter, which is called
                // once for the test and again for the text.
                if (m_tinPoint.GetLevel() != null)
                {
                    str += string.Format(", Level: {0:F0}dB", m_tinPoint.GetLevel());
                }

                if (m_tinPoint.GetThreshold() != null)
                {
                    str += string.Format(", Threshold: {0:F0}dB", m_tinPoint.GetThreshold());
                }

                if (m_tinPoint.GetMml() != null)
                {
                    str += string.Format(", MML: {0:F0}dB", m_tinPoint.GetMml());
                }
            }

            return str;
        }

        protected override void UpdateDescription()
        {
            Description = MakeDescription();
        }

        private void UpdateColor()
        {

            LineColor = m_tinPoint.Earside.GetLineColor();


        }

        public override string Comment
        {
            get { return m_tinPoint.Comment; }
            set
            {
                // The lambda writes the new text into the point, so the comment lives in the point
                // and not in this item.
                SetProperty(value, Comment, () => { m_tinPoint.Comment = value; });
            }
        }

        private void OnTinPointPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only an Earside change recolors the line, while the description is rebuilt for every
            // change, including Comment edits.
            if (args.PropertyName == nameof(Earside))
            {
                UpdateColor();
            }

            UpdateDescription();
        }
    }
}
