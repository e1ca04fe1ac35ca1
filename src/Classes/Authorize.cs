namespace Note_Carrier.Classes
{
    /// <summary>
    /// Stand-in for the activation key check: the maker's key scheme is not in these sources, so
    /// every key is refused.
    /// </summary>
    public static class Authorize
    {
        public static bool IsValid(string key, string name, string mail)
        {
            return false;
        }
    }
}
