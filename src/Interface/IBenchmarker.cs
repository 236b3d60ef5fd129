using OptimeTable.Core.Passengers;
using OptimeTable.Core.Simulator;
using OptimeTable.Core.Topology;
using OptimeTable.Core.Timetable;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Интерфейс, реализующий класс-бенчмаркер.
    /// </summary>
    public interface IBenchmarker
    {
        /// <summary>
        /// Оценивает работу симуляции.
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        double Benchmark(SimulatorResult result);
    }
}
