/*
 * An empty marker type, compared by reference as a gateway target.
 */
namespace Pathfinder_NS
{
    public class Location
    {
    }
}
