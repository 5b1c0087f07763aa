// Stand-in for SoftKeySIM, the dongle SDK (a licence device that can't be had here). It always
// refuses: no dongle is ever found, nothing is read and nothing is written.
namespace TelveLia.Toolkits
{
    class SoftKeySIM
    {
        const int NotFound = -92;

        public int FindPort_2(int start, int in_data, int verf_data, ref string keyPath)
        {
            keyPath = "";
            return NotFound;
        }

        public int ReadString(ref string outString, int address, int length, string keyPath)
        {
            outString = "";
            return NotFound;
        }

        public int WriYPAppring(string inString, int address, string keyPath)
        {
            return NotFound;
        }
    }
}
