/// <summary>
/// Holds the product license key as a compile-time constant string.
/// </summary>
public static class License
{
    public const string Key = "YOUR_LICENSE_KEY";
}
