// Example client: does what a Delphi program does with the KNmDnpcnBD.KNmDnpcn COM object.
// mono KNmDnpcnCliente.exe host port user
using System;
using System.Runtime.InteropServices;
using KNmDnpcnBD;

namespace KNmDnpcnCliente
{
    public static class Programa
    {
        /// <summary>
        /// Expects host, port and user in args[0], args[1] and args[2]; with fewer arguments the
        /// indexing throws before any call is made.
        /// </summary>
        public static void Main(string[] args)
        {
            KNmDnpcn servidor = new KNmDnpcn();
            servidor.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // Prints the login return code followed by the error text; datos and error are reused
            // as out targets by the later calls.
            Mostrar("ProgramLogin", () => servidor.ProgramLogin(new object[] { args[2] }, out datos, out error) + " " + error);
            // AsignaEmpresa returns nothing, so the lambda returns the company name to have
            // something to print.
            Mostrar("AsignaEmpresa", () => { servidor.AsignaEmpresa(new object[] { "EMPRESA01" }); return "EMPRESA01"; });
            Mostrar("EjecutarSQL", () => servidor.EjecutarSQL(new object[] { "SELECT * FROM NM_CONTR" }, out datos, out error) + " " + string.Join(" | ", (object[])datos) + " " + error);
            Mostrar("AS_GetRecords", () =>
            {
                int registros;
                // DBNull.Value stands for "no parameters".
                object parametros = DBNull.Value;
                object propietario = "";
                return servidor.AS_GetRecords("dspContratos", -1, out registros, 0, "SELECT * FROM NM_CONTR", ref parametros, ref propietario);
            });
            Mostrar("BuscarFechaServidor", () => servidor.BuscarFechaServidor());
            servidor.Dispose();
        }

        /// <summary>
        /// Only COMException is caught, so any other exception ends the program, skipping the
        /// remaining calls and Dispose.
        /// </summary>
        private static void Mostrar(string llamada, Func<object> accion)
        {
            try
            {
                Console.WriteLine(llamada + ": " + accion());
            }
            catch (COMException ex)
            {
                Console.WriteLine(llamada + ": COMException " + ex.Message);
            }
        }
    }
}
