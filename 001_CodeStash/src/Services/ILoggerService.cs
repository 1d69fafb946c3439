/*
 * The log that RestController writes its info and errors to.
 */
namespace CodeStash.Services
{
    public interface ILoggerService
    {
        void Info(string message);
        void Error(string message);
    }
}
