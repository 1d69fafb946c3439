/*
 * The JSON answer to a rating request.
 */
namespace CodeStash.Models
{
    public class JsonRatingResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public SnippetRatingModel Result { get; set; }
    }
}
