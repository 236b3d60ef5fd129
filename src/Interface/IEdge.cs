namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Интерфейс, реализующий ребро маршрута.
    /// </summary>
    /// <typeparam name="VertexType"></typeparam>
    public interface IEdge<VertexType>
    {
        /// <summary>
        /// Первая вершина ребра.
        /// </summary>
        VertexType From { get; }

        /// <summary>
        /// Вторая вершина ребра.
        /// </summary>
        VertexType To { get; }

        /// <summary>
        /// Рейтинг ребра (расстояние).
        /// </summary>
        int Rating { get; }
    }
}
