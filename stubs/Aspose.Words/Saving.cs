// Stand-in for Aspose.Words' save result and picture shape (not served here): the types the program declares.
namespace Aspose.Words.Saving
{
    public class SaveOutputParameters
    {
        internal SaveOutputParameters() { }
    }
}

namespace Aspose.Words.Drawing
{
    public class Shape
    {
        internal Shape() { }
    }
}
