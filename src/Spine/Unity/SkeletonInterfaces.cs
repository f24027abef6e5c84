/*
 * Unity-side skeleton contracts: components expose skeleton data and animation state, and animated
 * components raise bone update events.
 */
namespace Spine.Unity
{
    /// <summary>
    /// Handlers receive the animated component itself, so one handler can serve several skeletons.
    /// </summary>
    public delegate void UpdateBonesDelegate(ISkeletonAnimation animated);

    public interface IAnimationStateComponent
    {
        AnimationState AnimationState { get; }
    }

    public interface ISkeletonAnimation
    {
        event UpdateBonesDelegate UpdateLocal;
        event UpdateBonesDelegate UpdateWorld;
        event UpdateBonesDelegate UpdateComplete;

        void LateUpdate();

        Skeleton Skeleton { get; }
    }

    public interface ISkeletonComponent
    {
        SkeletonDataAsset SkeletonDataAsset { get; }

        Skeleton Skeleton { get; }
    }
}
