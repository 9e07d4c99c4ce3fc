/*
 * Holds one stored tinnitus match. Each ear has its own nullable level, threshold and MML. The Set
 * methods fill these in pairs, choosing by the sides an Earside includes. The Get methods read one
 * side back, chosen by the point's own Earside. Every property setter goes through SetProperty
 * with the property's name.
 */
using Common.Data.Common;
using Common.Interfaces.Core.Aud;
using Common.Interfaces.Enums;
using Seldavex.MvvmTools.Helpers.Implementations;

namespace Common.Data.Tinnitus
{
    /// <summary>One stored tinnitus match: its pitch, threshold and MML per ear, and the noise shapes.</summary>
    public class TinnitusPoint : PropertyChangeHelper
    {
        #region Fields
        private Earside m_earside;
        private double m_frequency;
        private bool m_isLinked;
        private double? m_leftLevel;
        private double? m_rightLevel;
        private double? m_leftThreshold;
        private double? m_rightThreshold;
        private double? m_leftMml;
        private double? m_rightMml;
        private ITinnitusSignal.NoiseShape[] m_noiseShape;
        private ITinnitusSignal.NoiseShape[] m_mmlNoiseShape;
        private double m_pulseTime;
        private TransducerData m_transducerData;
        private string m_comment;
        #endregion

        #region Properties
        /// <summary>
        /// Chooses which ear's values GetLevel, GetThreshold and GetMml return.
        /// </summary>
        public Earside Earside
        {
            get { return m_earside; }
            set { SetProperty(value, ref m_earside, nameof(Earside)); }
        }

        public double Frequency
        {
            get { return m_frequency; }
            set { SetProperty(value, ref m_frequency, nameof(Frequency)); }
        }

        /// <summary>
        /// Only stored here with change notification; nothing in this class reads it.
        /// </summary>
        public bool IsLinked
        {
            get { return m_isLinked; }
            set { SetProperty(value, ref m_isLinked, nameof(IsLinked)); }
        }

        /// <summary>
        /// The per-ear values are null for an ear that the last Set call did not include.
        /// </summary>
        public double? LeftLevel
        {
            get { return m_leftLevel; }
            set { SetProperty(value, ref m_leftLevel, nameof(LeftLevel)); }
        }

        public double? RightLevel
        {
            get { return m_rightLevel; }
            set { SetProperty(value, ref m_rightLevel, nameof(RightLevel)); }
        }

        public double? LeftThreshold
        {
            get { return m_leftThreshold; }
            set { SetProperty(value, ref m_leftThreshold, nameof(LeftThreshold)); }
        }

        public double? RightThreshold
        {
            get { return m_rightThreshold; }
            set { SetProperty(value, ref m_rightThreshold, nameof(RightThreshold)); }
        }

        public double? LeftMml
        {
            get { return m_leftMml; }
            set { SetProperty(value, ref m_leftMml, nameof(LeftMml)); }
        }

        public double? RightMml
        {
            get { return m_rightMml; }
            set { SetProperty(value, ref m_rightMml, nameof(RightMml)); }
        }

        /// <summary>
        /// Array references are handed to SetProperty as they are, so changing an element in place
        /// does not go through the setter.
        /// </summary>
        public ITinnitusSignal.NoiseShape[] NoiseShape
        {
            get { return m_noiseShape; }
            set { SetProperty(value, ref m_noiseShape, nameof(NoiseShape)); }
        }

        public ITinnitusSignal.NoiseShape[] MmlNoiseShape
        {
            get { return m_mmlNoiseShape; }
            set { SetProperty(value, ref m_mmlNoiseShape, nameof(MmlNoiseShape)); }
        }

        public double PulseTime
        {
            get { return m_pulseTime; }
            set { SetProperty(value, ref m_pulseTime, nameof(PulseTime)); }
        }

        public TransducerData TransducerData
        {
            get { return m_transducerData; }
            set { SetProperty(value, ref m_transducerData, nameof(TransducerData)); }
        }

        public string Comment
        {
            get { return m_comment; }
            set { SetProperty(value, ref m_comment, nameof(Comment)); }
        }
        #endregion

        #region Per ear values
        /// <summary>
        /// level always goes to the left ear and level2 to the right. An ear that earside does not
        /// include is cleared to null, not left as it was. For example, with Right, LeftLevel
        /// becomes null and RightLevel takes level2, so level is ignored. When earside includes
        /// both sides, both values are set.
        /// </summary>
        public void SetLevel(Earside earside, double level, double level2)
        {
            LeftLevel = earside.Includes(Earside.Left) ? level : (double?)null;
            RightLevel = earside.Includes(Earside.Right) ? level2 : (double?)null;
        }

        /// <summary>
        /// Uses the same left/right rule as SetLevel, so a threshold taken on one ear wipes the
        /// other ear's threshold.
        /// </summary>
        public void SetThreshold(Earside earside, double level, double level2)
        {
            LeftThreshold = earside.Includes(Earside.Left) ? level : (double?)null;
            RightThreshold = earside.Includes(Earside.Right) ? level2 : (double?)null;
        }

        /// <summary>
        /// Uses the same left/right rule as SetLevel, applied to the MML pair.
        /// </summary>
        public void SetMml(Earside earside, double level, double level2)
        {
            LeftMml = earside.Includes(Earside.Left) ? level : (double?)null;
            RightMml = earside.Includes(Earside.Right) ? level2 : (double?)null;
        }

        /// <summary>
        /// Only Earside.Left reads the left value. Any other Earside value, including one that
        /// covers both sides, returns the right-ear value.
        /// </summary>
        public double? GetLevel()
        {
            return Earside == Earside.Left ? LeftLevel : RightLevel;
        }

        /// <summary>
        /// Chooses the side the same way as GetLevel.
        /// </summary>
        public double? GetThreshold()
        {
            return Earside == Earside.Left ? LeftThreshold : RightThreshold;
        }

        /// <summary>
        /// Chooses the side the same way as GetLevel.
        /// </summary>
        public double? GetMml()
        {
            return Earside == Earside.Left ? LeftMml : RightMml;
        }
        #endregion
    }
}
