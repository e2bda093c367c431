/// <summary>
/// Its single request method has an empty body, so calls do nothing.
/// </summary>
public class NativeReviewRequest
{
    public static void RequestReview() { }
}
