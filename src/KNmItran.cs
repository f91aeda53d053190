/*
 * Forwards every call from a COM client, covering the Midas `IAppServer` members and the
 * `IKNmItran` members, to a WCF service over a session channel held in `com`. `Set_Appserver`
 * creates that channel and remembers host and port. `ProgramLogin` keeps its input in `g_data_in`,
 * so `InicializaServer` can build a new channel and log in again with the same data. Each method
 * turns COM variants such as `DBNull` and `Object` into the `object[]` the contract expects, and
 * turns errors into `COMException`. Connection errors and timeouts are handled per method: some
 * reconnect and retry once, some throw with the inactivity message, and `ProgramLogin` and
 * `Procesar` return a status code instead.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmItranBD.ServiceReference;
using System.ServiceModel.Configuration;
using System.Runtime.CompilerServices;
using KactusDiscovery;

namespace KNmItranBD
{
    /// <summary>
    /// `AutoDual` exposes the class's public members to COM for both early and late binding, and
    /// the `ProgId` lets COM clients create it by name, so renaming public members or these
    /// attributes changes what existing clients bind to.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("8FA370DE-383B-4A02-88B0-1873ECF15679")]
    [ProgId("KNmItranBD.KNmItran")]
    public class KNmItran : IKNmItran, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Session channel to the service, replaced on each `Set_Appserver` call. It stays null
        /// until then, so any call made earlier throws a `NullReferenceException` inside its `try`,
        /// which reaches the client as a `COMException` whose text begins with
        /// "System.NullReferenceException".
        /// </summary>
        private ServiceReference.IKNmItranWCF com;
        /// <summary>
        /// Fixed user-facing text appended to the exception type name when a method gives up after
        /// a connection error or timeout instead of retrying.
        /// </summary>
        private String InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, replayed by `InicializaServer`; it is set before the login call, so it
        /// holds the new data even if that login fails.
        /// </summary>
        private Object g_data_in;
        /// <summary>
        /// Receives the login output during a reconnect; nothing here reads it afterwards.
        /// </summary>
        private Object g_data_out;
        /// <summary>
        /// Receives the login error text during a reconnect and becomes the `COMException` message
        /// when that relogin returns 1.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Host and port from the last `Set_Appserver` call, reused by `InicializaServer` to build
        /// a new channel after a connection error.
        /// </summary>
        private String g_host;
        private String g_port;
        /// <summary>
        /// Applies a delta through the service. A null result is replaced with `DBNull.Value`, so
        /// the COM client gets a null variant. On a connection error or timeout it reconnects and
        /// repeats the call once with the same arguments. The repeated call sits inside the `catch`
        /// block, so an exception it throws reaches the caller without conversion to
        /// `COMException`.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null)
                {
                    return DBNull.Value;
                }

                return RetVal;
            }
            catch (FaultException ex)
            {
                // A `FaultException` carries an error raised by the service itself, so only its
                // message is passed on, without the type name.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Builds a new channel and logs in again before the retry; `ErrorCount` and
                // `OwnerData` are assigned by the repeated call.
                InicializaServer();
                var RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null)
                {
                    return DBNull.Value;
                }

                return RetVal;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                var RetVal = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (RetVal == null)
                {
                    return DBNull.Value;
                }

                return RetVal;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, so an invalid cast gives
                // text like "System.InvalidCastExceptionSpecified cast is not valid."
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes the COM inputs before forwarding. A null `CommandText` becomes "". `Params`
        /// becomes an array: a `DBNull` turns into "" and is then wrapped as `[""]`, an `object[]`
        /// is passed as is, and any other value such as 5 is wrapped as `[5]`. Connection errors
        /// and timeouts reconnect and retry once.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
            {
                if (CommandText == null)
                {
                    CommandText = "";
                }
                if (Params is DBNull)
                {
                    Params = "";
                }
                object[] _Params;
                // `DBNull` was already replaced above, so only the array test decides the branch
                // here.
                if (Params is object[] & !(Params is DBNull))
                {
                _Params = (object[])Params;
                    }
                    else
                {
                _Params = new object[1];
                    _Params[0] = Params;
                    }
                    try
                    {
                    var RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                    // The caller's `Params` is set to "" after every successful call. Whatever the
                    // service writes back through the `ref` array never reaches the COM client.
                    Params = "";
                    return RetVal;
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        InicializaServer();
                    var RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                    Params = "";
                    return RetVal;
                    }
                    catch (TimeoutException ex)
                    {
                        InicializaServer();
                    var RetVal = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _Params, ref OwnerData);
                    Params = "";
                    return RetVal;
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

        /// <summary>
        /// Sends custom data to a provider. `Data` must be an `object[]` or `DBNull`; a `DBNull` is
        /// sent as `[""]`. Only connection errors are retried; a timeout throws with the inactivity
        /// message.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
            {
                object[] _Params;
                if (!(Data is DBNull))
                {
                // This cast runs before the `try`, so a non-array `Data` raises an
                // `InvalidCastException` that is not converted to `COMException`.
                _Params = (object[])Data;
                }
                else
                {
                _Params = new object[1];
                    _Params[0] = "";
                }
                    try
                    {
                    return com.AS_DataRequest(ProviderName, _Params);
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        InicializaServer();
                    return com.AS_DataRequest(ProviderName, _Params);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

        /// <summary>
        /// Lists the service's providers. It retries once after a connection error and throws with
        /// the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
            {
                    try
                    {
                    return com.AS_GetProviderNames();
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        InicializaServer();
                    return com.AS_GetProviderNames();
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

        /// <summary>
        /// Same error handling as `AS_GetProviderNames`. `OwnerData` is passed by reference, so the
        /// caller sees whatever the service or the retried call writes back.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
            {
                    try
                    {
                    return com.AS_GetParams(ProviderName, ref OwnerData);
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        InicializaServer();
                    return com.AS_GetParams(ProviderName, ref OwnerData);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

        /// <summary>
        /// Same error handling as `AS_GetParams`. `Row` is forwarded as is, with no `DBNull` or
        /// array conversion.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
            {
                    try
                    {
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        InicializaServer();
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

            /// <summary>
            /// Never reconnects. A connection error becomes a `COMException` carrying only its
            /// message, and `Params` is forwarded without the array conversion done in
            /// `AS_GetRecords`.
            /// </summary>
            public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
            {
                try
                {
                    com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + InactivityMessage);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }
            }
 
        /// <summary>
        /// Logs in over the current channel and stores `p_data_in` for later reconnects. The
        /// service's return value is passed through unchanged, and `InicializaServer` treats 1 as a
        /// failed login.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
            {
                object[] _p_data_out;
                    try
                    {
                    g_data_in = p_data_in;
                    // A non-array input raises an `InvalidCastException` here, which the last
                    // handler turns into a `COMException` carrying only the message.
                    var _p_data_in = (object[])p_data_in;
                    var RetVal = com.ProgramLogin(_p_data_in, out _p_data_out, out p_txtError);
                    p_data_out = _p_data_out;
                    return RetVal;
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                    // Connection errors and timeouts do not throw here. They return 1 with the
                    // error text, as a refused login does, so InicializaServer reports them
                    // instead of retrying on a session that never logged in.
                    p_data_out = 0;
                    // `p_data_out` is set to a boxed 0 rather than an array, so callers must check
                    // the return value before treating the output as an array.
                    p_txtError = ex.Message;
                    return 1;
                }
                catch (TimeoutException ex)
                {
                    p_data_out = 0;
                    p_txtError = ex.Message;
                    return 1;
                }
                catch (Exception ex)
                    {
                        throw new COMException(ex.Message);
                    }
            }

            /// <summary>
            /// Generic request. A `DBNull` input is sent as `[""]`, and any other non-array value
            /// fails the cast outside the `try`. Connection errors and timeouts are not retried;
            /// both throw with the inactivity message.
            /// </summary>
            public Int32 Generic(Object pDataIN, out Object pDataOUT)
            {
                object[] _pDataOUT;
                    object[] _pDataIN;
                    if (pDataIN is DBNull)
                    {
                        _pDataIN = new object[1];
                        _pDataIN[0] = "";
                    }
                    else
                    {
                        _pDataIN = (object[])pDataIN;
                    }

                    try
                    {
                    var RetVal = com.Generic(_pDataIN, out _pDataOUT);
                    pDataOUT = _pDataOUT;
                    return RetVal;
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + ex.Message);
                    }
            }

            /// <summary>
            /// Reads the server's date and time without any reconnect. The messages here put two
            /// spaces between the type name and the text, for example "System.TimeoutException  "
            /// followed by the inactivity message.
            /// </summary>
            public DateTime BuscarFechaServidor()
            {
                try
                {
                    return com.BuscarFechaServidor();
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
            }

            /// <summary>
            /// Sends the program code to the service. Error handling matches `BuscarFechaServidor`.
            /// </summary>
            public void ActualizarSalidas(String pStCodProg)
            {
                try
                {
                    com.ActualizarSalidas(pStCodProg);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
            }

            /// <summary>
            /// Forwards the program array with user type and code. The cast is inside the `try`, so
            /// a non-array `pArrPrograma` becomes a `COMException` with the type name. `pDataOUT`
            /// is only assigned on success.
            /// </summary>
            public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
            {
                    try
                    {
                        var _pArrPrograma = (object[])pArrPrograma;
                        object[] _pDataOUT;
                    com.BuscarPathProgramaArreglo(_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out _pDataOUT);
                    pDataOUT = _pDataOUT;
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                    }
            }

            /// <summary>
            /// Returns the service's integer result directly. It has no `DBNull` handling, so only
            /// an `object[]` input reaches the service.
            /// </summary>
            public int GenerarRMT(Object pDataIN)
            {
                    try
                    {
                        object[] _pDataIN = (object[])pDataIN;
                    return com.GenerarRMT(_pDataIN);
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                    }
                    catch (TimeoutException ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                    }
                    catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                    }
            }

            /// <summary>
            /// Cast and call both sit inside the `try`, so every failure, including a wrong input
            /// type, reaches the client as a `COMException`.
            /// </summary>
            public void AsignaEmpresa(Object pDataIN)
            {
                
                try
                {
                    object[] _pDataIN = (object[])pDataIN;
                    com.AsignaEmpresa(_pDataIN);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
                
            }

            /// <summary>
            /// Runs a request through the service and returns its code, output array and error
            /// text. Connection errors and timeouts reconnect and repeat it once.
            /// </summary>
            public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
            {
                try
                {
                    object[] _pDataIN = (object[])pDataIN;
                    object[] _pDataOUT;
                    int RetVal = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                    pDataOUT = _pDataOUT;
                    return RetVal;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }                
                catch (CommunicationException ex)
                {
                    InicializaServer();
                    // The locals declared in the `try` are out of scope here, so the input is cast
                    // again for the retry.
                    object[] _pDataIN = (object[])pDataIN;
                    object[] _pDataOUT;
                    int RetVal = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                    pDataOUT = _pDataOUT;
                    return RetVal;
                }
                catch (TimeoutException ex)
                {
                    InicializaServer();
                    object[] _pDataIN = (object[])pDataIN;
                    object[] _pDataOUT;
                    int RetVal = com.EjecutarSQL(_pDataIN, out _pDataOUT, out pStError);
                    pDataOUT = _pDataOUT;
                    return RetVal;
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
            }

            /// <summary>
            /// Connection errors and timeouts do not reconnect. They return 0 with the error text
            /// and a boxed 0 as output, whereas `ProgramLogin` returns 1 in the same case, so
            /// callers cannot tell such a failure from a 0 result by the code alone.
            /// </summary>
            public Int32 Procesar(Object pDataIn, out Object pDataOut, out String pStError)
            {
                    try
                    {
                        var _pDataIn = (object[])pDataIn;
                        object[] _pDataOut;
                    int RetVal = com.Procesar(_pDataIn, out _pDataOut, out pStError);
                    pDataOut = _pDataOut;
                    return RetVal;
                    }
                    catch (FaultException ex)
                    {
                        throw new COMException(ex.Message);
                    }
                    catch (CommunicationException ex)
                    {
                    pDataOut = 0;
                    pStError = ex.Message;
                    return 0;
                }
                catch (TimeoutException ex)
                {
                    pDataOut = 0;
                    pStError = ex.Message;
                    return 0;
                }
                catch (Exception ex)
                    {
                        throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                    }
            }

            /// <summary>
            /// Same retry scheme as `EjecutarSQL`: one reconnect and repeat after a connection
            /// error or timeout. The repeated call inside each `catch` is not wrapped, so a second
            /// failure propagates unconverted.
            /// </summary>
            public Int32 Progreso(Object pDataIn, out Object pDataOut, out String pStError)
            {
                try
                {
                    object[] _pDataIN = (object[])pDataIn;
                    object[] _pDataOut;
                    int RetVal = com.Progreso(_pDataIN, out _pDataOut, out pStError);
                    pDataOut = _pDataOut;
                    return RetVal;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    InicializaServer();
                    object[] _pDataIN = (object[])pDataIn;
                    object[] _pDataOut;
                    int RetVal = com.Progreso(_pDataIN, out _pDataOut, out pStError);
                    pDataOut = _pDataOut;
                    return RetVal;
                }
                catch (TimeoutException ex)
                {
                    InicializaServer();
                    object[] _pDataIN = (object[])pDataIn;
                    object[] _pDataOut;
                    int RetVal = com.Progreso(_pDataIN, out _pDataOut, out pStError);
                    pDataOut = _pDataOut;
                    return RetVal;
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }
            }

        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the stored login on it.
        /// The order matters, because the login must run on the new channel. Any result of 1
        /// becomes a `COMException`, whether it is a refused login or a connection failure that
        /// `ProgramLogin` turned into 1.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        
        public void Set_Appserver(String valueA, String valueB)
        {
            // Host and port are stored before the channel is built. If building it throws, the
            // stored values are already the new ones while `com` still refers to the old channel.
            g_host = valueA;
            g_port = valueB;
            // Replaces the channel, then aborts the previous one, dropped or not, to release its
            // session and its factory.
            var anterior = com;
            com = new ServiceWrapper<IKNmItranWCF>(valueA,valueB).Channel;
            if (anterior != null)
            {
                ((IClientChannel)anterior).Abort();
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel cannot be closed gracefully, because `Close` would throw, so it is
        /// aborted instead. A channel in any other state is closed normally, which lets an open
        /// session end cleanly.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                    return;
                }
                ((IClientChannel)com).Close();
            }
        }
    }
}
