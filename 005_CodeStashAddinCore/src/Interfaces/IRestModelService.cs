/*
 * Contract for a service with an explicit start and stop lifecycle.
 */
namespace CodeStash.Addin.Core.Interfaces
{
    public interface IRestModelService
    {
        void Start();
        void Stop();        
    }
}
