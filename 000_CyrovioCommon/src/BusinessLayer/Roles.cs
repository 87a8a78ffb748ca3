namespace Cyrovio.Global
{
    /// <summary>
    /// Project position ids that the API passes as plain ints.
    /// </summary>
    public static class Roles
    {
        public const int Expert = 4;
    }
}
