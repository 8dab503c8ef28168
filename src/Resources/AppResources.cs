namespace PractiseMusicAnd.Resources
{
    /// <summary>
    /// The type the string table AppResources.resx is looked up by (Utils.GetString).
    /// </summary>
    public class AppResources
    {
    }
}
