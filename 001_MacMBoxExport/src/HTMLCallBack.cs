using System;
using Aspose.Words.Loading;

namespace MacMBoxExport
{
    /// <summary>
    /// Loads the resources a message's HTML refers to when it is turned into a document: pictures
    /// embedded in the message or on disk are loaded, addresses on the web are skipped.
    /// </summary>
    public class HTMLCallBack : IResourceLoadingCallback
    {
        public ResourceLoadingAction ResourceLoading(ResourceLoadingArgs args)
        {
            Uri uri;
            if (Uri.TryCreate(args.OriginalUri, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
                return ResourceLoadingAction.Skip;
            return ResourceLoadingAction.Default;
        }
    }
}
