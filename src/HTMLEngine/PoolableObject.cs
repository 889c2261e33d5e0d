/*
 * Declares a callback type that receives a PoolableObject instance.
 */
namespace HTMLEngine
{
    internal delegate void ObjectPoolHandler(PoolableObject obj);
}
