namespace CodeStash.Common.DataAccess.EntityFramework
{
    public class Language
    {
        public int LanguageId { get; set; }

        /// <summary>
        /// The language's name (column Language).
        /// </summary>
        public string Language1 { get; set; }

        /// <summary>
        /// The name the highlighter knows the language by.
        /// </summary>
        public string LanguageCode { get; set; }
    }
}
