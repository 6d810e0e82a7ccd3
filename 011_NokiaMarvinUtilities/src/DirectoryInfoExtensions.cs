namespace Nokia.Marvin.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>
    /// Set of class extentions to copy Directory.
    /// </summary>
    public static class DirectoryInfoExtensions
    {
        /// <summary>
        /// Copy Directory from source to destination
        /// </summary>
        /// <param name="source">The map path of source</param>
        /// <param name="destinationPath">The map path of destination</param>
        /// <param name="recursive">Indicate whether copy recursive</param>
        public static void CopyTo(this DirectoryInfo source, string destinationPath, bool recursive)
        {
            // Null arguments are rejected up front, before any directory is touched.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            if (destinationPath == null)
            {
                throw new ArgumentNullException("destinationPath");
            }
            
            // A missing source throws rather than leaving an empty destination behind.
            if (!source.Exists)
            {
                throw new DirectoryNotFoundException("Source directory not found: " + source.FullName);
            }

            // Destination
            DirectoryInfo dest = new DirectoryInfo(destinationPath);

            // Destination is created on demand, so copying into an existing folder merges into it.
            if (!dest.Exists)
            {
                dest.Create();
            }

            //// Copy files
            FileInfo[] files = source.GetFiles();
            foreach (FileInfo file in files)
            {
                string targetFilePath = Path.Combine(dest.FullName, file.Name);
                // Existing files of the same name are overwritten; files already in the
                // destination that are not in the source are left in place.
                file.CopyTo(targetFilePath, true);
            }


            //// Copy subfolders
            if (!recursive)
            {
                // Without recursion only the top-level files are copied, and subfolders are
                // skipped entirely.
                return;
            }

            DirectoryInfo[] subfolders = source.GetDirectories();
            foreach (DirectoryInfo folder in subfolders)
            {
                // Only a subfolder named exactly ".svn" is skipped, at every level of the
                // recursion, because the same flag is passed down.
                if (folder.Name != ".svn")
                {
                    CopyTo(folder, Path.Combine(dest.FullName, folder.Name), recursive);
                }
            }
        }

        /// <summary>
        /// Check whether Directory is up to date with the source Directory
        /// </summary>
        /// <param name="directory">The target Directory</param>
        /// <param name="sourcePath">The source Directory</param>
        /// <returns>True if it's up to data, else false</returns>
        public static bool CheckIfDirectoryIsUpToDate(this DirectoryInfo directory, string sourcePath)
        {
            DirectoryInfo source = new DirectoryInfo(sourcePath);
            // The same path counts as up to date, so no checksums are computed and neither folder
            // has to exist.
            if (source.FullName.Equals(directory.FullName))
            {
                return true;
            }

            if (!Directory.Exists(sourcePath))
            {
                throw new DirectoryNotFoundException("Source directory '" + sourcePath + "' doesn't exist");
            }

            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException("Target directory '" + directory.FullName + "' doesn't exist");
            }

            Dictionary<string, UInt32> input = source.CalculateFileCrcs();

            return directory.CheckIfDirectoryIsUpToDate(input);
        }

        /// <summary>
        /// Check if input Directory is up to date with the target Directory
        /// </summary>
        /// <param name="directory">The target Directory</param>
        /// <param name="input">The source input, include file names and Crc32</param>
        /// <returns>True if it's up to data, else false</returns>
        public static bool CheckIfDirectoryIsUpToDate(this DirectoryInfo directory, Dictionary<string, UInt32> input)
        {
            if (!directory.Exists)
            {
                throw new DirectoryNotFoundException("Target directory '" + directory.FullName + "' doesn't exist");
            }

            Dictionary<string, UInt32> target = directory.CalculateFileCrcs();

            // A different file count means files were added or removed, so the per-file loop can
            // only check matching names.
            if (target.Count != input.Count)
            {
                return false;
            }

            // With equal counts, every source name must exist in the target with an equal
            // checksum.
            foreach (string key in input.Keys)
            {
                if (target.ContainsKey(key))
                {
                    UInt32 inputValue = input[key];
                    UInt32 targetValue = target[key];
                    if (inputValue != targetValue)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calculate file names and CRC32 based on the directory
        /// </summary>
        /// <param name="directory">The target directory</param>
        /// <returns>Key is the file name, Value is the CRC32</returns>
        public static Dictionary<string, UInt32> CalculateFileCrcs(this DirectoryInfo directory)
        {
            FileCrc32 fileCrc = new FileCrc32();
            Dictionary<string, UInt32> output = new Dictionary<string, UInt32>();
            foreach (var file in directory.GetFiles("*.*", SearchOption.AllDirectories))
            {
                // Any file under a ".svn" folder at any depth is ignored, mirroring what the copy
                // skips.
                if (!file.FullName.Contains(Path.DirectorySeparatorChar + ".svn" + Path.DirectorySeparatorChar))
                {
                    // Keys are paths relative to the directory, e.g. "C:\a\sub\x.tp" under "C:\a"
                    // or "C:\a\" becomes "sub\x.tp", so two trees rooted at different places can be
                    // compared.
                    string relativeFilePath = file.FullName.Replace(directory.FullName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, "");
                    output.Add(relativeFilePath, fileCrc.GetCRC32(file.FullName));
                }
            }

            return output;
        }
    }
}
