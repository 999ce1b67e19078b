/*
 * Exposes a COM-visible object that forwards each call to a session-based WCF service channel and
 * turns service errors into COMException for COM callers. Set_Appserver must run first: it builds
 * the channel in com and keeps its two arguments. ProgramLogin keeps its input, so
 * InicializaServer can later rebuild the channel and replay that login. On a
 * CommunicationException, and for some methods also on a TimeoutException, several methods
 * reconnect through InicializaServer and repeat the call once; the others raise a COMException,
 * often carrying MensajeInactividad. Inputs that arrive as DBNull or as single values are reshaped
 * into object arrays before sending, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
namespace KNmDnpcnBD
{
    /// <summary>
    /// COM registration: COM clients find and create this class by the fixed Guid and ProgId, and
    /// AutoDual publishes a class interface over its public members. If either value changes,
    /// clients registered against the old values no longer find the class.
    /// </summary>
    [ComVisible(true)]
    [Guid("B6FC583E-3984-4FA4-81D7-66103D7E192B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmDnpcnBD.KNmDnpcn")]
    public class KNmDnpcn : IDataGateway, Midas.IAppServer, System.IDisposable
    {
        /// <summary>
        /// Channel to the service, cast to IClientChannel in Dispose. It is null until
        /// Set_Appserver runs, so any earlier call fails with a NullReferenceException, which the
        /// general catch turns into a COMException. InicializaServer replaces it with a fresh
        /// channel.
        /// </summary>
        private ServiceReference.IKNmDnpcnWCF com;


        /// <summary>
        /// Sends the update delta and returns the service result, turning a null result into
        /// DBNull.Value so the COM caller gets a Null value. A CommunicationException or
        /// TimeoutException leads to one reconnect and one repeat of the same call. That repeat
        /// runs inside the catch block, so an error from it reaches the caller without being
        /// converted.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object ob = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ob == null)
                {
                    return DBNull.Value;
                }

                return ob;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so it must be caught first.
                // A fault is an error reported by the service, so only its message is passed on
                // and no reconnect is tried.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Rebuilds the channel and replays the login before the single retry. If the
                // replayed login returns 1, InicializaServer throws a COMException and the retry
                // does not run.
                InicializaServer();
                object ob = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ob == null)
                {
                    return DBNull.Value;
                }
                return ob;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object ob = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (ob == null)
                {
                    return DBNull.Value;
                }
                return ob;
            }
            catch (Exception ex)
            {
                // The full type name is joined to the message with no separator, e.g.
                // "System.InvalidCastException" followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Shapes Params into the object[] the contract requires. DBNull first becomes "", and any
        /// value that is not an array, including that "" and null, is wrapped in a one-element
        /// array. For example, Params = 5 is sent as {5}, DBNull as {""}, and an object[] as it is.
        /// A null CommandText is sent as "".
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

            object[] pars;

            if (Params is object[])
            {
                pars = (object[])Params;
            }
            else
            {
                pars = new object[1];
                pars[0] = Params;
            }

            try
            {

                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                // Every success path, retries included, resets Params to "". Whatever the service
                // returns in pars is therefore not handed back to the caller.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Same one-time reconnect and retry as AS_ApplyUpdates, reusing the pars array
                // already built.
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Any Data that is not DBNull must already be an object[]. The cast sits before the try
        /// block, so a wrong type throws InvalidCastException straight to the caller instead of a
        /// COMException. DBNull is sent as {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pars;
            if (!(Data is DBNull))
            {
                pars = (object[])Data;
            }
            else
            {
                pars = new object[1];
                pars[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, pars);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, pars);
            }
            catch (TimeoutException ex)
            {
                // Unlike AS_ApplyUpdates and AS_GetRecords, a timeout here is not retried. The
                // caller gets the exception type name followed directly by MensajeInactividad.
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Plain pass-through with no argument shaping; only a CommunicationException leads to a
        /// reconnect and retry.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData goes by ref straight through, so any value the service returns in it reaches
        /// the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {

                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as given, without the DBNull or array reshaping that other methods
        /// apply.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// The only AS_ method without a reconnect. A communication failure is reported with just
        /// its message, and restoring the channel is left to the caller.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Login input stored by ProgramLogin so InicializaServer can replay it after reconnecting.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// These receive the replayed login's output and error text. g_Txterror becomes the
        /// COMException message when the replay fails.
        /// </summary>
        object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Rebuilds the channel from the values saved by the last Set_Appserver, then replays the
        /// last ProgramLogin input on it, since a new channel starts a new session. A result of 1
        /// counts as failure and becomes a COMException with the returned error text. ProgramLogin
        /// also returns 1 when the replay hits a communication failure or timeout, so those surface
        /// the same way.
        /// </summary>
        private void InicializaServer()
        {            
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }            
        }

        /// <summary>
        /// Appended to the exception type name when a communication failure or timeout is reported
        /// instead of retried.
        /// </summary>
        private string MensajeInactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Stores p_data_in before casting it, so the input is kept for replay even if the cast
        /// fails; a failed cast becomes a COMException. A communication failure or timeout does not
        /// throw: it returns 1, sets p_data_out to 0 and puts the exception message in p_txtError,
        /// which is the result InicializaServer checks for. No reconnect happens here.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] pars = (object[])p_data_in;
                object[] salida;
                int resultado = com.ProgramLogin(pars, out salida, out p_txtError);
                p_data_out = salida;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // On this path p_data_out is the boxed int 0, not an array.
                p_data_out = 0;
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
        /// DBNull is sent as {""}. Any other input must be an object[], and the cast sits before
        /// the try, so a wrong type escapes as InvalidCastException. Communication failures and
        /// timeouts are not retried; both report MensajeInactividad.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pars;
            if (pDataIN is System.DBNull)
            {
                pars = new object[1];
                pars[0] = "";
            }
            else
            {
                pars = (object[])pDataIN;
            }

            try
            {
                object[] salida;
                int resultado = com.Generic(pars, out salida);
                pDataOUT = salida;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's DateTime unchanged. From this method on, error texts put two
        /// spaces between the type name and the message, e.g. "System.TimeoutException  " followed
        /// by MensajeInactividad.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns nothing. Every failure, including a lost connection, is raised as a
        /// COMException, and nothing is retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]. The cast is inside the try, so a wrong type is
        /// reported as a COMException that names InvalidCastException. The service's output array
        /// comes back through pDataOUT as an object.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pars = (object[])pArrPrograma;
                object[] salida;
                com.BuscarPathProgramaArreglo(pars, pStParams, pStTipUsua, pStCodUsua, out salida);
                pDataOUT = salida;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's int unchanged and follows the same cast and error rules as
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pars = (object[])pDataIN;
                return com.GenerarRMT(pars);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends pDataIN as an object[] and returns nothing. Input that is not an array fails
        /// inside the try and is reported as a COMException.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {

                object[] pars = (object[])pDataIN;
                com.AsignaEmpresa(pars);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The only IDataGateway method that reconnects: a communication failure or a timeout
        /// rebuilds the channel through InicializaServer and repeats the call once. Each catch
        /// casts pDataIN again because variables declared in the try block are not in scope there.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pars = (object[])pDataIN;
                object[] salida;
                int resultado = com.EjecutarSQL(pars, out salida, out pStError);
                pDataOUT = salida;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] pars = (object[])pDataIN;
                object[] salida;
                int resultado = com.EjecutarSQL(pars, out salida, out pStError);
                pDataOUT = salida;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pars = (object[])pDataIN;
                object[] salida;
                int resultado = com.EjecutarSQL(pars, out salida, out pStError);
                pDataOUT = salida;
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as EjecutarSQL, returning a result code, an output array and error text, but
        /// with no reconnect. Connection problems are reported with MensajeInactividad.
        /// </summary>
        public int DiasTrabajados(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pars = (object[])pDataIn;
                object[] salida;
                int resultado = com.DiasTrabajados(pars, out salida, out pStError);
                pDataOut = salida;
                return resultado;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + MensajeInactividad);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Endpoint values from the last Set_Appserver, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        string g_valueA;
        string g_valueB;
        /// <summary>
        /// Builds a new channel through ServiceWrapper from the two values and assigns it to com.
        /// It must run before any other call.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            com = new KactusDiscovery.ServiceWrapper<KNmDnpcnBD.ServiceReference.IKNmDnpcnWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Aborts a faulted channel, because Close on a faulted WCF channel throws; otherwise it
        /// closes the channel normally. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }

            }
        }

    }


    /// <summary>
    /// COM-visible interface for the session and utility operations; the AS_ methods are not part
    /// of it.
    /// </summary>
    [ComVisible(true)]
    [Guid("9E19D0E6-EC7D-49FB-9C02-37F05F4F06CE")]
    public interface IDataGateway
    {
        /// <summary>
        /// A COM client calls Set_Appserver, then ProgramLogin; that login input is what a later
        /// reconnect replays.
        /// </summary>
        void Set_Appserver(string valueA,string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int DiasTrabajados(object pDataIn, out object pDataOut, out string pStError);
    }
}
