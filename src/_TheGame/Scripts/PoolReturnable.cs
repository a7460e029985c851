/*
 * Marks objects that can hand themselves back to their pool.
 */
namespace _TheGame.Scripts
{
    public interface PoolReturnable
    {
        void ReturnToPool();
    }
}
