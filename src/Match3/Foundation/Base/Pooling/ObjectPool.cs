namespace Match3.Foundation.Base.Pooling {
    /// <summary>
    /// A pool that takes its objects back.
    /// </summary>
    public interface ObjectPool {
        void Release(Poolable poolable);
    }
}
