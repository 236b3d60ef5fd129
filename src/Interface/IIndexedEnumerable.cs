using System.Collections.Generic;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Интерфейс, реализующий функционал обобщённой коллекции с доступом по индексу.
    /// </summary>
    /// <typeparam name="T">Тип коллекции.</typeparam>
    public interface IIndexedEnumerable<T> : IEnumerable<T>
    {
        /// <summary>
        /// Число элементов в коллекции.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Индексатор элементов коллекции.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        T this[int index] { get; }
    }
}
