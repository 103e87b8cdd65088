namespace Match3.Foundation.Base.Pooling {
    /// <summary>
    /// An object kept in an ObjectPool: deactivated while pooled, activated when taken, released
    /// back to the pool that owns it.
    /// </summary>
    public interface Poolable {
        void Activate();
        void Deactivate();
        void SetOwner(ObjectPool objectPool);
        void Release();
    }
}
