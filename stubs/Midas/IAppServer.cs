// Stand-in for Midas.IAppServer from the interop assembly of the Midas type library, which no
// registry serves. It holds only the members that KNmItranBD.KNmItran implements, with the
// signatures that class gives them.
namespace Midas
{
    /// <summary>
    /// Provider calls of a Midas application server, as KNmItranBD.KNmItran implements them.
    /// </summary>
    public interface IAppServer
    {
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);
        object AS_DataRequest(string ProviderName, object Data);
        object AS_GetProviderNames();
        object AS_GetParams(string ProviderName, ref object OwnerData);
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
