namespace LibraryManager
{
    /// <summary>
    /// Values shared between the convert tab and the conversion routines.
    /// </summary>
    public static class ConvertGlobals
    {
        /// <summary>
        /// The action mode of a conversion: create (or replace) the target, or append to it.
        /// </summary>
        public enum ActionType
        {
            ACTION_NEW = 0,
            ACTION_APPEND = 1
        }
    }
}
