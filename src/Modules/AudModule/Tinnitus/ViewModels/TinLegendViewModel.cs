/*
 * Wraps a tinnitus point in its own legend item and passes that item to the shared legend base. A
 * delete command can be added when one is given.
 */
using Common.Data.Tinnitus;
using Modules.BaseModule.ViewModels.Common;
using System.Windows.Input;
using Common.Interfaces.Enums;
using Common.SelviTixUiElements.Module.ViewModels.Common;
using static Common.Interfaces.Enums.SignalSideEnums;

namespace Modules.AudModule.Tinnitus.ViewModels
{
    public class TinLegendViewModel : BaseLegendViewModel
    {


        public TinLegendViewModel(TinnitusPoint tinPoint, ICommand deleteCurveCommand = null) : base(new TinLegendItemViewModel(tinPoint),
            deleteCurveCommand == null ? null : new LegendCommands(deleteCurveCommand)) //only add deleteCurveCommand (effectively enabling it)
        {
        }

        /// <summary>
        /// Casts the stored item back to the type the constructor created in order to reach its
        /// point.
        /// </summary>
        public TinnitusPoint TinPoint => (m_legendItemViewModel as TinLegendItemViewModel).TinPoint;
    }
}
