namespace Utils.Extensions
{
    /// <summary>
    /// Home of the library's extension methods (ENEXHelper imports this namespace).
    /// </summary>
    public static class ExtensionMethods
    {
    }
}
