// Stand-in for Aspose.Words' load options and resource-loading callback (not served here).
using System.Text;

namespace Aspose.Words.Loading
{
    public enum ResourceLoadingAction { Default, Skip }

    public class ResourceLoadingArgs
    {
        internal ResourceLoadingArgs(string originalUri) { OriginalUri = originalUri; }

        // The address as the HTML wrote it.
        public string OriginalUri { get; }
    }

    public interface IResourceLoadingCallback
    {
        ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args);
    }

    public class LoadOptions
    {
        public Encoding Encoding { get; set; }
        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }
    }

    public class HtmlLoadOptions : LoadOptions
    {
    }
}
