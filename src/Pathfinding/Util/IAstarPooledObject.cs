/*
 * Declares one hook for objects that are put into a pool.
 */
namespace Pathfinding.Util
{
    public interface IAstarPooledObject
    {
        void OnEnterPool();
    }
}
