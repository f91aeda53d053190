using System;
using System.Runtime.InteropServices;

namespace KNmItranBD
{
     
    /// <summary>
    /// COM interface of the bridge methods beyond the server calls inherited from Midas.IAppServer.
    /// The GUID and member order define the COM binding used by existing clients.
    /// </summary>
    [GuidAttribute("BC0A6588-BB8C-4C32-9835-D85FA90CFFC9"),ComVisible(true)]
    public interface IKNmItran
    {
        /// <summary>
        /// Must be called before any other member; it creates the channel to the server at host
        /// valueA, port valueB, and stores the values used for reconnects.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        Int32 Procesar(Object pDataIn, out Object pDataOut, out String pStError);
        Int32 Progreso(Object pDataIn, out Object pDataOut, out String pStError);
    }
}
