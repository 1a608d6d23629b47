using System;
using System.Security;
using System.Runtime.InteropServices;


partial class PnP3DContentCopyFile : IDisposable
{
    #region Constructor, Destructor, and Dispose

    /// <summary>
    /// Creates an instance of Copyfile class
    /// </summary>
    public PnP3DContentCopyFile()
      : base()
    {
    }

    #endregion

    #region static member functions

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CopyFolder(string sourceFolderPath, string destinationFolderPath,
                                  [MarshalAs(UnmanagedType.U1)] bool overwrite, string copyDescription)
    {
        return CopyFolder(sourceFolderPath, destinationFolderPath, overwrite, copyDescription, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CopyFolder(string sourceFolderPath, string destinationFolderPath,
                                  [MarshalAs(UnmanagedType.U1)] bool overwrite)
    {
        return CopyFolder(sourceFolderPath, destinationFolderPath, overwrite, "", false);
    }
    #endregion

    private void ReleaseManaged()
    {
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        if (disposing)
        {
            ReleaseManaged();
        }
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
