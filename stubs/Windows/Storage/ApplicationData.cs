// Stand-in for the Windows host's Windows.Storage.ApplicationData, compiled into the tests only:
// the app's local folder is a fresh folder under the temp directory, one per test run.
using System.IO;

namespace Windows.Storage
{
    public class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        public StorageFolder LocalFolder { get; } = new StorageFolder();
    }

    public class StorageFolder
    {
        public string Path { get; } = Directory.CreateTempSubdirectory("WinPOS.").FullName;
    }
}
