/*
 * Recursively copies a folder tree; each bool is marshalled as a one-byte value for interop
 * callers. The shorter CopyFolder overloads only supply the description and progress flag and
 * forward to the full one. The class holds no resources, so its Dispose pattern has nothing to
 * release.
 */
using System;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;


public partial class PnP3DContentCopyFile : IDisposable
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

    // Copies the whole source tree into the destination; the description and showProgress only concern progress shown to a user
    [return: MarshalAs(UnmanagedType.U1)]
    public static bool CopyFolder(string sourceFolderPath, string destinationFolderPath,
                                  [MarshalAs(UnmanagedType.U1)] bool overwrite, string copyDescription,
                                  [MarshalAs(UnmanagedType.U1)] bool showProgress)
    {
        // A null, empty or absent source gives false before anything is created at the
        // destination.
        if (string.IsNullOrEmpty(sourceFolderPath) || !Directory.Exists(sourceFolderPath))
        {
            return false;
        }
        try
        {
            Directory.CreateDirectory(destinationFolderPath);
            foreach (string file in Directory.GetFiles(sourceFolderPath))
            {
                string destinationFile = Path.Combine(destinationFolderPath, Path.GetFileName(file));
                // Without overwrite, existing destination files are skipped rather than letting
                // File.Copy throw.
                if (overwrite || !File.Exists(destinationFile))
                {
                    File.Copy(file, destinationFile, overwrite);
                }
            }
            foreach (string folder in Directory.GetDirectories(sourceFolderPath))
            {
                // A failing subfolder stops the walk at once and returns false; files already
                // copied stay in place.
                if (!CopyFolder(folder, Path.Combine(destinationFolderPath, Path.GetFileName(folder)), overwrite, copyDescription, showProgress))
                {
                    return false;
                }
            }
        }
        catch (IOException)
        {
            // Only IO and access errors become false. Other exceptions, such as ArgumentException
            // for a malformed path, reach the caller.
            return false;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
        return true;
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
        // Dispose(true) runs the managed release step; suppressing finalization is the standard
        // pairing with it.
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }
}
