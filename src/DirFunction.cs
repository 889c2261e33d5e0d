/*
 * Static file-system helpers for editor or build tooling. They read a project name from the
 * command line, delete a folder's contents, including read-only files, and copy a directory tree
 * recursively.
 */
using UnityEngine;
using System.IO;

public class DirFunction {

    /// <summary>
    /// Returns the text after the first '-' in the first argument that starts with "project", e.g.
    /// "project-demo" gives "demo". Without such an argument it returns "test".
    /// </summary>
    public static string projectName
    {
        get
        {
            string[] commandArgs = System.Environment.GetCommandLineArgs();
            foreach (string str in commandArgs)
            {
                if (str.StartsWith("project"))
                {
                    return str.Split('-')[1];
                }
            }
            return "test";
        }
    }
    /// <summary>
    /// 删除文件夹
    /// System.IO.Directory.Delete(path,true) 采用此方法删除文件夹的话 
    /// 如果需要删除的文件夹里面含有系统文件权限是“只读”那么会导致系统文件删除失败
    /// </summary>
    /// <param name="dir"></param>
    public static void DeleteFolder(string dir)
    {
        // Only the folder's contents are removed; the folder named by dir itself is left in place.
        if (!Directory.Exists(dir))
        {
            BJDebug.Log("no such dir " + dir);
            return;
        }
        foreach (string d in Directory.GetFileSystemEntries(dir))
        {
            if (File.Exists(d))
            {
                FileInfo fi = new FileInfo(d);
                // Read-only is detected from the attribute flags' string form and cleared before
                // deletion, because File.Delete fails on read-only files.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
                File.Delete(d);
            }
            else
            {
                DirectoryInfo dirInfo = new DirectoryInfo(d);
                // Subfolders are emptied recursively first, since Directory.Delete without the
                // recursive flag fails on a non-empty folder.
                if (dirInfo.GetFileSystemInfos().Length != 0)
                {
                    DeleteFolder(dirInfo.FullName);
                }
                Directory.Delete(d);
            }
        }
    }

    public static void CopyDirectory(string sourcePath, string destinationPath)
    {
        if (!Directory.Exists(sourcePath))
        {
            BJDebug.Log("no such dir " + sourcePath);
            return;
        }
        DirectoryInfo info = new DirectoryInfo(sourcePath);
        Directory.CreateDirectory(destinationPath);
        foreach (FileSystemInfo fsi in info.GetFileSystemInfos())
        {
            string destName = Path.Combine(destinationPath, fsi.Name);
            if (fsi is FileInfo)
            {
                // File.Copy without the overwrite flag throws if the target file already exists,
                // so the destination should not already hold the same files.
                File.Copy(fsi.FullName, destName);
            }
            else
            {
                Directory.CreateDirectory(destName);
                CopyDirectory(fsi.FullName, destName);
            }
        }

    }
}
