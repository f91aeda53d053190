using System;
using KNmItranBD;

namespace Example
{
    /// <summary>
    /// Does the desktop client's part: Example HOST PORT USER PASSWORD connects, logs in and, when
    /// logged in, prints the server's date.
    /// </summary>
    public static class Program
    {
        public static void Main(String[] args)
        {
            var knmitran = new KNmItran();
            knmitran.Set_Appserver(args[0], args[1]);
            Object datos;
            String error;
            var resultado = knmitran.ProgramLogin(new Object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + resultado + (resultado == 0 ? "" : " " + error));
            if (resultado == 0)
            {
                Console.WriteLine("Fecha del servidor: " + knmitran.BuscarFechaServidor());
            }
            knmitran.Dispose();
        }
    }
}
