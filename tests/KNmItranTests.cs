using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmItranBD.Tests
{
    /// <summary>
    /// Drives KNmItran as the desktop client does, against its own stand-in server.
    /// </summary>
    public sealed class KNmItranTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test has its own server process and
        /// fresh session state, such as the provider list and the process counter.
        /// </summary>
        private readonly Servidor servidor = new Servidor();
        private readonly KNmItran knmitran = new KNmItran();

        private void Conectar()
        {
            knmitran.Set_Appserver("localhost", servidor.Puerto);
            Object datos;
            String error;
            Assert.Equal(0, knmitran.ProgramLogin(new Object[] { "ana", "clave" }, out datos, out error));
            Assert.Equal(new Object[] { "ana" }, (Object[])datos);
            Assert.Equal("", error);
        }

        public void Dispose()
        {
            servidor.Dispose();
        }

        [Fact]
        public void ConectaIniciaSesionYLeeLaFechaDelServidor()
        {
            Conectar();
            Assert.InRange(knmitran.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void LeeAtravesDeUnProveedor()
        {
            Conectar();
            Object parametros = "x";
            Object propietario = "o";
            int registros;
            // The server answers the text of its input and sets RecsOut to the length of Params.
            // The expected ["x"] and count of 1 therefore show that the client sends "x" as a
            // one-element array and the null CommandText as an empty string.
            Assert.Equal("[\"clientes\",10,0,\"\",[\"x\"],\"o\"]", knmitran.AS_GetRecords("clientes", 10, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(1, registros);
            Assert.Equal("", parametros);
            Assert.Equal("[\"clientes\",\"o\"]", knmitran.AS_GetParams("clientes", ref propietario));
            Assert.Equal("[\"pedidos\",\"fila\",2,\"o\"]", knmitran.AS_RowRequest("pedidos", "fila", 2, ref propietario));
            Assert.Equal("[\"articulos\",[\"\"]]", knmitran.AS_DataRequest("articulos", DBNull.Value));
            // Names come back in the order each provider was first used in this session.
            Assert.Equal("clientes,pedidos,articulos", knmitran.AS_GetProviderNames());
        }

        [Fact]
        public void GuardaAtravesDeUnProveedor()
        {
            Conectar();
            Object parametros = "p";
            Object propietario = "o";
            int errores;
            // The server returns null here, and the client is expected to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, knmitran.AS_ApplyUpdates("clientes", "delta", -1, out errores, ref propietario));
            Assert.Equal(0, errores);
            knmitran.AS_Execute("clientes", "borrar", ref parametros, ref propietario);
            Assert.Equal("[\"clientes\",\"borrar\",\"p\",\"o\"]", propietario);
        }

        [Fact]
        public void EnviaLasLlamadasConDatos()
        {
            Conectar();
            Object salida;
            String error;
            Assert.Equal(1, knmitran.Generic(DBNull.Value, out salida));
            Assert.Equal(new Object[] { "[\"\"]" }, (Object[])salida);
            Assert.Equal(1, knmitran.EjecutarSQL(new Object[] { "select 1" }, out salida, out error));
            Assert.Equal(new Object[] { "[\"select 1\"]" }, (Object[])salida);
            Assert.Equal("", error);
            Assert.Equal(2, knmitran.GenerarRMT(new Object[] { "a", "b" }));
            // Procesar raises the session counter to 1, and Progreso reads it without changing it.
            Assert.Equal(1, knmitran.Procesar(new Object[] { "n" }, out salida, out error));
            Assert.Equal(1, knmitran.Progreso(new Object[] { "n" }, out salida, out error));
            Assert.Equal(new Object[] { "[\"n\"]" }, (Object[])salida);
        }

        [Fact]
        public void ActualizaProgramasYAsignaEmpresa()
        {
            Conectar();
            Object salida;
            knmitran.BuscarPathProgramaArreglo(new Object[] { "P01" }, "-x", "A", "ana", out salida);
            Assert.Equal(new Object[] { "[[\"P01\"],\"-x\",\"A\",\"ana\"]" }, (Object[])salida);
            knmitran.ActualizarSalidas("P01");
            knmitran.AsignaEmpresa(new Object[] { "E1" });
            Assert.True(servidor.Recibio("ActualizarSalidas [\"P01\"]"));
            Assert.True(servidor.Recibio("AsignaEmpresa [\"E1\"]"));
        }

        [Fact]
        public void LiberaElCanal()
        {
            Conectar();
            knmitran.Dispose();
            Object salida;
            var ex = Assert.Throws<COMException>(() => knmitran.Generic(DBNull.Value, out salida));
            Assert.StartsWith("System.ObjectDisposedException", ex.Message);
        }

        [Fact]
        public void SinCanalSinSesionOConLoginRechazadoLlegaElError()
        {
            // Before Set_Appserver there is no channel, and the expected message begins with the
            // exception type name followed by two spaces.
            Assert.StartsWith("System.NullReferenceException  ", Assert.Throws<COMException>(() => knmitran.BuscarFechaServidor()).Message);
            knmitran.Set_Appserver("localhost", servidor.Puerto);
            Object salida;
            String error;
            Assert.Equal(1, knmitran.ProgramLogin(new Object[] { "", "clave" }, out salida, out error));
            Assert.Equal("Falta el usuario: no se puede iniciar sesión", error);
            // The rejected login left the session without a user, so the fault text from the
            // server's Registrar arrives as the whole message.
            Assert.Equal("Debe iniciar sesión con ProgramLogin antes de llamar a Generic", Assert.Throws<COMException>(() => knmitran.Generic(DBNull.Value, out salida)).Message);
        }

        [Fact]
        public void UnTipoErroneoSeInformaDentroDelTryYSaleFueraDeEl()
        {
            Conectar();
            Object salida;
            Assert.StartsWith("System.InvalidCastException  ", Assert.Throws<COMException>(() => knmitran.BuscarPathProgramaArreglo("P01", "", "A", "ana", out salida)).Message);
            // A wrong type in this call is expected as the plain exception, not wrapped in a
            // COMException like the call above.
            Assert.Throws<InvalidCastException>(() => knmitran.AS_DataRequest("articulos", "x"));
        }

        [Fact]
        public void TrasUnCorteReconectaEIniciaSesionDeNuevo()
        {
            Conectar();
            servidor.Reiniciar();
            Object salida;
            String error;
            // The restart dropped the session and its counter, so 0 shows a new session. The
            // printed line shows the client logged in again with the first login's credentials.
            Assert.Equal(0, knmitran.Progreso(new Object[] { "n" }, out salida, out error));
            Assert.True(servidor.Recibio("ProgramLogin [\"ana\",\"clave\"]"));
        }

        [Fact]
        public void TrasUnCorteUnaLlamadaSinReintentoInformaLaInactividad()
        {
            Conectar();
            servidor.Reiniciar();
            Object salida;
            // The expected message is the exception type name joined directly to the inactivity
            // text, with no separator.
            Assert.Equal("System.TimeoutException" + "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", Assert.Throws<COMException>(() => knmitran.Generic(DBNull.Value, out salida)).Message);
            knmitran.Dispose();
        }
    }
}
