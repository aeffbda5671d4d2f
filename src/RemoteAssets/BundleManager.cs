/*
 * Declares the BundleManager class, which holds no members.
 */
namespace RemoteAssets
{
    public class BundleManager
    {
        
    }
}
