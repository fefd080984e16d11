using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// Gives each test a folder of its own under the temp folder, deleted afterwards.
    /// </summary>
    public abstract class TempFolderTests : IDisposable
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "converter-" + Guid.NewGuid().ToString("N"));

        protected TempFolderTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }
}
