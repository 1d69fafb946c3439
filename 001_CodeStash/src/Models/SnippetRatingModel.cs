/*
 * The rating figures of one snippet, sent back inside JsonRatingResponse.Result.
 */
namespace CodeStash.Models
{
    public class SnippetRatingModel
    {
        public SnippetRatingModel(int codeSnippetId, int rating, int totalRatings, double averageRating)
        {
            CodeSnippetId = codeSnippetId;
            Rating = rating;
            TotalRatings = totalRatings;
            AverageRating = averageRating;
        }

        public int CodeSnippetId { get; private set; }
        public int Rating { get; private set; }
        public int TotalRatings { get; private set; }
        public double AverageRating { get; private set; }
    }
}
