using Common.Interfaces.Data;
using Common.Interfaces.Enums;
using Seldavex.MvvmTools.Collections;

namespace Common.Data.Tinnitus
{
    /// <summary>The tinnitus test's data in a session.</summary>
    public class TinnitusDataSet : IDataSet
    {
        public TestId TestId => TestId.Tinnitus;

        public ObservableCollection<TinnitusPoint> TinnitusPoints { get; } = new ObservableCollection<TinnitusPoint>();

        public bool IsModified { get; set; }

        /// <summary>Data held in an older form; cleared when a result changes.</summary>
        public object LegacyData { get; set; }
    }
}
