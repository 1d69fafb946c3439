namespace CodeStash.Models
{
    /// <summary>
    /// The answer to a find-as-you-type lookup: the matches, or a message, and whether any matched.
    /// </summary>
    public class ValidateCategoryModel<TResult, TSuccess>
    {
        public ValidateCategoryModel(TResult result, TSuccess success)
        {
            Result = result;
            Success = success;
        }

        public TResult Result { get; private set; }
        public TSuccess Success { get; private set; }
    }
}
