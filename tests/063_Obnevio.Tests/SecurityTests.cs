/*
 * Checks the custom user store against a throwaway config folder: each test instance points
 * DccPaths.ConfigDirectory at a fresh temp directory, and Dispose restores the earlier path and
 * deletes that folder.
 */
using System;
using System.IO;
using Obnevio.DistributedProcessing.Common.Security;
using Obnevio.DistributedProcessing.InternalCommon;
using Xunit;

namespace Obnevio.DistributedProcessing.Common.Tests
{
    public class SecurityTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "dcc-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this keeps the path from before
        /// the override for Dispose to restore.
        /// </summary>
        private readonly string configDirectory = DccPaths.ConfigDirectory;

        public SecurityTests()
        {
            // Set before any test touches the store, whose singleton reads the folder when first used.
            Directory.CreateDirectory(directory);
            DccPaths.ConfigDirectory = directory;
        }

        public void Dispose()
        {
            DccPaths.ConfigDirectory = configDirectory;
            Directory.Delete(directory, true);
        }

        [Fact]
        public void AUserAddedToTheCustomUserStoreIsValidatedOnlyWithItsPassword()
        {
            CustomUserStore.Instance.Add("Alice", "secret");

            // " alice " matching "Alice" means the test expects names to be compared trimmed and
            // case-insensitively.
            Assert.True(CustomUserStore.Instance.Validate(" alice ", "secret"));
            Assert.False(CustomUserStore.Instance.Validate("alice", "wrong"));

            // Removing by "ALICE" relies on the same case-insensitive matching.
            CustomUserStore.Instance.Remove("ALICE");
            Assert.False(CustomUserStore.Instance.Validate("alice", "secret"));
        }
    }
}
