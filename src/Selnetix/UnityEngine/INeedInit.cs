/*
 * Defines a contract requiring one parameterless, void-returning Init method from implementers.
 */
namespace Selnetix.UnityEngine
{
    public interface INeedInit
    {
        void Init();
    }
}
