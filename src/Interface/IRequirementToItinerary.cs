using OptimeTable.Core.Passengers;
using OptimeTable.Core.Topology;

namespace OptimeTable.Core.Interface
{
    /// <summary>
    /// Преобразует требование пассажира в элемент Итинерария.
    /// </summary>
    public interface IRequirementToItinerary
    {
        /// <summary>
        /// Builds one Passenger from a single requirement.
        /// </summary>
        Passenger GetItinerary(PassengerRequirement requirement);
    }
}
