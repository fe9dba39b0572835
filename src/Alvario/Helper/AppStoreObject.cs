namespace Alvario.Helper
{
    /// <summary>
    /// The store the game was installed from.
    /// </summary>
    public class AppStoreObject
    {
        public string Name { get; private set; }

        public AppStoreObject(string name)
        {
            Name = name;
        }
    }
}
