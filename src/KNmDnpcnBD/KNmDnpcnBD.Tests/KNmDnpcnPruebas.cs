/*
 * Drives the KNmDnpcn COM gateway end to end against the KNmDnpcnWCF service, which is hosted in
 * this same process over net.tcp on localhost. All tests but one share a host on port 18090
 * through the xUnit class fixture ServidorCompartido. Most of them open a gateway, log in through
 * Conectar (the service rejects other calls until the session has a user) and dispose the gateway
 * at the end. The expected values are the ones the service builds from its arguments, so the
 * assertions check how the gateway carries arguments, ref and out values, and faults across the
 * wire.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmDnpcnBD;
using Xunit;

namespace KNmDnpcnBD.Tests
{
    /// <summary>
    /// Created once for the tests of KNmDnpcnPruebas and disposed after them; Abort drops the
    /// listener and its sessions without waiting for them to close.
    /// </summary>
    public class ServidorCompartido : IDisposable
    {
        public const int Puerto = 18090;
        private readonly ServiceHost host = KNmDnpcnWCF.KNmDnpcnWCF.Iniciar(Puerto);

        public void Dispose()
        {
            host.Abort();
        }
    }

    public class KNmDnpcnPruebas : IClassFixture<ServidorCompartido>
    {
        /// <summary>
        /// Returns a gateway logged in as usuario and fails the test unless the service answers 0;
        /// the caller must Dispose it.
        /// </summary>
        private static KNmDnpcn Conectar(int puerto, string usuario)
        {
            KNmDnpcn gateway = new KNmDnpcn();
            gateway.Set_Appserver("localhost", puerto.ToString());
            object datos;
            string error;
            Assert.Equal(0, gateway.ProgramLogin(new object[] { usuario }, out datos, out error));
            return gateway;
        }

        [Fact]
        public void ProgramLogin_AceptaUsuarioYRechazaVacio()
        {
            KNmDnpcn gateway = new KNmDnpcn();
            gateway.Set_Appserver("localhost", ServidorCompartido.Puerto.ToString());
            object datos;
            string error;
            // An empty user name gets code 1 and the service's message, and no session user is
            // set.
            Assert.Equal(1, gateway.ProgramLogin(new object[] { "" }, out datos, out error));
            Assert.Equal("Usuario requerido", error);
            Assert.Equal(0, gateway.ProgramLogin(new object[] { "ana" }, out datos, out error));
            Assert.Equal(new object[] { "ana" }, (object[])datos);
            gateway.Dispose();
        }

        [Fact]
        public void AS_GetRecords_EnviaParamsComoArreglo()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            int registros;
            object propietario = "";
            object parametros = new object[] { "a", "b" };
            // Traced: "dsp" + ":" + "SELECT 1" + ":" + "a,b", with Params joined by commas;
            // RecsOut is the array length, 2.
            Assert.Equal("dsp:SELECT 1:a,b", gateway.AS_GetRecords("dsp", -1, out registros, 0, "SELECT 1", ref parametros, ref propietario));
            Assert.Equal(2, registros);
            // The gateway is expected to leave "" in the ref Params after the call.
            Assert.Equal("", parametros);
            // A single non-array value must reach the service as a one-element array, hence "x"
            // and a count of 1; a null CommandText shows as nothing between the colons.
            parametros = "x";
            Assert.Equal("dsp::x", gateway.AS_GetRecords("dsp", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal(1, registros);
            // DBNull.Value must arrive as an empty array, which joins to nothing.
            parametros = DBNull.Value;
            Assert.Equal("dsp::", gateway.AS_GetRecords("dsp", -1, out registros, 0, null, ref parametros, ref propietario));
            Assert.Equal("", parametros);
            gateway.Dispose();
        }

        [Fact]
        public void AS_ApplyUpdates_DevuelveDBNullConErroresYOwnerData()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            int errores;
            object propietario = "";
            // The service returns null, which the gateway must hand back as DBNull.Value; the
            // service copies Delta into OwnerData, so propietario reads "delta".
            Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("dsp", "delta", 0, out errores, ref propietario));
            Assert.Equal(0, errores);
            Assert.Equal("delta", propietario);
            gateway.Dispose();
        }

        [Fact]
        public void LlamadasAS_DelProveedor()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            Assert.Equal("dsp:", gateway.AS_DataRequest("dsp", DBNull.Value));
            int registros;
            object parametros = DBNull.Value;
            object propietario = "dato";
            gateway.AS_GetRecords("dspA", -1, out registros, 0, "", ref parametros, ref propietario);
            gateway.AS_GetRecords("dspB", -1, out registros, 0, "", ref parametros, ref propietario);
            // Names are recorded per session and only by AS_GetRecords and AS_ApplyUpdates, so the
            // AS_DataRequest above adds nothing.
            Assert.Equal("dspA,dspB", gateway.AS_GetProviderNames());
            Assert.Equal("dsp:dato", gateway.AS_GetParams("dsp", ref propietario));
            // Row comes back unchanged, and OwnerData is replaced by RequestType, so propietario
            // becomes the int 3.
            Assert.Equal("fila", gateway.AS_RowRequest("dsp", "fila", 3, ref propietario));
            Assert.Equal(3, propietario);
            parametros = "p";
            gateway.AS_Execute("dsp", "DELETE", ref parametros, ref propietario);
            // AS_Execute has no result; its output arrives only through OwnerData as
            // provider:command:params.
            Assert.Equal("dsp:DELETE:p", propietario);
            gateway.Dispose();
        }

        [Fact]
        public void Generic_BuscarFechaServidor_Y_BuscarPathProgramaArreglo()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            object datos;
            Assert.Equal(2, gateway.Generic(new object[] { "a", 1 }, out datos));
            Assert.Equal(new object[] { "a", 1 }, (object[])datos);
            // The service runs in this process, so its clock is the test's own; the one-minute
            // window absorbs the call time.
            Assert.InRange(gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            gateway.BuscarPathProgramaArreglo(new object[] { "NmConce", "NmContr" }, "/p", "U", "ana", out datos);
            // Each program name gets ".exe " and the shared parameter string appended.
            Assert.Equal(new object[] { "NmConce.exe /p", "NmContr.exe /p" }, (object[])datos);
            gateway.Dispose();
        }

        [Fact]
        public void ActualizarSalidas_Y_GenerarRMT_LleganAlServidor()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "luis");
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            // Redirecting Console captures what the in-process service prints; the finally
            // restores the console even when an assertion fails.
            Console.SetOut(salida);
            try
            {
                gateway.ActualizarSalidas("NM001");
                Assert.Equal(2, gateway.GenerarRMT(new object[] { "2026", "12" }));
            }
            finally
            {
                Console.SetOut(consola);
            }
            // The service prints the session's user, which is why this test logs in as luis.
            Assert.Contains("ActualizarSalidas luis NM001", salida.ToString());
            Assert.Contains("GenerarRMT luis 2026,12", salida.ToString());
            gateway.Dispose();
        }

        [Fact]
        public void EjecutarSQL_UsaLaEmpresaAsignadaYRechazaSentenciaVacia()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            gateway.AsignaEmpresa(new object[] { "EMP01" });
            object datos;
            string error;
            Assert.Equal(0, gateway.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // The company assigned in this session comes first and the statement second.
            Assert.Equal(new object[] { "EMP01", "SELECT 1" }, (object[])datos);
            Assert.Equal(1, gateway.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("Sentencia vacía", error);
            gateway.Dispose();
        }

        [Fact]
        public void DiasTrabajados_CuentaAmbosExtremos()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            object datos;
            string error;
            // Both ends count: 28 February minus 1 February is 27 days, plus one gives 28.
            Assert.Equal(0, gateway.DiasTrabajados(new object[] { new DateTime(2026, 2, 1), new DateTime(2026, 2, 28) }, out datos, out error));
            Assert.Equal(new object[] { 28 }, (object[])datos);
            gateway.Dispose();
        }

        [Fact]
        public void FallaDelServidor_LlegaComoCOMException()
        {
            KNmDnpcn gateway = new KNmDnpcn();
            gateway.Set_Appserver("localhost", ServidorCompartido.Puerto.ToString());
            // Without ProgramLogin the service faults on the first call, and the fault text must
            // reach the caller unchanged inside a COMException.
            COMException ex = Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
            Assert.Equal("Sesión no iniciada", ex.Message);
            gateway.Dispose();
        }

        [Fact]
        public void ServidorReiniciado_IngresaDeNuevoOInformaInactividad()
        {
            // This test uses its own port, so aborting and restarting its host leaves the shared
            // fixture running.
            const int puerto = 18091;
            ServiceHost host = KNmDnpcnWCF.KNmDnpcnWCF.Iniciar(puerto);
            KNmDnpcn sql = Conectar(puerto, "ana");
            KNmDnpcn registros = Conectar(puerto, "luis");
            KNmDnpcn generico = Conectar(puerto, "eva");
            // The restart discards every session, so the new service instances know no user and no
            // company.
            host.Abort();
            host = KNmDnpcnWCF.KNmDnpcnWCF.Iniciar(puerto);
            try
            {
                object datos;
                string error;
                // This call must succeed, so the gateway has to log in again; only index 1 is
                // checked because index 0 holds the company, which was never assigned in the new
                // session.
                Assert.Equal(0, sql.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                Assert.Equal("SELECT 1", ((object[])datos)[1]);
                int cuenta;
                object parametros = "x";
                object propietario = "";
                Assert.Equal("dsp::x", registros.AS_GetRecords("dsp", -1, out cuenta, 0, "", ref parametros, ref propietario));
                // Generic, unlike the two calls above, must fail with the inactivity message.
                COMException ex = Assert.Throws<COMException>(() => generico.Generic(new object[] { "a" }, out datos));
                Assert.Contains("El tiempo de inactividad ha sido superado", ex.Message);
                host.Abort();
                // A bare listener on the same port accepts one connection and closes it, so the
                // gateway meets a port that answers but speaks no WCF; that failure must also come
                // out as a COMException.
                TcpListener sinServicio = new TcpListener(IPAddress.Loopback, puerto);
                sinServicio.Start();
                sinServicio.BeginAcceptTcpClient(r => sinServicio.EndAcceptTcpClient(r).Close(), null);
                Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                sinServicio.Stop();
            }
            finally
            {
                // Runs even when an assertion fails, so the restarted host does not stay open on
                // the port.
                host.Abort();
            }
        }

        [Fact]
        public void DespuesDeDispose_LaLlamadaFalla()
        {
            KNmDnpcn gateway = Conectar(ServidorCompartido.Puerto, "ana");
            gateway.Dispose();
            // After Dispose, any call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
        }
    }
}
