namespace SolviTro.Tools.ObjectPoolSystem
{
    /// <summary>
    /// Marks a pool of reusable game objects.
    /// </summary>
    public interface ObjectPool
    {
    }
}
