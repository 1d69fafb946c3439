// Stand-in for MEFedMVVM's IContextAware: a service that is handed the view it serves.
namespace MEFedMVVM.ViewModelLocator
{
    public interface IContextAware
    {
        void InjectContext(object view);
    }
}
