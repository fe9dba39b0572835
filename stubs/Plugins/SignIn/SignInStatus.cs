// Stands in for a sign-in service: the outcome of a sign-in.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// How the last sign-in ended.
    /// </summary>
    public enum SignInStatus
    {
        Success,
        Canceled,
    }
}
