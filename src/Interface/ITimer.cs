using OptimeTable.Core.Simulator;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Представляет часы, поддерживая работу внутреннего таймера.
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// Время в секундах.
        /// </summary>
        int Time { get; }
    }
}
