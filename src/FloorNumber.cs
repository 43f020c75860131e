/// <summary>
/// Floor indices as FloorRenderersController counts them, 0 to 3.
/// </summary>
public static class FloorNumber
{
    public const int FirstFloor = 1;
    public const int SecondFloor = 2;
    public const int ThirdFloor = 3;
}
