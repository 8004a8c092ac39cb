// Stand-in for Trollpants.CloudOnce.Internal.CloudRequestResult<T> (CloudOnce), for running the
// game without Unity. Only the type of the callbacks UnifiedAchievement never gets.
namespace Trollpants.CloudOnce.Internal
{
    public class CloudRequestResult<T>
    {
    }
}
