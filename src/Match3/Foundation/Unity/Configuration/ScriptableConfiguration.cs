using Match3.Foundation.Base.Configuration;

namespace Match3.Foundation.Unity.Configuration
{
    /// <summary>
    /// A configuration asset: it registers itself with the ConfigurationManager at the start.
    /// </summary>
    public abstract class ScriptableConfiguration
    {
        public abstract void RegisterSelf(ConfigurationManager manager);
    }
}
