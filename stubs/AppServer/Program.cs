// Plain stand-in for the application server, which is not rebuilt: it hosts the contract
// ServiceReference.IKNmItranWCF on loopback so that KNmItranBD.KNmItran can run. It keeps no
// business logic nor database: each answer is built from the call's input or from the session's
// earlier calls, and the password is not checked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmItranBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// Starts the stand-in on net.tcp://localhost:PORT/IKNmItranWCF, PORT the first argument, and
    /// runs until it is stopped.
    /// </summary>
    public static class Program
    {
        public static void Main(String[] args)
        {
            var direccion = "net.tcp://localhost:" + args[0] + "/IKNmItranWCF";
            var host = new ServiceHost(typeof(Servicio));
            host.AddServiceEndpoint(typeof(IKNmItranWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            Console.WriteLine("Servidor de aplicaciones escuchando en " + direccion);
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// One instance per session: a new channel must log in again. Provider calls answer the text
    /// of their input, calls with data hand it back, and counts come from the input or the session.
    /// Under Mono a FaultException keeps its text on the way to the client only with
    /// IncludeExceptionDetailInFaults.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servicio : IKNmItranWCF
    {
        private String usuario;
        private readonly List<String> proveedores = new List<String>();
        private int procesos;

        /// <summary>
        /// Prints the call, refuses it with a fault when the session has not logged in, and
        /// answers the text of its input.
        /// </summary>
        private String Registrar(String nombre, params Object[] entrada)
        {
            var texto = Texto(entrada);
            Console.WriteLine(nombre + " " + texto);
            if (usuario == null)
            {
                throw new FaultException("Debe iniciar sesión con ProgramLogin antes de llamar a " + nombre);
            }
            return texto;
        }

        /// <summary>
        /// Registrar for a provider call: the provider joins the names that AS_GetProviderNames
        /// answers.
        /// </summary>
        private String Proveedor(String nombre, String proveedor, params Object[] entrada)
        {
            var texto = Registrar(nombre, new Object[] { proveedor }.Concat(entrada).ToArray());
            if (!proveedores.Contains(proveedor))
            {
                proveedores.Add(proveedor);
            }
            return texto;
        }

        private static String Texto(Object valor)
        {
            if (valor is Object[] arreglo)
            {
                return "[" + String.Join(",", arreglo.Select(Texto)) + "]";
            }
            return valor is String ? "\"" + valor + "\"" : valor == null ? "null" : valor.ToString();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Proveedor("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Params.Length;
            return Proveedor("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Proveedor("AS_DataRequest", ProviderName, (Object)Data);
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            return String.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Proveedor("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Proveedor("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = Proveedor("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin " + Texto(pDataIN));
            var nombre = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as String : null;
            pDataOUT = new Object[] { nombre };
            if (String.IsNullOrEmpty(nombre))
            {
                pStError = "Falta el usuario: no se puede iniciar sesión";
                return 1;
            }
            usuario = nombre;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new Object[] { Registrar("Generic", pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new Object[] { Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua) };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = new Object[] { Registrar("EjecutarSQL", pDataIN) };
            pStError = "";
            return pDataIN.Length;
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = new Object[] { Registrar("Procesar", pDataIn) };
            pStError = "";
            return ++procesos;
        }

        public int Progreso(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            pDataOut = new Object[] { Registrar("Progreso", pDataIn) };
            pStError = "";
            return procesos;
        }
    }
}
