using System;

namespace LibraryManager
{
    /// <summary>
    /// An error of Library Manager itself, as opposed to one raised by the framework.
    /// </summary>
    [Serializable]
    public class LibraryManagerException : Exception
    {
    }
}
