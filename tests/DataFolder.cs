/*
 * Moves the shared data folder aside before each test and puts it back afterwards, so tests
 * neither see nor change saved data.
 */
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RenriRio.Tests
{
    /// <summary>
    /// Gives a test an empty data folder and puts back what was there when the test ends.
    /// </summary>
    public abstract class DataFolder : IDisposable
    {
        /// <summary>
        /// Every test class uses this one path, which is why parallel test runs are switched off
        /// above.
        /// </summary>
        protected static readonly string mFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Seldatix/RenriRio/xml/");

        /// <summary>
        /// A new GUID per instance keeps each backup name distinct.
        /// </summary>
        private readonly string mBackup = mFolder.TrimEnd('/') + ".test-" + Guid.NewGuid().ToString("N");

        protected DataFolder()
        {
            if (Directory.Exists(mFolder))
            {
                Directory.Move(mFolder, mBackup);
            }
            Directory.CreateDirectory(mFolder);
        }

        public void Dispose()
        {
            // Removes what the test wrote before the backup returns.
            Directory.Delete(mFolder, true);
            if (Directory.Exists(mBackup))
            {
                Directory.Move(mBackup, mFolder);
            }
        }
    }
}
