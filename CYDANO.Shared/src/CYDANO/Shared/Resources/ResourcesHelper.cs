namespace CYDANO.Shared.Resources
{
    /// <summary>
    /// Display texts of the sentinel setting values.
    /// </summary>
    public static class ResourcesHelper
    {
        public const string SameAsSource = "Same as source";
        public const string Fixed = "Fixed";
    }
}
