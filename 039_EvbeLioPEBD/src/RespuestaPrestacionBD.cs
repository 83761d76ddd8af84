#region Directivas

using System.Data;
using EVROLIN.HG.BD;

#endregion

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Descripción breve de RespuestaPrestacionBD.
    /// </summary>
    public class RespuestaPrestacionBD : BaseBD
    {
        #region Miembros

        private RespuestaPrestacionDs dsRespuestaPrestacion;
        private IDbConnection cnBD;
        private IDbCommand dcIns, dcUpd, dcSel, dcDel;
        /// <summary>
        /// The adapter is bound to dcSel, so whatever text and parameters dcSel holds at fill time
        /// decide what CargarDatos loads; Seleccionar and SeleccionarSimple rewrite dcSel before
        /// each fill.
        /// </summary>
        private IDbDataAdapter daDatos;

        #endregion

        #region Constructor

        /// <summary>
        /// All four commands share one connection, cnBD. Each write method clears its command's
        /// parameters before rebuilding it, because otherwise parameters from the previous call
        /// would still be attached.
        /// </summary>
        public RespuestaPrestacionBD(Motor motor)
            : base(motor)
        {
            // Construir dataset
            dsRespuestaPrestacion = new RespuestaPrestacionDs();
            // Construir commands.
            cnBD = Motor.CrearConnection();
            // Separate commands for insert, update, select and delete let each method rebuild its
            // own text and parameters without disturbing the command that daDatos uses.
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            // Construir Data Adapter
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Selecciona un Respuesta Prestacion por su Prestación Económica.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la Prestación Económica.</param>
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            // The permission check runs before the query and the audit entry. The operation code
            // "S" here matches the code recorded in the audit entry below.
            Motor.Seguridad.Permiso("RespuestaPrestacion", "S");

            // Asignar comando.
            dcSel.Parameters.Clear();
            // The claim code is the table's filter key. This query also reads the observation and
            // motive columns that SeleccionarSimple leaves out.
            dcSel.CommandText = "SELECT codprestacioneconomica, codresultadosecretaria, codresultadofomag, motivo, ObservacionActo, ObservacionGALBEDEX, fechaNotificacion, codActoAdministrativo, fechaActoAdministrativo, numeroActoAdministrativo, codActoAclaratorio, fechaActoAclaratorio, numeroActoAclaratorio, motivoAclaratoria, ObservacionActoAclaratorio, codActoRevocatoria, fechaActoRevocatoria, numeroActoRevocatoria, motivoRevocatoria, ObservacionactoRevocatoria, codActoRecurso, fechaActoRecurso, numeroActoRecurso, motivoRecurso, ObservacionactoRecurso, fechaEnvioProyectoActo, fechaEnvioOrdenPago, fechaRechazadoSecretaria, fechaRecibidoHojaRevision, fechaOrdenPagoDevuelta, fechaPago, activarGestionar, codtiponotificacion, fechaefectofiscal FROM RespuestaPrestacion_TPE WHERE codPrestacionEconomica = " + Motor.CrearParam(dcSel, "codPrestacionEconomica", codPrestacionEconomica);

            // Llenar DataSet.
            Motor.CargarDatos(dsRespuestaPrestacion, daDatos, "RespuestaPrestacion_TPE");

            // Reads are audited too: the loaded rows are serialized and logged with code "S".
            string registro = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "RespuestaPrestacion", "S", registro);
        }

        /// <summary>
        /// Selecciona un Respuesta Prestacion por su Prestación Económica.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la Prestación Económica.</param>
        public void SeleccionarSimple(decimal codPrestacionEconomica)
        {
            // Asignar comando.
            dcSel.Parameters.Clear();
            // This method has no permission check and writes no audit entry, so Insertar,
            // Actualizar and Eliminar, which call it, log only their own action. It omits the
            // observations, the motives and every column of the recurso act, so the snapshots
            // those methods audit lack them.
            dcSel.CommandText = "SELECT codprestacioneconomica, codresultadosecretaria, codresultadofomag, motivo, fechaNotificacion, codActoAdministrativo, fechaActoAdministrativo, numeroActoAdministrativo, codActoAclaratorio, fechaActoAclaratorio, numeroActoAclaratorio, codActoRevocatoria, fechaActoRevocatoria, numeroActoRevocatoria, fechaEnvioProyectoActo, fechaEnvioOrdenPago, fechaRechazadoSecretaria, fechaRecibidoHojaRevision, fechaOrdenPagoDevuelta, fechaPago, activarGestionar, codtiponotificacion, fechaefectofiscal FROM RespuestaPrestacion_TPE WHERE codPrestacionEconomica = " + Motor.CrearParam(dcSel, "codPrestacionEconomica", codPrestacionEconomica);

            // Llenar DataSet.
            Motor.CargarDatos(dsRespuestaPrestacion, daDatos, "RespuestaPrestacion_TPE");
        }

        /// <summary>
        /// Selecciona un Respuesta Prestacion por la Bandeja.
        /// </summary>
        /// <param name="fechaSolicitud">Fecha Solicitud.</param>
        /// <param name="numeroSolicitud">Numero Solicitud.</param>
        /// <param name="fechaNURF">Fecha NURF.</param>
        /// <param name="numeroNURF">Numero NURF.</param>
        /// <param name="codTipoPrestacionPadre">Código del tipo prestación padre.</param>
        /// <param name="codTipoPrestacion">Código del tipo prestación.</param>
        /// <param name="codClasificacion">Código de Clasificación.</param>
        /// <param name="codEmpleado">Código de la solicitante.</param>
        /// <param name="codEstadoPrestacion">Código del estado de la prestación.</param>
        /// <param name="usuario">Usuario.</param>
        /// <returns>IDbCommand.</returns>
        public IDbCommand CargarFiltro(object fechaSolicitud, object numeroSolicitud,
            object fechaNURF, object numeroNURF, object codTipoPrestacionPadre,
            object codTipoPrestacion, object codClasificacion, object codEmpleado,
            object codEstadoPrestacion, string usuario)
        {
            // Tomar los permisos del usuario.
            bool soloPropias;
            // Any exception from the coordinator permission check, not only a refusal, limits the
            // tray to claims assigned to the given user.
            try
            {
                Motor.Seguridad.Permiso("CoordinarPrestacion", "U");
                soloPropias = false;
            }
            catch
            {
                soloPropias = true;
            }

            // This local command hides the dcSel field, so building the filter leaves the text and
            // parameters of the command behind daDatos untouched.
            IDbCommand dcSel = Motor.CrearCommand(cnBD);
            {
                // Validar si se toman solo las propias.
                if (soloPropias)
                    dcSel.CommandText += " AND USUARIOASIGNADO = " + Motor.CrearParam(dcSel, "usuario", usuario);

                // Datos se filtran por código conexión.
                dcSel.CommandText += " AND CODCONEXION = " + Motor.CrearParam(dcSel, "codConexion", Motor.Certificado.Entidad);

                // Validar parámetros de filtro.
                if (fechaSolicitud != System.DBNull.Value)
                {
                    // Date filters declare the parameter as DateTime before the value is assigned,
                    // instead of leaving the type to be inferred from the object.
                    dcSel.CommandText += " AND FECHASOLICITUD = " + Motor.CrearParam(dcSel, "FechaSolicitud", DbType.DateTime);
                    Motor.ValorParam(dcSel, "FechaSolicitud", fechaSolicitud);
                }
                if (numeroSolicitud != System.DBNull.Value)
                    dcSel.CommandText += " AND NUMEROSOLICITUD = " + Motor.CrearParam(dcSel, "NumeroSolicitud", numeroSolicitud);
                if (fechaNURF != System.DBNull.Value)
                {
                    dcSel.CommandText += " AND FECHANURF = " + Motor.CrearParam(dcSel, "FechaNURF", DbType.DateTime);
                    Motor.ValorParam(dcSel, "FechaNURF", fechaNURF);
                }
                if (numeroNURF != System.DBNull.Value)
                    dcSel.CommandText += " AND NUMERONURF = " + Motor.CrearParam(dcSel, "NumeroNURF", numeroNURF);
                if (codTipoPrestacionPadre != System.DBNull.Value)
                    dcSel.CommandText += " AND CODTIPOPRESTACIONPADRE = " + Motor.CrearParam(dcSel, "codTipoPrestacionPadre", codTipoPrestacionPadre);
                if (codTipoPrestacion != System.DBNull.Value)
                    dcSel.CommandText += " AND CODTIPOPRESTACION = " + Motor.CrearParam(dcSel, "CodTipoPrestacion", codTipoPrestacion);
                if (codClasificacion != System.DBNull.Value)
                    dcSel.CommandText += " AND CODCLASIFICACION = " + Motor.CrearParam(dcSel, "CodClasificacion", codClasificacion);
                if (codEmpleado != System.DBNull.Value)
                    dcSel.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcSel, "CodEmpleado", codEmpleado);
                if (codEstadoPrestacion != System.DBNull.Value)
                    dcSel.CommandText += " AND CODESTADOPRESTACION = " + Motor.CrearParam(dcSel, "codEstadoPrestacion", codEstadoPrestacion);

                // The command goes back to the caller with its conditions and parameters in the
                // order they were appended.
                return dcSel;
            }
        }

        /// <summary>
        /// Inserta un Respuesta Prestacion.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la Prestación Económica.</param>
        /// <param name="codResultadoSecretaria">Identificador de Resultado Secretaria.</param>
        /// <param name="codResultadoGalbedex">Identificador de Resultado Galbedex.</param>
        /// <param name="motivo">Motivo que genero el resultado.</param>
        /// <param name="ObservacionActo">Observacion del acto administrativo.</param>
        /// <param name="ObservacionGALBEDEX">Observacion de GALBEDEX.</param>
        /// <param name="fechaNotificacion">fecha Notificacion.</param>
        /// <param name="codActoAdministrativo">código del acto Administrativo.</param>
        /// <param name="fechaActoAdministrativo">fecha Acto Administartivo.</param>
        /// <param name="numeroActoAdministrativo">número del acto administrativo.</param>
        /// <param name="codActoAclaratorio">código del acto aclaratorio.</param>
        /// <param name="fechaActoAclaratorio">fehca del acto aclaratorio.</param>
        /// <param name="numeroActoAclaratorio">número del acto aclaratorio.</param>
        /// <param name="motivoAclaratorio">motivo del acto aclaratorio.</param>
        /// <param name="ObservacionActoAclaratorio">observacion del acto aclaratorio.</param>
        /// <param name="codActoRevocatoria">código del acto revocatoria.</param>
        /// <param name="fechaActoRevocatoria">fecha del acto de revocatoria.</param>
        /// <param name="numeroActoRevocatoria">número del acto de revocatoria.</param>
        /// <param name="motivoRevocatoria">motivo del acto de revocatoria.</param>
        /// <param name="ObservacionActoRevocatoria">observacion del acto de revocatoria.</param>
        /// <param name="codActoRecurso">código del acto de recurso.</param>
        /// <param name="fechaActoRecurso">fecha del acto del recurso.</param>
        /// <param name="numeroActoRecurso">número del acto del recurso.</param>
        /// <param name="motivoRecurso">motivo del acto del recurso.</param>
        /// <param name="ObservacionActoRecurso">Observacion del acto del recurso.</param>
        /// <param name="fechaEnvioProyectoActo">fecha de envío del proyecto.</param>
        /// <param name="fechaEnvioOrdenPago">fecha de envio de la orden de pago.</param>
        /// <param name="fechaRechazadoSecretaria">fecha rechazo de secretaria.</param>
        /// <param name="fechaRecibidoHojaRevision">fecha recibido hoja revisión.</param>
        /// <param name="fechaOrdenPagoDevuelta">fecha orden de pago devuelta.</param>
        /// <param name="fechaPago">fecha del pago.</param>
        /// <param name="activarGestionar">indica si se debe activar gestionar.</param>
        /// <param name="codTipoNotificacion">código del tipo notificación.</param>
        /// <param name="fechaEfectoFiscal">fecha efectos fiscales.</param>
        public void Insertar(decimal codPrestacionEconomica, decimal codResultadoSecretaria, decimal codResultadoGalbedex, 
            object motivo, object ObservacionActo, object ObservacionGALBEDEX, object fechaNotificacion, object codActoAdministrativo, 
            object fechaActoAdministrativo, object numeroActoAdministrativo, object codActoAclaratorio, object fechaActoAclaratorio, 
            object numeroActoAclaratorio, object motivoAclaratorio, object ObservacionActoAclaratorio, object codActoRevocatoria, 
            object fechaActoRevocatoria, object numeroActoRevocatoria, object motivoRevocatoria, object ObservacionActoRevocatoria, 
            object codActoRecurso, object fechaActoRecurso, object numeroActoRecurso, object motivoRecurso, object ObservacionActoRecurso, 
            object fechaEnvioProyectoActo, object fechaEnvioOrdenPago, object fechaRechazadoSecretaria, object fechaRecibidoHojaRevision, 
            object fechaOrdenPagoDevuelta, object fechaPago, decimal activarGestionar, object codTipoNotificacion, object fechaEfectoFiscal)
        {
            // Construir el comando.
            dcIns.Parameters.Clear();
            // Values are bound by position to the column list, so both lists must keep the same
            // order. The column and its parameter are named motivoAclaratoria, and the argument
            // motivoAclaratorio fills them.
            dcIns.CommandText = "INSERT INTO RespuestaPrestacion_TPE (codPrestacionEconomica, codResultadoSecretaria, codResultadoGalbedex, motivo, ObservacionActo, ObservacionGALBEDEX, fechaNotificacion, codActoAdministrativo, fechaActoAdministrativo, numeroActoAdministrativo, codActoAclaratorio, fechaActoAclaratorio, numeroActoAclaratorio, motivoAclaratoria, ObservacionActoAclaratorio, codActoRevocatoria, fechaActoRevocatoria, numeroActoRevocatoria, motivoRevocatoria, ObservacionActoRevocatoria, codActoRecurso, fechaActoRecurso, numeroActoRecurso, motivoRecurso, ObservacionActoRecurso, fechaEnvioProyectoActo, fechaEnvioOrdenPago, fechaRechazadoSecretaria, fechaRecibidoHojaRevision, fechaOrdenPagoDevuelta, fechaPago, activarGestionar, codtiponotificacion, fechaefectofiscal) VALUES(" + 
                Motor.CrearParam(dcIns, "codPrestacionEconomica", codPrestacionEconomica) + ", " +
                Motor.CrearParam(dcIns, "codResultadoSecretaria", codResultadoSecretaria) + ", " +
                Motor.CrearParam(dcIns, "codResultadoGalbedex", codResultadoGalbedex) + ", " +
                Motor.CrearParam(dcIns, "motivo", motivo) + ", " +
                Motor.CrearParam(dcIns, "ObservacionActo", ObservacionActo) + ", " +
                Motor.CrearParam(dcIns, "ObservacionGALBEDEX", ObservacionGALBEDEX) + ", " +
                Motor.CrearParam(dcIns, "fechaNotificacion", fechaNotificacion) + ", " +
                Motor.CrearParam(dcIns, "codActoAdministrativo", codActoAdministrativo) + ", " +
                Motor.CrearParam(dcIns, "fechaActoAdministrativo", fechaActoAdministrativo) + ", " +
                Motor.CrearParam(dcIns, "numeroActoAdministrativo", numeroActoAdministrativo) + ", " +
                Motor.CrearParam(dcIns, "codActoAclaratorio", codActoAclaratorio) + ", " +
                Motor.CrearParam(dcIns, "fechaActoAclaratorio", fechaActoAclaratorio) + ", " +
                Motor.CrearParam(dcIns, "numeroActoAclaratorio", numeroActoAclaratorio) + ", " +
                Motor.CrearParam(dcIns, "motivoAclaratoria", motivoAclaratorio) + ", " +
                Motor.CrearParam(dcIns, "ObservacionActoAclaratorio", ObservacionActoAclaratorio) + ", " +
                Motor.CrearParam(dcIns, "codActoRevocatoria", codActoRevocatoria) + ", " +
                Motor.CrearParam(dcIns, "fechaActoRevocatoria", fechaActoRevocatoria) + ", " +
                Motor.CrearParam(dcIns, "numeroActoRevocatoria", numeroActoRevocatoria) + ", " +
                Motor.CrearParam(dcIns, "motivoRevocatoria", motivoRevocatoria) + ", " +
                Motor.CrearParam(dcIns, "ObservacionActoRevocatoria", ObservacionActoRevocatoria) + ", " +
                Motor.CrearParam(dcIns, "codActoRecurso", codActoRecurso) + ", " +
                Motor.CrearParam(dcIns, "fechaActoRecurso", fechaActoRecurso) + ", " +
                Motor.CrearParam(dcIns, "numeroActoRecurso", numeroActoRecurso) + ", " +
                Motor.CrearParam(dcIns, "motivoRecurso", motivoRecurso) + ", " +
                Motor.CrearParam(dcIns, "ObservacionActoRecurso", ObservacionActoRecurso) + ", " +
                Motor.CrearParam(dcIns, "fechaEnvioProyectoActo", fechaEnvioProyectoActo) + ", " +
                Motor.CrearParam(dcIns, "fechaEnvioOrdenPago", fechaEnvioOrdenPago) + ", " +
                Motor.CrearParam(dcIns, "fechaRechazadoSecretaria", fechaRechazadoSecretaria) + ", " +
                Motor.CrearParam(dcIns, "fechaRecibidoHojaRevision", fechaRecibidoHojaRevision) + ", " +
                Motor.CrearParam(dcIns, "fechaOrdenPagoDevuelta", fechaOrdenPagoDevuelta) + ", " +
                Motor.CrearParam(dcIns, "fechaPago", fechaPago) + ", " +
                Motor.CrearParam(dcIns, "activarGestionar", activarGestionar) + ", " +
                Motor.CrearParam(dcIns, "codTipoNotificacion", codTipoNotificacion) + ", " +
                Motor.CrearParam(dcIns, "fechaEfectoFiscal", fechaEfectoFiscal) + ")";

            // The row is reloaded after the insert so the audit entry records what was stored,
            // read through SeleccionarSimple's column set.
            Motor.EjecutarNoQuery(dcIns);

            // Llenar DataSet.
            SeleccionarSimple(codPrestacionEconomica);

            string registro = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "RespuestaPrestacion", "I", registro);
        }

        /// <summary>
        /// Actualiza un Respuesta Prestacion.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la Prestación Económica.</param>
        /// <param name="codResultadoSecretaria">Identificador de Resultado Secretaria.</param>
        /// <param name="codResultadoGalbedex">Identificador de Resultado Galbedex.</param>
        /// <param name="motivo">Motivo que genero el resultado.</param>
        /// <param name="observacionActo">Observación del Acto Administrativo.</param>
        /// <param name="observacionfomag">Observación de GALBEDEX.</param>
        /// <param name="fechaNotificacion">fecha Notificacion.</param>
        /// <param name="codActoAdministrativo">código del acto Administrativo.</param>
        /// <param name="fechaActoAdministrativo">fecha Acto Administartivo.</param>
        /// <param name="numeroActoAdministrativo">número del acto administrativo.</param>
        /// <param name="codActoAclaratorio">código del acto aclaratorio.</param>
        /// <param name="fechaActoAclaratorio">fehca del acto aclaratorio.</param>
        /// <param name="numeroActoAclaratorio">número del acto aclaratorio.</param>
        /// <param name="motivoAclaratorio">motivo del acto aclaratorio.</param>
        /// <param name="ObservacionActoAclaratorio">observacion del acto aclaratorio.</param>
        /// <param name="codActoRevocatoria">código del acto revocatoria.</param>
        /// <param name="fechaActoRevocatoria">fecha del acto de revocatoria.</param>
        /// <param name="numeroActoRevocatoria">número del acto de revocatoria.</param>
        /// <param name="motivoActoRevocatoria">motivo del acto de revocatoria.</param>
        /// <param name="ObservacionActoRevocatoria">observacion del acto de revocatoria.</param>
        /// <param name="codActoRecurso">código del acto de recurso.</param>
        /// <param name="fechaActoRecurso">fecha del acto del recurso.</param>
        /// <param name="numeroActoRecurso">número del acto del recurso.</param>
        /// <param name="motivoRecurso">motivo del acto del recurso.</param>
        /// <param name="ObservacionActoRecurso">Observacion del acto del recurso.</param>
        /// <param name="fechaEnvioProyectoActo">fecha de envío del proyecto.</param>
        /// <param name="fechaEnvioOrdenPago">fecha de envio de la orden de pago.</param>
        /// <param name="fechaRechazadoSecretaria">fecha rechazo de secretaria.</param>
        /// <param name="fechaRecibidoHojaRevision">fecha recibido hoja revisión.</param>
        /// <param name="fechaOrdenPagoDevuelta">fecha orden de pago devuelta.</param>
        /// <param name="fechaPago">fecha del pago.</param>
        /// <param name="activarGestionar">indica si se debe activar gestionar.</param>
        /// <param name="codTipoNotificacion">código del tipo notificación.</param>
        /// <param name="fechaEfectoFiscal">fecha efectos fiscales.</param>
        public void Actualizar(decimal codPrestacionEconomica, decimal codResultadoSecretaria, decimal codResultadoGalbedex, 
            object motivo, object observacionActo, object observacionfomag, object fechaNotificacion, object codActoAdministrativo, 
            object fechaActoAdministrativo, object numeroActoAdministrativo, object codActoAclaratorio, object fechaActoAclaratorio, 
            object numeroActoAclaratorio, object motivoAclaratorio, object ObservacionActoAclaratorio, object codActoRevocatoria, 
            object fechaActoRevocatoria, object numeroActoRevocatoria, object motivoActoRevocatoria, object ObservacionActoRevocatoria, 
            object codActoRecurso, object fechaActoRecurso, object numeroActoRecurso, object motivoRecurso, object ObservacionActoRecurso, 
            object fechaEnvioProyectoActo, object fechaEnvioOrdenPago, object fechaRechazadoSecretaria, object fechaRecibidoHojaRevision, 
            object fechaOrdenPagoDevuelta, object fechaPago, decimal activarGestionar, object codTipoNotificacion, object fechaEfectoFiscal)
        {
            // Construir el comando.
            dcUpd.Parameters.Clear();
            // Every column is overwritten, so the caller must pass the current value of each field
            // it means to keep. The key codPrestacionEconomica is only used in the WHERE clause
            // and is never changed.
            dcUpd.CommandText = "UPDATE RespuestaPrestacion_TPE SET codResultadoSecretaria = " + 
                Motor.CrearParam(dcUpd, "codResultadoSecretaria", codResultadoSecretaria) + ", codResultadoGalbedex = " +
                Motor.CrearParam(dcUpd, "codResultadoGalbedex", codResultadoGalbedex) + ", motivo = " +
                Motor.CrearParam(dcUpd, "motivo", motivo) + ", observacionActo = " +
                Motor.CrearParam(dcUpd, "observacionActo", observacionActo) + ", observacionfomag = " +
                Motor.CrearParam(dcUpd, "observacionfomag", observacionfomag) + ", fechaNotificacion = " +
                Motor.CrearParam(dcUpd, "fechaNotificacion", fechaNotificacion) + ", codActoAdministrativo = " +
                Motor.CrearParam(dcUpd, "codActoAdministrativo", codActoAdministrativo) + ", fechaActoAdministrativo = " +
                Motor.CrearParam(dcUpd, "fechaActoAdministrativo", fechaActoAdministrativo) + ", numeroActoAdministrativo = " +
                Motor.CrearParam(dcUpd, "numeroActoAdministrativo", numeroActoAdministrativo) + ", codActoAclaratorio = " +
                Motor.CrearParam(dcUpd, "codActoAclaratorio", codActoAclaratorio) + ", fechaActoAclaratorio = " +
                Motor.CrearParam(dcUpd, "fechaActoAclaratorio", fechaActoAclaratorio) + ", numeroActoAclaratorio = " +
                Motor.CrearParam(dcUpd, "numeroActoAclaratorio", numeroActoAclaratorio) + ", motivoAclaratoria = " +
                Motor.CrearParam(dcUpd, "motivoAclaratoria", motivoAclaratorio) + ", ObservacionActoAclaratorio = " +
                Motor.CrearParam(dcUpd, "ObservacionActoAclaratorio", ObservacionActoAclaratorio) + ", codActoRevocatoria = " +
                Motor.CrearParam(dcUpd, "codActoRevocatoria", codActoRevocatoria) + ", fechaActoRevocatoria = " +
                Motor.CrearParam(dcUpd, "fechaActoRevocatoria", fechaActoRevocatoria) + ", numeroActoRevocatoria = " +
                Motor.CrearParam(dcUpd, "numeroActoRevocatoria", numeroActoRevocatoria) + ", motivoRevocatoria = " +
                Motor.CrearParam(dcUpd, "motivoRevocatoria", motivoActoRevocatoria) + ", ObservacionActoRevocatoria = " +
                Motor.CrearParam(dcUpd, "ObservacionActoRevocatoria", ObservacionActoRevocatoria) + ", codActoRecurso = " +
                Motor.CrearParam(dcUpd, "codActoRecurso", codActoRecurso) + ", fechaActoRecurso = " +
                Motor.CrearParam(dcUpd, "fechaActoRecurso", fechaActoRecurso) + ", numeroActoRecurso = " +
                Motor.CrearParam(dcUpd, "numeroActoRecurso", numeroActoRecurso) + ", motivoRecurso = " +
                Motor.CrearParam(dcUpd, "motivoRecurso", motivoRecurso) + ", ObservacionActoRecurso = " +
                Motor.CrearParam(dcUpd, "ObservacionActoRecurso", ObservacionActoRecurso) + ", fechaEnvioProyectoActo = " +
                Motor.CrearParam(dcUpd, "fechaEnvioProyectoActo", fechaEnvioProyectoActo) + ", fechaEnvioOrdenPago = " +
                Motor.CrearParam(dcUpd, "fechaEnvioOrdenPago", fechaEnvioOrdenPago) + ", fechaRechazadoSecretaria = " +
                Motor.CrearParam(dcUpd, "fechaRechazadoSecretaria", fechaRechazadoSecretaria) + ", fechaRecibidoHojaRevision = " +
                Motor.CrearParam(dcUpd, "fechaRecibidoHojaRevision", fechaRecibidoHojaRevision) + ", fechaOrdenPagoDevuelta = " +
                Motor.CrearParam(dcUpd, "fechaOrdenPagoDevuelta", fechaOrdenPagoDevuelta) + ", fechaPago = " +
                Motor.CrearParam(dcUpd, "fechaPago", fechaPago) + ", activarGestionar = " +
                Motor.CrearParam(dcUpd, "activarGestionar", activarGestionar) + ", codtiponotificacion = " +
                Motor.CrearParam(dcUpd, "codTipoNotificacion", codTipoNotificacion) + ", fechaefectofiscal = " +
                Motor.CrearParam(dcUpd, "fechaEfectoFiscal", fechaEfectoFiscal) + " WHERE codPrestacionEconomica = " +
                Motor.CrearParam(dcUpd, "codPrestacionEconomica", codPrestacionEconomica);

            // Llenar DataSet.
            SeleccionarSimple(codPrestacionEconomica);

            // The snapshot is taken before the update runs so the audit entry can hold both
            // states. SeleccionarSimple works on dcSel, so the parameters already built on dcUpd
            // are kept.
            string anterior = Motor.Auditoria.SerializarJson(DataSource);

            // Ejecutar &ldquo;commmand&rdquo;.
            Motor.EjecutarNoQuery(dcUpd);

            // Llenar DataSet.
            SeleccionarSimple(codPrestacionEconomica);

            string posterior = Motor.Auditoria.SerializarJson(DataSource);
            // The new state goes first and the previous state second.
            Motor.Auditoria.Pista("PE", "RespuestaPrestacion", "U", posterior, anterior);
        }

        /// <summary>
        /// Actualiza el estado de la prestación.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de prestación económica.</param>
        /// <param name="codResultadoPrestacion">Identificador de Resultado de la Prestación.</param>
        public void ActualizarEstado(decimal codPrestacionEconomica, decimal codResultadoPrestacion)
        {
            // The claim's state is never given directly: it is read from the result's row in
            // RESULTADOPRESTACION_TPE and then written to the claim.
            decimal codEstadoPrestacion;
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Obtener Estado Prestación x Resultado Prestación. 
                dc.CommandText = "SELECT CODESTADOPRESTACION FROM RESULTADOPRESTACION_TPE "
                    + "WHERE CODRESULTADOPRESTACION = " 
                    + Motor.CrearParam(dc, "codResultadoPrestacion", codResultadoPrestacion);
                // Convert.ToDecimal throws on DBNull, and it turns null into 0.
                codEstadoPrestacion = System.Convert.ToDecimal(Motor.LeerEscalar(dc, 0));
            }

            // Construir el comando.
            dcUpd.Parameters.Clear();
            // dcUpd is shared with Actualizar, so its parameters are cleared and the text is
            // rebuilt on every call. FECHAESTADO takes the local server time at the moment of the
            // call. This method runs no permission check and writes no audit entry.
            dcUpd.CommandText = "UPDATE PRESTACIONECONOMICA_TPE SET "
                + "CODESTADOPRESTACION = "
                + Motor.CrearParam(dcUpd, "CODESTADOPRESTACION", codEstadoPrestacion)
                + ", "
                + "FECHAESTADO = "
                + Motor.CrearParam(dcUpd, "FECHAESTADO", System.DateTime.Now)
                + " "
                + "WHERE CODPRESTACIONECONOMICA = " 
                + Motor.CrearParam(dcUpd, "codPrestacionEconomica", codPrestacionEconomica);

            // Ejecutar &ldquo;command&rdquo;.
            Motor.EjecutarNoQuery(dcUpd);
        }

        /// <summary>
        /// Elimina un Respuesta Prestacion.
        /// </summary>
        /// <param name="codPrestacionEconomica">Identificador de la Prestación Económica.</param>
        public void Eliminar(decimal codPrestacionEconomica)
        {
            // The delete permission is checked before anything is read or deleted, and its code
            // "D" matches the audit entry's code.
            Motor.Seguridad.Permiso("RespuestaPrestacion", "D");

            // Construir el comando.
            dcDel.Parameters.Clear();
            // Every response row for this claim is deleted, not a chosen one.
            dcDel.CommandText = "DELETE FROM RespuestaPrestacion_TPE WHERE codPrestacionEconomica = " + Motor.CrearParam(dcDel, "codPrestacionEconomica", codPrestacionEconomica);

            // Llenar DataSet.
            SeleccionarSimple(codPrestacionEconomica);

            // The row is read before the delete because afterwards nothing would be left to record
            // in the audit entry.
            string registro = Motor.Auditoria.SerializarJson(DataSource);

            // Ejecutar &ldquo;commmand&rdquo;.
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista("PE", "RespuestaPrestacion", "D", registro);
        }
        
        /// <summary>
        /// Obtiene las opciones para el resultado de la prestación.
        /// </summary>
        /// <param name="codResultadoPrestacion">El identificador del resultado de una prestación.</param>
        /// <returns>Entero con las opciones.</returns>
        public int ObtenerOpcionesResultado(decimal codResultadoPrestacion)
        {
            // The value comes back as read from the opciones column, with no interpretation here.
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Obtener opciones para el resultado de la prestación.
                dc.CommandText = "SELECT opciones FROM ResultadoPrestacion_TPE WHERE codresultadoprestacion = "
                    + Motor.CrearParam(dc, "codResultadoPrestacion", codResultadoPrestacion);
                // Convert.ToInt32 rounds a fractional value to the nearest integer and sends
                // halves to the even one, so 2.5 becomes 2 and 3.5 becomes 4.
                return System.Convert.ToInt32(Motor.LeerEscalar(dc, 0));
            }
        }

        /// <summary>
        /// Obtiene los estados para cada resultado de la prestación.
        /// </summary>
        /// <param name="codResultadoPrestacion">El identificador del resultado de una prestación.</param>
        /// <returns>Diccionario; CodResultadoAdyacente:valor, CodEstadoPrestacion:valor.</returns>
        public System.Collections.Generic.Dictionary<string, object> ObtenerEstadoXResultado(decimal codResultadoPrestacion)
        {
            // Cargar los resultados en un diccionario.
            System.Collections.Generic.Dictionary<string, object> dicEstado = new System.Collections.Generic.Dictionary<string, object>();
            // The command is disposed when the block ends. The dictionary is filled inside the
            // block and returned after it.
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                // Obtener estados para cada resultado de la prestación.
                dc.CommandText = "SELECT codresultadoadyacente, codestadoprestacion FROM EstadoXResultado_TPE WHERE codresultadoprestacion = "
                        + Motor.CrearParam(dc, "codResultadoPrestacion", codResultadoPrestacion);
                try
                {
                    // A data reader needs an open connection, so the connection is opened here and
                    // closed in finally whether reading succeeds or throws.
                    cnBD.Open();
                    using (IDataReader dr = Motor.CrearDataReader(dc))
                    {
                        while (dr.Read())
                        {
                            // The keys are fixed names. With no matching row, the dictionary comes
                            // back empty.
                            dicEstado.Add("CodResultadoAdyacente", dr.GetValue(0));
                            dicEstado.Add("CodEstadoPrestacion", dr.GetValue(1));
                        }
                    }
                }
                catch { throw; }
                finally
                {
                    cnBD.Close();
                }
            }
            return dicEstado;
        }

        #endregion

        #region Propiedades

        /// <summary>
        /// This is the table loaded by the last Seleccionar or SeleccionarSimple call. Its name
        /// must match the table name passed to CargarDatos.
        /// </summary>
        public DataTable DataSource 
        {
            get { return dsRespuestaPrestacion.Tables["RespuestaPrestacion_TPE"]; }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Desecha la clase limpiando todos sus recursos asociados
        /// </summary>
        /// <param name="disposing">Indica si este activo<br /> 
        /// true Si metodo es invocado desde Clase<br /> 
        /// false si metodo es invocado desde destructor</param>
        protected override void Dispose(bool disposing)
        {
            // Managed resources are disposed only when disposing is true, but the fields are set
            // to null on both paths. Base cleanup runs last, after this class has released its own
            // members.
            if (disposing)
            {
                dsRespuestaPrestacion.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }
            // After disposal these fields are null, so any later call on this instance fails when
            // it reaches them.
            dsRespuestaPrestacion = null;
            cnBD = null;
            dcIns = null;
            dcUpd = null;
            dcSel = null;
            dcDel = null;
            base.Dispose(disposing);
        }

        #endregion
    }
}
