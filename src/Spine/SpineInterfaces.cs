/*
 * Contracts for per-frame updates, constraints ordered through Order, and loading and unloading
 * atlas page textures.
 */
namespace Spine
{
    public interface IUpdatable
    {
        void Update();
    }

    public interface IConstraint : IUpdatable
    {
        int Order { get; }
    }

    public interface TextureLoader
    {
        void Load(AtlasPage page, string path);

        void Unload(object texture);
    }
}
