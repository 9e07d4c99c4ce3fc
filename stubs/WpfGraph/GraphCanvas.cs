// Stand-in for the suite's graph renderer: a plain canvas, with no axes or scaling of its own.
using System.Windows.Controls;

namespace Seldavex.WpfGraph
{
    public class GraphCanvas : Canvas
    {
    }
}
