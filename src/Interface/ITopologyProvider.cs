using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Интерфейс, реализующий сетевой менеджер.
    /// </summary>
    public interface ITopologyProvider
    {
        /// <summary>
        /// Supplies the Network that generators receive as dataSource.
        /// </summary>
        Network GetNetwork();
    }
}
