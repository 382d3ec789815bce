// Stand-in for the app's hidden string table. The real table hides the program's texts from a
// reader and is not part of this source; by the owner's rule nothing here decodes it. Each call
// gives back the offset as text, so whatever the code builds from it is a placeholder.
using System.Globalization;

namespace App
{
    static class StringTable
    {
        public static string GetString(int offset)
        {
            return offset.ToString(CultureInfo.InvariantCulture);
        }
    }
}
