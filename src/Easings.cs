/// <summary>
/// Easing curves that map a progress value from 0 to 1 onto an eased value.
/// </summary>
public static class Easings
{
    public enum Functions
    {
        QuarticEaseOut
    }

    public static float Interpolate(float p, Functions function)
    {
        switch (function)
        {
            default:
            case Functions.QuarticEaseOut:
                return QuarticEaseOut(p);
        }
    }

    /// <summary>
    /// Starts fast and slows down: 1 - (1 - p)^4.
    /// </summary>
    private static float QuarticEaseOut(float p)
    {
        float f = 1f - p;
        return 1f - f * f * f * f;
    }
}
