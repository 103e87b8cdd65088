namespace Match3.Foundation.Base.ServiceLocating
{
    /// <summary>
    /// Marks a class that the start registers with the ServiceLocator.
    /// </summary>
    public interface Service
    {
    }
}
