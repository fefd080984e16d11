/*
 * Holds the file name of a local media source; the parameterless constructor leaves it null.
 */
namespace CYDANO.Shared.Data
{
    public class LocalSource
    {
        private string fileName;

        public LocalSource(string fileName)
        {
            this.fileName = fileName;
        }

        public LocalSource()
        {
        }

        public string FileName { get { return this.fileName; } set { this.fileName = value; } }
    }
}
