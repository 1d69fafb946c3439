namespace CodeStash.Common.DataAccess.EntityFramework
{
    /// <summary>
    /// Id is the CodeSnippetVisibility value and VisibilityDescription its name.
    /// </summary>
    public class Visibility
    {
        public int Id { get; set; }
        public string VisibilityDescription { get; set; }
    }
}
