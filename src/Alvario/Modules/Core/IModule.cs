/*
 * Declares the lifecycle calls every module type receives: registration, game initialization and
 * disposal.
 */
namespace Alvario.Modules.Core
{
    public interface IModule
    {
        void OnRegister();
        void OnGameInitialized();
        void Dispose();
    }
}
