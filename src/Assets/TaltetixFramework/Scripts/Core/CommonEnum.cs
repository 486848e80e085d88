/// <summary>
/// Holds only the Axis enum; the private constructor blocks instances.
/// </summary>
public sealed class CommonEnum
{
    private CommonEnum() {}

    public enum Axis { X, Y, Z }
}
