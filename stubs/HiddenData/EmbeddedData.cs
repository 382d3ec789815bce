// Stand-in for the app's hidden constants. The real data hides the program's numbers from a
// reader and is not part of this source; by the owner's rule nothing here decodes it. Every read
// gives 0, so whatever the code computes from it is a placeholder.
namespace App
{
    static class EmbeddedData
    {
        public static int ReadInt32(int offset)
        {
            return 0;
        }

        public static double ReadDouble(int offset)
        {
            return 0;
        }
    }
}
