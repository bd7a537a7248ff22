/*
 * Deletes one attachment from a message in the signed-in user's mailbox through the Graph client,
 * blocking on the async call. If the delete throws and the formatted error text contains either of
 * two table strings, it calls RefreshO and then retries the delete. Each outcome is logged and
 * returned as a bool read from the integer table, where nonzero means true.
 */
using Microsoft.Graph;
using System;

#nullable enable
namespace MacMBoxExport;

public partial class AttachmentExporter
{
    public bool DeleteAtt(string MessId, string AttId)
    {
        try
        {
            // GetResult rethrows the delete's exception itself rather than an AggregateException,
            // so the catch below sees it unwrapped.
            ConstantsDll.graphClient.Me.Messages[MessId].Attachments[AttId].DeleteAsync().GetAwaiter().GetResult();
            return ResourceTable.IntLiterals.Get(13513) != 0;
        }
        catch (Exception e)
        {
            string f = string.Format(ConstantsDll.TWELVE, e);
            LogDll.WriteErrorLog(string.Concat(ResourceTable.Literals.Get(2729), f, ResourceTable.Literals.Get(27017)));
            if (f.IndexOf(ResourceTable.Literals.Get(9490), ResourceTable.IntLiterals.Get(13517)) != ResourceTable.IntLiterals.Get(13521)
                || f.IndexOf(ResourceTable.Literals.Get(9543), ResourceTable.IntLiterals.Get(13525)) != ResourceTable.IntLiterals.Get(13529))
            {
                if (!RefreshO())
                {
                    LogDll.WriteErrorLog(ResourceTable.Literals.Get(27044));
                    return ResourceTable.IntLiterals.Get(13533) != 0;
                }
                try
                {
                    // Only one retry is made; a second failure is logged and falls through to the
                    // final return.
                    ConstantsDll.graphClient.Me.Messages[MessId].Attachments[AttId].DeleteAsync().GetAwaiter().GetResult();
                    return ResourceTable.IntLiterals.Get(13537) != 0;
                }
                catch (Exception g)
                {
                    string h = string.Format(ConstantsDll.TWELVE, g);
                    LogDll.WriteErrorLog(string.Concat(ResourceTable.Literals.Get(2729), h, ResourceTable.Literals.Get(27093)));
                }
            }
        }
        return ResourceTable.IntLiterals.Get(13541) != 0;
    }
}
