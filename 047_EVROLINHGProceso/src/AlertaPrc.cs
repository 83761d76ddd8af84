/*
 * Business layer for alerts. It validates and stores alert definitions and their per-connection
 * subscriptions through AlertaBD, and evaluates an alert by running its stored SQL body. While
 * that query returns rows, the alert keeps an occurrence record. The layer also schedules next run
 * times and queues email notices grouped by user through CorreoBD. ProcesarAlerta walks the
 * scheduled subscriptions connection by connection, opening a separate Motor for each.
 * ProcesarAlertaManual and EjecutarAlertaArchivo run one alert on the instance's own Motor.
 * EjecutarAlertaArchivoParametros must be called before EjecutarAlertaArchivo, because it fills
 * the fields the latter reads.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Data.SqlClient;
using System.IO;
using System.Xml;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EVROLIN.HG.Proceso
{
    public partial class AlertaPrc : BasePrc
    {
        /// <summary>
        /// Data access object bound to the Motor given to the constructor. This instance owns it
        /// and disposes it in Dispose.
        /// </summary>
        private AlertaBD bdAlerta;
        private decimal dFrecuenciaPeriodicidadResponsable, dUnidadTipoPeriodicidadResponsable;
        private decimal dFrecuenciaPeriodicidadSupervisor, dUnidadTipoPeriodicidadSupervisor;
        private string sCorreoUsuarioResponsable, sCorreoUsuarioSupervisor;
        /// <summary>
        /// lCodPeticion and sCodAlerta are filled by EjecutarAlertaArchivoParametros and read by
        /// EjecutarAlertaArchivo. A second parameters call before the run replaces the first
        /// request's values.
        /// </summary>
        private long lCodPeticion;
        private string sCodAlerta;
        public AlertaPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdAlerta = new AlertaBD(MotorBD);
        }
        /// <summary>
        /// With disposing false (the finalizer path), bdAlerta is only dropped, not disposed. In
        /// both cases it becomes null, so any later call on this instance throws
        /// NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdAlerta.Dispose();
            }
            bdAlerta = null;

            base.Dispose(disposing);
        }

        #region Funciones Publicas

        /// <summary>
        /// Funcion para la inserción de un alerta
        /// </summary>
        public void Insertaralerta(string CodAlerta, string Alerta, string CodModulo, string Mensaje, string Consulta, string Activo,decimal CodAlertaNivel)
        {
            // The else-if chain records at most one missing field per call, the first in this
            // order. Mensaje and Activo are not checked.
            if (string.IsNullOrEmpty(CodAlerta)) Validacion.AgregarRequerido("Codalerta", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Alerta)) Validacion.AgregarRequerido("Alerta", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(CodModulo)) Validacion.AgregarRequerido("Codmodulo", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Consulta)) Validacion.AgregarRequerido("Consulta", ExcepcionTipo.ERROR);
            else if (CodAlertaNivel == 0) Validacion.AgregarRequerido("Codalertanivel", ExcepcionTipo.ERROR);
            
            Validacion.Validar();

            string sSql = string.Empty;
            string sOrigen = string.Empty;
            // The query is split on each occurrence of the exact, case-sensitive text "FROM". The
            // part before the first becomes sSql, and arrSql[1] becomes sOrigen. Example: "SELECT
            // a, b FROM T WHERE c = 1" gives sSql "SELECT a, b " and sOrigen " T WHERE c = 1". A
            // query with only lowercase "from" is not split, so sOrigen stays empty.
            string[] arrSql = Consulta.Split(new string[] {"FROM"},StringSplitOptions.None);
            if (arrSql.Length > 1) sOrigen = arrSql[1];
            sSql = arrSql[0];
            bdAlerta.Insertaralerta(CodAlerta, Alerta, CodModulo, Mensaje, sSql, sOrigen, Activo, CodAlertaNivel);
        }

        /// <summary>
        /// Función para la modificación de un alerta
        /// </summary>
        public void Modificaralerta(string CodAlerta, string Alerta, string CodModulo, string Mensaje, string Consulta, string Activo,decimal CodAlertaNivel)
        {
            if (string.IsNullOrEmpty(CodAlerta)) Validacion.AgregarRequerido("Codalerta", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Alerta)) Validacion.AgregarRequerido("Alerta", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(CodModulo)) Validacion.AgregarRequerido("Codmodulo", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Consulta)) Validacion.AgregarRequerido("Consulta", ExcepcionTipo.ERROR);
            else if (CodAlertaNivel == 0) Validacion.AgregarRequerido("Codalertanivel", ExcepcionTipo.ERROR);

            Validacion.Validar();

            string sSql = string.Empty;
            string sOrigen = string.Empty;
            // Same split as Insertaralerta, so the stored select and origin parts follow the same
            // rule.
            string[] arrSql = Consulta.Split(new string[] { "FROM" }, StringSplitOptions.None);
            if (arrSql.Length > 1) sOrigen = arrSql[1];
            sSql = arrSql[0];
            bdAlerta.Modificaralerta(CodAlerta, Alerta, CodModulo, Mensaje,sSql, sOrigen, Activo, CodAlertaNivel);
        }

        /// <summary>
        /// Función para la inserción de un alerta a una conexión
        /// </summary>
        public void Insertar(string CodConexion, string CodAlerta, Decimal Prioridad, Decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucionAutomatica, string UsuarioResponsable, object UsuarioSupervisor, string EnviarCorreo, string Esmaual, string Esnotificacion, string Rol)
        {
            // Same first-failure-only chain as the alert methods. CodConexion, Prioridad and the
            // flag strings are not validated here.
            if (string.IsNullOrEmpty(CodAlerta)) Validacion.AgregarRequerido("CodAlerta", ExcepcionTipo.ERROR);
            else if (Frecuencia == 0) Validacion.AgregarRequerido("Frecuencia", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(UnidadTiempo)) Validacion.AgregarRequerido("Unidadtiempo", ExcepcionTipo.ERROR);
            else if (DateTime.TryParse(Convert.ToString(FechaEjecucionAutomatica), out FechaEjecucionAutomatica)) Validacion.AgregarRequerido("Fechaejecucionautomatica", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(UsuarioResponsable)) Validacion.AgregarRequerido("Usuarios", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Rol)) Validacion.AgregarRequerido("Roles", ExcepcionTipo.ERROR);
            Validacion.Validar();

            // Each flag is stored as "N" when its string is empty and as "S" for any other value,
            // so "on" and "N" both give "S". A null flag throws NullReferenceException from
            // Equals.
            bdAlerta.Insertar(CodConexion, CodAlerta, Prioridad, Frecuencia, UnidadTiempo, FechaEjecucionAutomatica, UsuarioResponsable, UsuarioSupervisor, EnviarCorreo.Equals("") ? "N" : "S", Esmaual.Equals("") ? "N" : "S", Esnotificacion.Equals("") ? "N" : "S", Rol);
        }

        /// <summary>
        /// Función para la modificación de un alerta suscrita a una conexión
        /// </summary>
        public void Modificar(string CodConexion, string CodAlerta, Decimal Prioridad, Decimal Frecuencia, string UnidadTiempo, DateTime FechaEjecucionAutomatica, string UsuarioResponsable, string UsuarioSupervisor, string EnviarCorreo, string Esmaual, string Esnotificacion, string Rol)
        {
            if (string.IsNullOrEmpty(CodAlerta)) Validacion.AgregarRequerido("CodAlerta", ExcepcionTipo.ERROR);
            else if (Frecuencia == 0) Validacion.AgregarRequerido("Frecuencia", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(UnidadTiempo)) Validacion.AgregarRequerido("Unidadtiempo", ExcepcionTipo.ERROR);
            else if (DateTime.TryParse(Convert.ToString(FechaEjecucionAutomatica), out FechaEjecucionAutomatica)) Validacion.AgregarRequerido("Fechaejecucionautomatica", ExcepcionTipo.ERROR);

            else if (string.IsNullOrEmpty(UsuarioResponsable)) Validacion.AgregarRequerido("Usuarios", ExcepcionTipo.ERROR);
            else if (string.IsNullOrEmpty(Rol)) Validacion.AgregarRequerido("Roles", ExcepcionTipo.ERROR);

            Validacion.Validar();

            // Flags are mapped as in Insertar. Here UsuarioSupervisor is typed string rather than
            // object.
            bdAlerta.Modificar(CodConexion, CodAlerta, Prioridad, Frecuencia, UnidadTiempo, FechaEjecucionAutomatica, UsuarioResponsable, UsuarioSupervisor, EnviarCorreo.Equals("") ? "N" : "S", Esmaual.Equals("") ? "N" : "S", Esnotificacion.Equals("") ? "N" : "S", Rol);
        }

        /// <summary>
        /// Función para ejecutar las Alertas Automaticas que se encuentra en la tabla AlertaSuscripcionXFecha
        /// </summary>
        public void ProcesarAlerta()
        {
            // oMotor is created once per connection and reused for consecutive rows that share
            // CodConexion.
            Motor oMotor = null;
            AlertaBD bdAlertaTemp;
            // Key handed to SeguridadBD.Desencriptar to recover each connection's stored ClaveBD.
            string sClaveCifra = "CLAVE_CIFRADO_PLACEHOLDER";
            Certificado Certificado = null;
            decimal iRegistros;
            // These are only defaults: ObtenerDatosPeriodicidad overwrites all three through ref
            // before ProximaFechaAlerta uses them.
            decimal dFrecuenciaPeriodicidad = 1;
            DateTime dFechaEjecucionPeriodicidad = DateTime.Now;
            string sUnidadTipoPeriodicidad = "M";

            string sCodConexionAnt = "";
            string sCodConexion = "";
            bool bBanderaView = false;

            int iBuscar = 0;

            #region Alertas por Automaticas
            // The grouping below detects a connection change only between neighbouring rows, so
            // rows with the same CodConexion must arrive consecutively. Otherwise that connection
            // is reopened, and its periodic mail checks run once per separate run of rows.
            bdAlerta.CargarDatosAlerta();
            AlertaDs.ALERTASUSCRIPCIONXFECHADataTable dtAlerta = bdAlerta.DataSourceAlertaSuscripcionxFecha;
            if (dtAlerta.Rows.Count > 0)
            {
                iBuscar = 0;
                AlertaDs.ALERTASUSCRIPCIONXFECHARow row = (AlertaDs.ALERTASUSCRIPCIONXFECHARow)dtAlerta.Rows[iBuscar];
                sCodConexionAnt = "";
                sCodConexion = row.CodConexion;
                bBanderaView = false;
                // Each pass handles one row, then looks at the next. Trace for rows A1, A2, B1: A1
                // opens a Motor for A; the next row is A, so no mail check runs. A2 reuses that
                // Motor; the next row is B, so A's responsible and supervisor checks run. B1 opens
                // a Motor for B; with no next row, sCodConexion becomes "", B's checks run and the
                // flag ends the loop.
                while (!bBanderaView)
                {
                    if (sCodConexionAnt != sCodConexion)
                    {
                        bdAlerta.InfoConexion(row.CodConexion);
                        // The connection user, decrypted password and connection come from
                        // InfoConexion for this row. The provider and database type are copied
                        // from this instance's own Motor.
                        Certificado = new Certificado(bdAlerta.UsuarioBD, SeguridadBD.Desencriptar(bdAlerta.ClaveBD, sClaveCifra), bdAlerta.ConexionBD, Motor.Certificado.ProveedorBD, Motor.Certificado.TipoBD, row.CodConexion, Environment.MachineName, string.Empty, string.Empty, 1);
                        Certificado.Usuario = "humano";
                        oMotor = new Motor(Certificado);
                    }
                    // A fresh AlertaBD is created and disposed for each row, while the Motor it
                    // wraps lives on for the connection's next rows.
                    using (bdAlertaTemp = new AlertaBD(oMotor))
                    {
                        iRegistros = 0;
                        // A failing alert query is logged through UtilHG.EventoCatch and counted
                        // as zero rows, which clears the alert's occurrence.
                        try
                        {
                            iRegistros = bdAlertaTemp.EjecutarSQL(row.CuerpoSQL);
                        }
                        catch (Exception ex)
                        {
                            UtilHG.EventoCatch(ex);
                        }

                        // Any returned rows keep one occurrence; it is inserted with "N" only if
                        // none exists, so repeated runs add no duplicates. Zero rows removes it.
                        if (iRegistros > 0)
                        {
                            if (!bdAlertaTemp.ExisteAlertaOcurrencia(row.CodAlerta))
                                bdAlertaTemp.InsertarAlertaOcurrencia(row.CodAlerta, "N");
                        }
                        else
                        {
                            bdAlertaTemp.BorrarAlertaOcurrencia(row.CodAlerta);
                        }
                        // The next run is counted from the current time, not from the stored
                        // FechaEjecucionAutomatica. Frecuencia reaches double through its string
                        // form.
                        bdAlertaTemp.ActualizarFechaEjecucion(row.CodConexion, row.CodAlerta, ProximaFechaAlerta(row.FechaEjecucionAutomatica, row.UnidadTiempo, double.Parse(row.Frecuencia.ToString())));

                        sCodConexionAnt = sCodConexion;
                        iBuscar = iBuscar + 1;
                        if (dtAlerta.Rows.Count > iBuscar)
                        {
                            row = (AlertaDs.ALERTASUSCRIPCIONXFECHARow)dtAlerta.Rows[iBuscar];
                            sCodConexion = row.CodConexion;
                        }
                        else
                        {
                            sCodConexion = "";
                            bBanderaView = true;
                        }
                        // True after the last row of a connection, while bdAlertaTemp is still
                        // bound to that connection's Motor, so the periodic mails go through the
                        // same database.
                        if (sCodConexion != sCodConexionAnt)
                        {
                            // Responsible and supervisor each keep their own schedule. When due,
                            // the mail is queued, the stored frequency and unit are read, and the
                            // next time becomes now plus that frequency.
                            if (bdAlertaTemp.OcurrioPeriodicidad("ALRESPONSABLE"))
                            {
                                EnviarCorreoAlerta("ALRESPONSABLE", oMotor);
                                bdAlertaTemp.ObtenerDatosPeriodicidad(ref dFrecuenciaPeriodicidad, ref sUnidadTipoPeriodicidad, "ALRESPONSABLE", ref dFechaEjecucionPeriodicidad);
                                bdAlertaTemp.ActualizarFechaEjecucionPeriodicidad("ALRESPONSABLE", ProximaFechaAlerta(dFechaEjecucionPeriodicidad, sUnidadTipoPeriodicidad, double.Parse(dFrecuenciaPeriodicidad.ToString())));
                            }
                            if (bdAlertaTemp.OcurrioPeriodicidad("ALSUPERVISOR"))
                            {
                                EnviarCorreoAlerta("ALSUPERVISOR", oMotor);
                                bdAlertaTemp.ObtenerDatosPeriodicidad(ref dFrecuenciaPeriodicidad, ref sUnidadTipoPeriodicidad, "ALSUPERVISOR", ref dFechaEjecucionPeriodicidad);
                                bdAlertaTemp.ActualizarFechaEjecucionPeriodicidad("ALSUPERVISOR", ProximaFechaAlerta(dFechaEjecucionPeriodicidad, sUnidadTipoPeriodicidad, double.Parse(dFrecuenciaPeriodicidad.ToString())));
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Función para ejecutar las Alertas de manera Manual
        /// </summary>
        /// <param name="CodAlerta">Código de La Alerta</param>
        public void ProcesarAlertaManual(string CodAlerta)
        {
            try
            {
                // CargarAlertaManual fills the same DataSourceAlertaSuscripcionxFecha table. If it
                // holds no row, Rows[0] throws and the catch below only logs it.
                bdAlerta.CargarAlertaManual(CodAlerta);
                AlertaDs.ALERTASUSCRIPCIONXFECHADataTable dtAlerta = bdAlerta.DataSourceAlertaSuscripcionxFecha;
                AlertaDs.ALERTASUSCRIPCIONXFECHARow row = (AlertaDs.ALERTASUSCRIPCIONXFECHARow)dtAlerta.Rows[0];

                // Unlike ProcesarAlerta, the query runs on this instance's Motor, the occurrence
                // is marked "S" and no next run date is stored. Failures are logged, not rethrown.
                decimal iRegistros = bdAlerta.EjecutarSQL(row.CuerpoSQL);
                if (iRegistros > 0)
                {
                    if (!bdAlerta.ExisteAlertaOcurrencia(CodAlerta))
                        bdAlerta.InsertarAlertaOcurrencia(row.CodAlerta, "S");
                }
                else
                {
                    bdAlerta.BorrarAlertaOcurrencia(row.CodAlerta);
                }

            }
            catch (Exception ex)
            {
                UtilHG.EventoCatch(ex);
            }
        }

        /// <summary>
        /// Función para calcular la próxima fecha de ejecución de la alerta
        /// </summary>
        public DateTime ProximaFechaAlerta(DateTime FechaAutomatica, string UnidadTiempo, double Frecuencia)
        {
            // FechaAutomatica is not read; the result is always now plus Frecuencia in the given
            // unit. Example: "H" with 2 gives now plus 2 hours, and "M" with 1.5 gives now plus 90
            // seconds.
            DateTime dtNow = DateTime.Now;
            switch (UnidadTiempo)
            {
                case "H":
                    return dtNow.AddHours(Frecuencia);

                case "M":
                    return dtNow.AddMinutes(Frecuencia);

                case "D":
                    return dtNow.AddDays(Frecuencia);

                default:
                    // Units are case-sensitive, so "h", "S" or null end here with
                    // ApplicationException. ProcesarAlerta does not catch it around this call, so
                    // one bad row stops the whole run.
                    throw new ApplicationException("Frecuencia NO Valida en Funcion ProximaFechaAlerta");

            }

        }

        /// <summary>
        /// Builds one mail per user from the occurrence rows loaded for Llave: a greeting, then one
        /// "CodAlerta: Mensaje" line per row. Each mail is inserted through CorreoBD with a new id
        /// from the "Correo" global sequence. Only "ALRESPONSABLE" and "ALSUPERVISOR" trigger a
        /// load.
        /// </summary>
        public void EnviarCorreoAlerta(string Llave ,Motor Motor)
        {
            string sUsuarioAnt = "";
            string sUsuario = "";
            string sBody = "";
            bool bBanderaView;
            int iCantReg = 0;
            AlertaDs.OcurrenciaAlertaRow row;

            AlertaBD bdAlertaTemp = new AlertaBD(Motor);
            try
            {
                if(Llave == "ALRESPONSABLE"){
                    bdAlertaTemp.CargarAlertaOcurrenciaResponsable(Llave);
                }
                else if (Llave == "ALSUPERVISOR")
                {
                    bdAlertaTemp.CargarAlertaOcurrenciaSupervisor(Llave);
                }
                AlertaDs.OcurrenciaAlertaDataTable dtOcurrencia = (AlertaDs.OcurrenciaAlertaDataTable)bdAlertaTemp.DataSourceOcurrencia;
                if (dtOcurrencia.Rows.Count > 0)
                {
                    iCantReg = 0;
                    row = (AlertaDs.OcurrenciaAlertaRow)dtOcurrencia.Rows[iCantReg];
                    sUsuarioAnt = "";
                    sUsuario = row.Usuario;
                    bBanderaView = false;
                    // Same neighbour-comparison loop as ProcesarAlerta, so a user's rows must be
                    // consecutive to share one body. Example: rows U1/X, U1/Y, U2/Z produce two
                    // mails, the first listing X and Y.
                    while (!bBanderaView)
                    {
                        if (sUsuarioAnt != sUsuario)
                        {
                            sBody =
                                "Señor Usuario(a): " + Environment.NewLine + Environment.NewLine +
                                "A continuacion encontrara el listado de alertas que requieren su atencion: " + Environment.NewLine;

                        }
                        sBody += row["CodAlerta"].ToString() + ": " + row["Mensaje"].ToString() + Environment.NewLine;

                        sUsuarioAnt = sUsuario;
                        iCantReg = iCantReg + 1;
                        if (dtOcurrencia.Rows.Count > iCantReg)
                        {
                            row = (AlertaDs.OcurrenciaAlertaRow)dtOcurrencia.Rows[iCantReg];
                            sUsuario = row.Usuario;
                        }
                        else
                        {
                            sUsuario = "";
                            bBanderaView = true;
                        }

                        // At a user change the body is queued and cleared. The next pass restarts
                        // it with the greeting, because sUsuarioAnt then differs from the new
                        // user.
                        if (sUsuario != sUsuarioAnt)
                        {
                            using (CorreoBD bdCorreo = new CorreoBD(Motor))
                            {
                                bdCorreo.InsertarCorreo((decimal)Motor.ValorSecuenciaGlobal("Correo"), row["Email"].ToString(), "Existen Alertas en el Sistema", sBody, "H");
                                sBody = "";
                            }
                        }
                    }
                }
            }
            finally
            {
                // The finally disposes the temporary AlertaBD even when loading or inserting
                // throws; the exception still reaches the caller.
                bdAlertaTemp.Dispose();
            }
        }

        public DataTable CargarDetalles(string CodAlerta)
        {
            // Two stored attributes of the alert, its selection column and its SQL body, drive the
            // detail query.
            string codColumna = bdAlerta.ObtenerDatoAlerta(CodAlerta, "ColumnaSeleccion");
            string sql = bdAlerta.ObtenerDatoAlerta(CodAlerta, "CuerpoSQL");

            return bdAlerta.CargarDetalles(codColumna,sql);
        }

        public string ClaseEstiloAlerta(string CodAlerta)
        {
            return bdAlerta.ClaseEstiloAlerta(CodAlerta);
        }
        public void EnviarCorreoResponsable(string CodConexion, string CodAlerta)
        {
            // Temporary AlertaBD on this instance's Motor, disposed as soon as the lookup returns.
            using (AlertaBD bdAlertaTemp = new AlertaBD(Motor))
            {
                bdAlertaTemp.ObtenerCorreoElectronico("ALRESPONSABLE",CodConexion,CodAlerta);
            }
        }
        
        public void ObtenerDatosSupervisor()
        {
            dFrecuenciaPeriodicidadSupervisor = decimal.Parse(Motor.LeerEscalar("Select Frecuencia From Frecuencia_TH Where llave = ALSUPERVISOR").ToString());
            dFrecuenciaPeriodicidadSupervisor = decimal.Parse(Motor.LeerEscalar("Select UnidadTiempo From Frecuencia_TH Where llave = ALSUPERVISOR").ToString());
        }

        public IDbCommand CargarFiltroOcurrencia(object CodAlerta,object CodModulo,object Prioridad)
        {
            AlertaBD bdAlertaTemp = new AlertaBD(Motor);
            // Both filter methods scope the query to Motor.Certificado.Entidad. The command is
            // built by a separate AlertaBD on the same Motor.
            return bdAlertaTemp.CargarFiltroAlertaSuscripcion(Motor.Certificado.Entidad, CodAlerta, CodModulo, Prioridad);
        }

        public IDbCommand CargarFiltroSuscripcion(object CodAlerta,object Prioridad)
        {
            AlertaBD bdAlertaTemp = new AlertaBD(Motor);
            return bdAlertaTemp.CargarFiltro(Motor.Certificado.Entidad, CodAlerta, Prioridad);
        }

        /// <summary>
        /// Parámetros de la petición de alerta a archivo (PeticionTipo 'ALE'): el código de la alerta va en el elemento CodAlerta del ParamXML
        /// </summary>
        public void EjecutarAlertaArchivoParametros(long CodPeticion, string ParamXML)
        {
            lCodPeticion = CodPeticion;
            XmlDocument xmlParam = new XmlDocument();
            // LoadXml throws XmlException on malformed text. "//CodAlerta" takes the first element
            // of that name at any depth, so "<P><CodAlerta>AL1</CodAlerta></P>" yields "AL1". A
            // missing element leaves an empty code.
            xmlParam.LoadXml(ParamXML);
            XmlNode nodoAlerta = xmlParam.SelectSingleNode("//CodAlerta");
            sCodAlerta = nodoAlerta == null ? string.Empty : nodoAlerta.InnerText;
        }

        /// <summary>
        /// Ejecuta la alerta de la petición (como ProcesarAlertaManual) y guarda sus detalles como archivo de la petición
        /// </summary>
        public void EjecutarAlertaArchivo(object Estado)
        {
            // Estado is not read. The petition and alert come from the fields set by
            // EjecutarAlertaArchivoParametros, which must run first.
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                try
                {
                    // The petition moves to Proceso first, then ends in Terminado on success or in
                    // Error with the exception message.
                    bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "Procesando alerta " + sCodAlerta);
                    // ProcesarAlertaManual logs its own failures without throwing, so the file is
                    // still built from CargarDetalles afterwards.
                    ProcesarAlertaManual(sCodAlerta);
                    DataTable dtDetalles = CargarDetalles(sCodAlerta);
                    MemoryStream stArchivo = new MemoryStream();
                    StreamWriter swArchivo = new StreamWriter(stArchivo);
                    // Each detail row becomes one line of its values joined with ';'. For example,
                    // a row (5, "ABC", DBNull) gives "5;ABC;". The default StreamWriter encoding
                    // is UTF-8 without a BOM.
                    foreach (DataRow drDetalle in dtDetalles.Rows)
                        swArchivo.WriteLine(string.Join(";", drDetalle.ItemArray));
                    // Flush moves the buffered text into the MemoryStream, and Position = 0
                    // rewinds it, so InsertarArchivo reads the whole content from the start.
                    swArchivo.Flush();
                    stArchivo.Position = 0;
                    bdPeticion.InsertarArchivo(lCodPeticion, stArchivo, "TXT");
                    bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Terminado, "Proceso terminado");
                }
                catch (Exception ex)
                {
                    UtilHG.EventoCatch(ex);
                    // The catch covers every step, including the CambiarEstado calls, so whatever
                    // fails is logged and recorded on the petition as Error.
                    bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Error, ex.Message);
                }
            }
        }
        #endregion
    }
}
