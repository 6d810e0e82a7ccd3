/*
 * Tests the DirectoryInfo extensions CopyTo and CheckIfDirectoryIsUpToDate against a small tree
 * built in a fresh temp folder for each test. The constructor writes three .tp files at depths one
 * to three plus two .svn folders, each file holding its own relative name as content. Dispose
 * removes the whole root. Files lists a folder's files as sorted relative paths, so copies are
 * compared by name.
 */
using System;
using System.IO;
using System.Linq;
using Nokia.Marvin.Utilities;
using Xunit;

namespace Tests.Marvin
{
    public class DirectoryTests : IDisposable
    {
        /// <summary>
        /// A GUID-named root keeps separate test instances and earlier runs from sharing files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "m011-" + Guid.NewGuid().ToString("N"));

        public DirectoryTests()
        {
            foreach (string file in new[] { "a.tp", "sub/b.tp", "sub/deep/c.tp", ".svn/entries", "sub/.svn/entries" })
            {
                string path = Path.Combine(this.root, "source", file);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, file);
            }
        }

        public void Dispose()
        {
            Directory.Delete(this.root, true);
        }

        private string[] Files(string folder)
        {
            string full = Path.Combine(this.root, folder);
            // Cuts the folder prefix and its separator, so root/tree/sub/b.tp becomes sub/b.tp;
            // sorting makes the result independent of the order GetFiles returns.
            return Directory.GetFiles(full, "*", SearchOption.AllDirectories).Select(f => f.Substring(full.Length + 1)).OrderBy(f => f).ToArray();
        }

        [Fact]
        public void CopyToCopiesTopLevelOrWholeTreeWithoutSvnFolders()
        {
            var source = new DirectoryInfo(Path.Combine(this.root, "source"));

            // With false only top-level files are copied; with true subfolders follow. In both
            // cases the .svn folders are left out.
            source.CopyTo(Path.Combine(this.root, "flat"), false);
            source.CopyTo(Path.Combine(this.root, "tree"), true);

            Assert.Equal(new[] { "a.tp" }, this.Files("flat"));
            Assert.Equal(new[] { "a.tp", "sub/b.tp", "sub/deep/c.tp" }, this.Files("tree"));
        }

        [Fact]
        public void CheckIfDirectoryIsUpToDateComparesCrcsOfRelativeNames()
        {
            string sourcePath = Path.Combine(this.root, "source");
            var copy = new DirectoryInfo(Path.Combine(this.root, "copy"));
            new DirectoryInfo(sourcePath).CopyTo(copy.FullName, true);

            Assert.True(copy.CheckIfDirectoryIsUpToDate(sourcePath));
            // A trailing separator on the source path must give the same answer, since the check
            // compares relative names.
            Assert.True(copy.CheckIfDirectoryIsUpToDate(sourcePath + Path.DirectorySeparatorChar));
            File.WriteAllText(Path.Combine(copy.FullName, "sub", "deep", "c.tp"), "changed");
            // Changed content gives a different CRC for sub/deep/c.tp, so the copy is no longer up
            // to date.
            Assert.False(copy.CheckIfDirectoryIsUpToDate(sourcePath));
            File.Delete(Path.Combine(copy.FullName, "sub", "deep", "c.tp"));
            // A deleted file changes the set of relative names, which also makes the copy out of
            // date.
            Assert.False(copy.CheckIfDirectoryIsUpToDate(sourcePath));
        }

        [Fact]
        public void CopyAndCheckRejectMissingFolders()
        {
            var missing = new DirectoryInfo(Path.Combine(this.root, "missing"));
            string sourcePath = Path.Combine(this.root, "source");

            // A missing folder is rejected whether it is the copy source, the checked folder or
            // the reference path.
            Assert.Throws<DirectoryNotFoundException>(() => missing.CopyTo(Path.Combine(this.root, "copy"), true));
            Assert.Throws<DirectoryNotFoundException>(() => missing.CheckIfDirectoryIsUpToDate(sourcePath));
            Assert.Throws<DirectoryNotFoundException>(() => new DirectoryInfo(sourcePath).CheckIfDirectoryIsUpToDate(missing.FullName));
        }
    }
}
