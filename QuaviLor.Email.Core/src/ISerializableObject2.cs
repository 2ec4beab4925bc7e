using System.IO;

namespace QuaviLor.API
{
    /// <summary>
    /// An object that writes itself as a binary record and reads that record back from a file
    /// stream, given the build and revision of the program that wrote it.
    /// </summary>
    public interface ISerializableObject2
    {
        byte[] SerializeData();
        void DeserializeData(FileStream ms, int nBuild, int nRev);
    }
}
