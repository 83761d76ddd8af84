/*
 * Records the secretaría and GALBEDEX response to an economic benefit (prestación) and the
 * administrative acts tied to it, on top of a data-access component. Seleccionar copies one stored
 * row into the public properties and pairs each nullable column with an Es...Nulo flag. Insertar
 * and Actualizar turn form text into typed values or DBNull.Value and fill empty act numbers from
 * the configured numbering. They then check permission, state and workflow step, and save the row,
 * update the state and queue a report request in one transaction. After commit, the latest process
 * step of the prestación may be marked completed. Lookup helpers map result codes to states or
 * adjacent results, and Dispose releases the two owned components.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using System.Data;
using EVROLIN.HG.Comun;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using ParametroReporte_M = FendaNo.Modelo.PE.PEParticular.ParametroReporte_M;
using PrestacionActo_MPE = FendaNo.Modelo.PE.PEParticular.PrestacionActo_MPE;
using ProcesoActo_MPE = FendaNo.Modelo.PE.TO.ProcesoActo_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Lógica de negocio para la respuesta a la prestación
    /// </summary>
    public class RespuestaPrestacionPrc : EVROLIN.HG.Proceso.BasePrc
    {
        /// <summary>
        /// Acceso a datos de RespuestaPrestacion
        /// </summary>
        private RespuestaPrestacionBD bdRespuestaPrestacion;
        /// <summary>
        /// Proceso de solicitud de prestaciones
        /// </summary>
        SolicitarPrestacionPrc prcSolicitarPrestacion;

        /// <summary>
        /// Indica si existe el registro
        /// </summary>
        public bool Existe { get; set; }
        /// <summary>
        /// Código del registro a gestionar
        /// </summary>
        public decimal CodPrestacionEconomica { get; set; }
        /// <summary>
        /// Código del resultado de la respuesta de la secretaria
        /// </summary>
        public decimal CodResultadoSecretaria { get; set; }
        /// <summary>
        /// Código del resultado de la respuesta GALBEDEX
        /// </summary>
        public decimal CodResultadoGalbedex { get; set; }
        /// <summary>
        /// Motivo de la respuesta
        /// </summary>
        public string Motivo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsMotivoNulo { get; set; }
        /// <summary>
        /// Observación del acto
        /// </summary>
        public string ObservacionActo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsObservacionActoNulo { get; set; }
        /// <summary>
        /// Observación GALBEDEX
        /// </summary>
        public string ObservacionGALBEDEX { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsObservacionGALBEDEXNulo { get; set; }
        /// <summary>
        /// Fecha de notificación
        /// </summary>
        public DateTime FechaNotificacion { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaNotificacionNulo { get; set; }
        /// <summary>
        /// Código del acto administrativo
        /// </summary>
        public decimal CodActoAdministrativo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsCodActoAdministrativoNulo { get; set; }
        /// <summary>
        /// Fecha del acto administrativo
        /// </summary>
        public DateTime FechaActoAdministrativo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaActoAdministrativoNulo { get; set; }
        /// <summary>
        /// Número del acto administrativo
        /// </summary>
        public string NumeroActoAdministrativo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsNumeroActoAdministrativoNulo { get; set; }
        /// <summary>
        /// Código del acto aclaratorio
        /// </summary>
        public decimal CodActoAclaratorio { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsCodActoAclaratorioNulo { get; set; }
        /// <summary>
        /// Fecha del acto aclaratorio
        /// </summary>
        public DateTime FechaActoAclaratorio { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaActoAclaratorioNulo { get; set; }
        /// <summary>
        /// Número del acto aclaratorio
        /// </summary>
        public string NumeroActoAclaratorio { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsNumeroActoAclaratorioNulo { get; set; }
        /// <summary>
        /// Motivo del acto aclaratorio
        /// </summary>
        public string MotivoAclaratorio { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsMotivoAclaratorioNulo { get; set; }
        /// <summary>
        /// Observación del acto aclaratorio
        /// </summary>
        public string ObservacionActoAclaratorio { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsObservacionActoAclaratorioNulo { get; set; }
        /// <summary>
        /// Código del acto de revocatoria
        /// </summary>
        public decimal CodActoRevocatoria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsCodActoRevocatoriaNulo { get; set; }
        /// <summary>
        /// Fecha del acto de revocatoria
        /// </summary>
        public DateTime FechaActoRevocatoria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaActoRevocatoriaNulo { get; set; }
        /// <summary>
        /// Número del acto de revocatoria
        /// </summary>
        public string NumeroActoRevocatoria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsNumeroActoRevocatoriaNulo { get; set; }

        /// <summary>
        /// Motivo del acto de revocatoria
        /// </summary>
        public string MotivoRevocatoria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsMotivoRevocatoriaNulo { get; set; }

        /// <summary>
        /// Observación del acto de revocatoria
        /// </summary>
        public string ObservacionActoRevocatoria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsObservacionActoRevocatoriaNulo { get; set; }



        /// <summary>
        /// Código del acto de recurso
        /// </summary>
        public decimal CodActoRecurso { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsCodActoRecursoNulo { get; set; }
        /// <summary>
        /// Fecha del acto de recurso
        /// </summary>
        public DateTime FechaActoRecurso { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaActoRecursoNulo { get; set; }
        /// <summary>
        /// Número del acto de recurso
        /// </summary>
        public string NumeroActoRecurso { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsNumeroActoRecursoNulo { get; set; }

        /// <summary>
        /// Motivo del acto de recurso
        /// </summary>
        public string MotivoRecurso { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsMotivoRecursoNulo { get; set; }

        /// <summary>
        /// Observación del acto de recurso
        /// </summary>
        public string ObservacionActoRecurso { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsObservacionActoRecursoNulo { get; set; }



        /// <summary>
        /// Fecha de envío del proyecto de acto
        /// </summary>
        public DateTime FechaEnvioProyectoActo { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaEnvioProyectoActoNulo { get; set; }
        /// <summary>
        /// Fecha de envío de la orden de pago
        /// </summary>
        public DateTime FechaEnvioOrdenPago { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaEnvioOrdenPagoNulo { get; set; }
        /// <summary>
        /// Fecha de rechazo por la secretaria
        /// </summary>
        public DateTime FechaRechazadoSecretaria { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaRechazadoSecretariaNulo { get; set; }
        /// <summary>
        /// Fecha de recibido de la hoja de revisión
        /// </summary>
        public DateTime FechaRecibidoHojaRevision { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaRecibidoHojaRevisionNulo { get; set; }
        /// <summary>
        /// Fecha de devolución de la orden de pago
        /// </summary>
        public DateTime FechaOrdenPagoDevuelta { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaOrdenPagoDevueltaNulo { get; set; }
        /// <summary>
        /// Fecha de pago
        /// </summary>
        public DateTime FechaPago { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaPagoNulo { get; set; }
        /// <summary>
        /// Indicador de activación de la gestión
        /// </summary>
        public decimal ActivarGestionar { get; set; }
        /// <summary>
        /// Código del Tipo de notificación
        /// </summary>
        public decimal CodTipoNotificacion { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsCodTipoNotificacionNulo { get; set; }
        /// <summary>
        /// Fecha efecto fiscal
        /// </summary>
        public DateTime FechaEfectoFiscal { get; set; }
        /// <summary>
        /// Indica si el campo es nulo
        /// </summary>
        public bool EsFechaEfectoFiscalNulo { get; set; }
        /// <summary>
        /// Crea una instancia de la clase
        /// </summary>
        /// <param name="motor">Motor de base de datos</param>
        public RespuestaPrestacionPrc(Motor motor)
            : base(motor)
        {
            // The data-access component is created once per instance and shared by Seleccionar,
            // CargarFiltro, Insertar, Actualizar and the lookup methods. Dispose releases it. It
            // receives the same motor that is passed to the base class.
            bdRespuestaPrestacion = new RespuestaPrestacionBD(motor);
            // Used by the private ActualizarEstado overload to record the state change with its
            // dated values, and released in Dispose.
            prcSolicitarPrestacion = new SolicitarPrestacionPrc(motor);
        }
        /// <summary>
        /// Seleccionar un registro de RespuestaPrestacion
        /// </summary>
        /// <param name="codPrestacionEconomica">Llave primaria</param>
        public void Seleccionar(decimal codPrestacionEconomica)
        {
            // The query result is left in DataSource and read back as the typed table. Existe
            // becomes true only when exactly one row is found, so zero rows and more than one row
            // both count as not existing.
            bdRespuestaPrestacion.Seleccionar(codPrestacionEconomica);
            RespuestaPrestacionDs.RespuestaPrestacion_TPEDataTable tabla = (RespuestaPrestacionDs.RespuestaPrestacion_TPEDataTable)bdRespuestaPrestacion.DataSource;
            if (tabla.Rows.Count == 1)
            {
                // Only the first and only row is read. All copying below happens only in this
                // branch.
                RespuestaPrestacionDs.RespuestaPrestacion_TPERow fila = (RespuestaPrestacionDs.RespuestaPrestacion_TPERow)tabla.Rows[0];
                // The codes read without a null check (CodPrestacionEconomica and the two result
                // codes) are taken from the typed row as non-nullable values. Every other column
                // first sets its Es...Nulo flag.
                CodPrestacionEconomica = fila.CodPrestacionEconomica;
                CodResultadoSecretaria = fila.CodResultadoSecretaria;
                CodResultadoGalbedex = fila.CodResultadoGalbedex;
                // When a column is null, the matching value property is not cleared and keeps
                // whatever an earlier call left. Callers must test the Es...Nulo flag before
                // trusting the value.
                EsMotivoNulo = fila.IsMotivoNull();
                if (!EsMotivoNulo)
                    Motivo = fila.Motivo;
                EsObservacionActoNulo = fila.IsObservacionActoNull();
                if (!EsObservacionActoNulo)
                    ObservacionActo = fila.ObservacionActo;
                EsObservacionGALBEDEXNulo = fila.IsObservacionGALBEDEXNull();
                if (!EsObservacionGALBEDEXNulo)
                    ObservacionGALBEDEX = fila.ObservacionGALBEDEX;
                // Dates follow the same pattern. A null date leaves the DateTime property at its
                // previous value, or at default(DateTime) on a fresh instance.
                EsFechaNotificacionNulo = fila.IsFechaNotificacionNull();
                if (!EsFechaNotificacionNulo)
                    FechaNotificacion = fila.FechaNotificacion;
                EsCodActoAdministrativoNulo = fila.IsCodActoAdministrativoNull();
                if (!EsCodActoAdministrativoNulo)
                    CodActoAdministrativo = fila.CodActoAdministrativo;
                EsFechaActoAdministrativoNulo = fila.IsFechaActoAdministrativoNull();
                if (!EsFechaActoAdministrativoNulo)
                    FechaActoAdministrativo = fila.FechaActoAdministrativo;
                EsNumeroActoAdministrativoNulo = fila.IsNumeroActoAdministrativoNull();
                if (!EsNumeroActoAdministrativoNulo)
                    NumeroActoAdministrativo = fila.NumeroActoAdministrativo;
                EsCodActoAclaratorioNulo = fila.IsCodActoAclaratorioNull();
                if (!EsCodActoAclaratorioNulo)
                    CodActoAclaratorio = fila.CodActoAclaratorio;
                EsFechaActoAclaratorioNulo = fila.IsFechaActoAclaratorioNull();
                if (!EsFechaActoAclaratorioNulo)
                    FechaActoAclaratorio = fila.FechaActoAclaratorio;
                EsNumeroActoAclaratorioNulo = fila.IsNumeroActoAclaratorioNull();
                if (!EsNumeroActoAclaratorioNulo)
                    NumeroActoAclaratorio = fila.NumeroActoAclaratorio;
                // The row exposes this column as MotivoAclaratoria while the property is named
                // MotivoAclaratorio. The two are mapped to each other here.
                EsMotivoAclaratorioNulo = fila.IsMotivoAclaratoriaNull();
                if (!EsMotivoAclaratorioNulo)
                    MotivoAclaratorio = fila.MotivoAclaratoria;
                EsObservacionActoAclaratorioNulo = fila.IsObservacionActoAclaratorioNull();
                if (!EsObservacionActoAclaratorioNulo)
                    ObservacionActoAclaratorio = fila.ObservacionActoAclaratorio;
                // The revocation and appeal blocks repeat the same code, date, number, reason and
                // observation pattern as the clarifying act.
                EsCodActoRevocatoriaNulo = fila.IsCodActoRevocatoriaNull();
                if (!EsCodActoRevocatoriaNulo)
                    CodActoRevocatoria = fila.CodActoRevocatoria;
                EsFechaActoRevocatoriaNulo = fila.IsFechaActoRevocatoriaNull();
                if (!EsFechaActoRevocatoriaNulo)
                    FechaActoRevocatoria = fila.FechaActoRevocatoria;
                EsNumeroActoRevocatoriaNulo = fila.IsNumeroActoRevocatoriaNull();
                if (!EsNumeroActoRevocatoriaNulo)
                    NumeroActoRevocatoria = fila.NumeroActoRevocatoria;
                EsMotivoRevocatoriaNulo = fila.IsMotivoRevocatoriaNull();
                if (!EsMotivoRevocatoriaNulo)
                    MotivoRevocatoria = fila.MotivoRevocatoria;
                EsObservacionActoRevocatoriaNulo = fila.IsObservacionActoRevocatoriaNull();
                if (!EsObservacionActoRevocatoriaNulo)
                    ObservacionActoRevocatoria = fila.ObservacionActoRevocatoria;
                EsCodActoRecursoNulo = fila.IsCodActoRecursoNull();
                if (!EsCodActoRecursoNulo)
                    CodActoRecurso = fila.CodActoRecurso;
                EsFechaActoRecursoNulo = fila.IsFechaActoRecursoNull();
                if (!EsFechaActoRecursoNulo)
                    FechaActoRecurso = fila.FechaActoRecurso;
                EsNumeroActoRecursoNulo = fila.IsNumeroActoRecursoNull();
                if (!EsNumeroActoRecursoNulo)
                    NumeroActoRecurso = fila.NumeroActoRecurso;
                EsMotivoRecursoNulo = fila.IsMotivoRecursoNull();
                if (!EsMotivoRecursoNulo)
                    MotivoRecurso = fila.MotivoRecurso;
                EsObservacionActoRecursoNulo = fila.IsObservacionActoRecursoNull();
                if (!EsObservacionActoRecursoNulo)
                    ObservacionActoRecurso = fila.ObservacionActoRecurso;

                // The dates below follow the payment path of the prestación.
                // ObtenerResultadoDallara later reads the order-sent and payment flags set here.
                EsFechaEnvioProyectoActoNulo = fila.IsFechaEnvioProyectoActoNull();
                if (!EsFechaEnvioProyectoActoNulo)
                    FechaEnvioProyectoActo = fila.FechaEnvioProyectoActo;
                EsFechaEnvioOrdenPagoNulo = fila.IsFechaEnvioOrdenPagoNull();
                if (!EsFechaEnvioOrdenPagoNulo)
                    FechaEnvioOrdenPago = fila.FechaEnvioOrdenPago;
                EsFechaRechazadoSecretariaNulo = fila.IsFechaRechazadoSecretariaNull();
                if (!EsFechaRechazadoSecretariaNulo)
                    FechaRechazadoSecretaria = fila.FechaRechazadoSecretaria;
                EsFechaRecibidoHojaRevisionNulo = fila.IsFechaRecibidoHojaRevisionNull();
                if (!EsFechaRecibidoHojaRevisionNulo)
                    FechaRecibidoHojaRevision = fila.FechaRecibidoHojaRevision;
                EsFechaOrdenPagoDevueltaNulo = fila.IsFechaOrdenPagoDevueltaNull();
                if (!EsFechaOrdenPagoDevueltaNulo)
                    FechaOrdenPagoDevuelta = fila.FechaOrdenPagoDevuelta;
                EsFechaPagoNulo = fila.IsFechaPagoNull();
                if (!EsFechaPagoNulo)
                    FechaPago = fila.FechaPago;
                // ActivarGestionar is copied directly and has no null flag.
                ActivarGestionar = fila.ActivarGestionar;
                EsCodTipoNotificacionNulo = fila.IsCodTipoNotificacionNull();
                if (!EsCodTipoNotificacionNulo)
                    CodTipoNotificacion = fila.CodTipoNotificacion;
                EsFechaEfectoFiscalNulo = fila.IsFechaEfectoFiscalNull();
                if (!EsFechaEfectoFiscalNulo)
                    FechaEfectoFiscal = fila.FechaEfectoFiscal;

                // Set only after all fields are copied. When the row count is not exactly one, the
                // else branch sets Existe to false and leaves every other property unchanged.
                Existe = true;
            }
            else
                Existe = false;
        }
        /// <summary>
        /// Carga el filtro de respuestas a prestaciones
        /// </summary>
        public IDbCommand CargarFiltro(string fechaSolicitud, string numeroSolicitud, string fechaNURF, string numeroNURF, string codTipoPrestacionPadre, string codTipoPrestacion, string codClasificacion, string codEmpleado, string codEstadoPrestacion)
        {
            // The "S" permission on RespuestaPrestacion is checked first, before any argument is
            // parsed.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "RespuestaPrestacion", "S");
            // Each criterion starts as DBNull.Value, which is passed to the data layer when the
            // criterion is blank. A date is kept only when Validar.EsFecha accepts it, so an
            // unreadable date drops that criterion instead of raising an error.
            object cfechaSolicitud = DBNull.Value;
            if (Validar.EsFecha(fechaSolicitud))
                cfechaSolicitud = Fecha.ParseFecha(fechaSolicitud);
            // Text criteria are passed through unchanged whenever they are non-empty.
            object cnumeroSolicitud = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroSolicitud))
                cnumeroSolicitud = numeroSolicitud;

            // The NURF date and number follow the same rules as the request date and number.
            object cfechaNURF = DBNull.Value;
            if (Validar.EsFecha(fechaNURF))
                cfechaNURF = Fecha.ParseFecha(fechaNURF);
            object cnumeroNURF = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroNURF))
                cnumeroNURF = numeroNURF;

            // Code criteria are only checked for emptiness, not for digits. Convert.ToDecimal
            // throws FormatException on a non-numeric value such as "abc", unlike the
            // Validar.EsNumero checks used in Insertar and Actualizar.
            object ctipoPrestacionPadre = DBNull.Value;
            if (!string.IsNullOrEmpty(codTipoPrestacionPadre))
                ctipoPrestacionPadre = Convert.ToDecimal(codTipoPrestacionPadre);
            object ctipoPrestacion = DBNull.Value;
            if (!string.IsNullOrEmpty(codTipoPrestacion))
                ctipoPrestacion = Convert.ToDecimal(codTipoPrestacion);
            object cclasificacion = DBNull.Value;
            if (!string.IsNullOrEmpty(codClasificacion))
                cclasificacion = Convert.ToDecimal(codClasificacion);
            // The employee code follows the same empty-or-convert rule as the other codes.
            object cempleado = DBNull.Value;
            if (!string.IsNullOrEmpty(codEmpleado))
                cempleado = Convert.ToDecimal(codEmpleado);

            // The state criterion goes through ClasesGeneralesPrc.TextADecimal instead of the
            // DBNull pattern. The current user from the motor certificate is passed as the last
            // argument, and the command built by the data layer is returned as is.
            return bdRespuestaPrestacion.CargarFiltro(cfechaSolicitud, cnumeroSolicitud, cfechaNURF, cnumeroNURF, ctipoPrestacionPadre, ctipoPrestacion, cclasificacion, cempleado, ClasesGeneralesPrc.TextADecimal(codEstadoPrestacion), Motor.Certificado.Usuario);
        }

       

        /// <summary>
        /// Insertar un registro de RespuestaPrestacion
        /// </summary>
        public void Insertar(decimal codPrestacionEconomica, decimal codResultadoSecretaria, decimal codResultadoGalbedex, string motivo, string ObservacionActo, string ObservacionGALBEDEX,
             string fechaNotificacion, string codActoAdministrativo, string fechaActoAdministrativo, string numeroActoAdministrativo,
             string codActoAclaratorio, string fechaActoAclaratorio, string numeroActoAclaratorio, string motivoActoAclaratorio, string ObservacionActoAclaratorio,
             string codActoRevocatoria, string fechaActoRevocatoria, string numeroActoRevocatoria,string motivoActoRevocatoria, string ObservacionActoRevocatoria,
             string codActoRecurso, string fechaActoRecurso, string numeroActoRecurso, string motivoActoRecurso, string ObservacionActoRecurso,
             string fechaEnvioProyectoActo, string fechaEnvioOrdenPago, string fechaRechazadoSecretaria, string fechaRecibidoHojaRevision, string fechaOrdenPagoDevuelta,
             string fechaPago, decimal activarGestionar, string codTipoNotificacion, string fechaEfectoFiscal)
        {


            // Permission "I" is checked first. The secretaría result is then loaded because its
            // flags (AUMENTANUMERO, ESACLARATORIA, ESREVOCATORIA, ESRECURSO) decide which act
            // numbers are filled automatically.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "RespuestaPrestacion", "I");
            ResultadoPrestacion_MPE resultado;
            // A short-lived PrestacionEconomicaPrc is opened just for this lookup and disposed
            // right after it.
            using (PrestacionEconomicaPrc prcPrestacion = new PrestacionEconomicaPrc(Motor))
            {
                resultado = prcPrestacion.ObtenerResultadoSecretaria(codResultadoSecretaria);
            }
            // The act number is obtained here, before ValidarAccion runs and before the
            // transaction begins. It is a number from PrestacionActoPrc, the configured
            // placeholder text, or DBNull.Value.
            object cnumeroActo = ObtenerNumeroActo(codPrestacionEconomica, resultado);

            // Optional text becomes DBNull.Value when null or empty, so an empty input is stored
            // as NULL rather than as an empty string.
            object cmotivo = DBNull.Value;
            if (!string.IsNullOrEmpty(motivo))
                cmotivo = motivo;
            object cObservacionActo = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActo))
                cObservacionActo = ObservacionActo;
            object cObservacionGALBEDEX = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionGALBEDEX))
                cObservacionGALBEDEX = ObservacionGALBEDEX;
            // Dates pass only when Validar.EsFecha accepts them. Anything else, including null or
            // a malformed date, is stored as NULL with no error.
            object cfechaNotificacion = DBNull.Value;
            if (Validar.EsFecha(fechaNotificacion))
                cfechaNotificacion = Fecha.ParseFecha(fechaNotificacion);
            // Code fields use Validar.EsNumero, so a non-numeric value becomes NULL instead of
            // throwing.
            object ccodActoAdministrativo = DBNull.Value;
            if (Validar.EsNumero(codActoAdministrativo))
                ccodActoAdministrativo = Convert.ToDecimal(codActoAdministrativo);
            object cfechaActoAdministrativo = DBNull.Value;
            if (Validar.EsFecha(fechaActoAdministrativo))
                cfechaActoAdministrativo = Fecha.ParseFecha(fechaActoAdministrativo);
            // The administrative act number falls back to the generated number whenever the caller
            // leaves it empty, whatever the result type. If the result does not increase
            // numbering, the fallback itself is DBNull.Value.
            object cnumeroActoAdministrativo = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoAdministrativo))
                cnumeroActoAdministrativo = numeroActoAdministrativo;
            else
                cnumeroActoAdministrativo = cnumeroActo;


            object ccodActoAclaratorio = DBNull.Value;
            if (Validar.EsNumero(codActoAclaratorio))
                ccodActoAclaratorio = Convert.ToDecimal(codActoAclaratorio);
            object cfechaActoAclaratorio = DBNull.Value;
            if (Validar.EsFecha(fechaActoAclaratorio))
                cfechaActoAclaratorio = Fecha.ParseFecha(fechaActoAclaratorio);
            // The clarifying act number falls back to the generated number only when the result
            // has ESACLARATORIA "S"; otherwise an empty input stays NULL. Example: empty input,
            // ESACLARATORIA "S", AUMENTANUMERO "S" and manual numbering off gives the number
            // returned by PrestacionActoPrc.
            object cnumeroActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoAclaratorio))
                cnumeroActoAclaratorio = numeroActoAclaratorio;
            else if (resultado.ESACLARATORIA == "S")
                cnumeroActoAclaratorio = cnumeroActo;

            object cmotivoActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoAclaratorio))
                cmotivoActoAclaratorio = motivoActoAclaratorio;
            object cObservacionActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoAclaratorio))
                cObservacionActoAclaratorio = ObservacionActoAclaratorio;

            object ccodActoRevocatoria = DBNull.Value;
            if (Validar.EsNumero(codActoRevocatoria))
                ccodActoRevocatoria = Convert.ToDecimal(codActoRevocatoria);
            object cfechaActoRevocatoria = DBNull.Value;
            if (Validar.EsFecha(fechaActoRevocatoria))
                cfechaActoRevocatoria = Fecha.ParseFecha(fechaActoRevocatoria);
            // The revocation number follows the same rule, gated by ESREVOCATORIA.
            object cnumeroActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoRevocatoria))
                cnumeroActoRevocatoria = numeroActoRevocatoria;
            else if (resultado.ESREVOCATORIA == "S")
                cnumeroActoRevocatoria = cnumeroActo;

            object cmotivoActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoRevocatoria))
                cmotivoActoRevocatoria = motivoActoRevocatoria;
            object cObservacionActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoRevocatoria))
                cObservacionActoRevocatoria = ObservacionActoRevocatoria;



            object ccodActoRecurso = DBNull.Value;
            if (Validar.EsNumero(codActoRecurso))
                ccodActoRecurso = Convert.ToDecimal(codActoRecurso);
            object cfechaActoRecurso = DBNull.Value;
            if (Validar.EsFecha(fechaActoRecurso))
                cfechaActoRecurso = Fecha.ParseFecha(fechaActoRecurso);
            // The appeal number follows the same rule, gated by ESRECURSO.
            object cnumeroActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoRecurso))
                cnumeroActoRecurso = numeroActoRecurso;
            else if (resultado.ESRECURSO == "S")
                cnumeroActoRecurso = cnumeroActo;

            object cmotivoActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoRecurso))
                cmotivoActoRecurso = motivoActoRecurso;
            object cObservacionActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoRecurso))
                cObservacionActoRecurso = ObservacionActoRecurso;
            
            // The remaining dates use the same DBNull conversion. They are stored as given and are
            // not compared with each other or with the result.
            object cfechaEnvioOrdenPago = DBNull.Value;
            if (Validar.EsFecha(fechaEnvioOrdenPago))
                cfechaEnvioOrdenPago = Fecha.ParseFecha(fechaEnvioOrdenPago);
            object cfechaRechazadoSecretaria = DBNull.Value;
            if (Validar.EsFecha(fechaRechazadoSecretaria))
                cfechaRechazadoSecretaria = Fecha.ParseFecha(fechaRechazadoSecretaria);
            object cfechaRecibidoHojaRevision = DBNull.Value;
            if (Validar.EsFecha(fechaRecibidoHojaRevision))
                cfechaRecibidoHojaRevision = Fecha.ParseFecha(fechaRecibidoHojaRevision);
            object cfechaEnvioProyectoActo = DBNull.Value;
            if (Validar.EsFecha(fechaEnvioProyectoActo))
                cfechaEnvioProyectoActo = Fecha.ParseFecha(fechaEnvioProyectoActo);
            object cfechaOrdenPagoDevuelta = DBNull.Value;
            if (Validar.EsFecha(fechaOrdenPagoDevuelta))
                cfechaOrdenPagoDevuelta = Fecha.ParseFecha(fechaOrdenPagoDevuelta);
            object cfechaPago = DBNull.Value;
            if (Validar.EsFecha(fechaPago))
                cfechaPago = Fecha.ParseFecha(fechaPago);
            // The notification type code uses Validar.EsNumero like the other act codes.
            object ccodTipoNotificacion = DBNull.Value;
            if (Validar.EsNumero(codTipoNotificacion))
                ccodTipoNotificacion = Convert.ToDecimal(codTipoNotificacion);

            // The fiscal effect date is the last optional value and is converted like the other
            // dates.
            object cfechaEfectoFiscal = DBNull.Value;
            if (Validar.EsFecha(fechaEfectoFiscal))
                cfechaEfectoFiscal = Fecha.ParseFecha(fechaEfectoFiscal);
            // The state and step checks run inside the try block but before BeginTransaction. The
            // catch rolls back only when TransaccionActiva is true and rethrows in every case.
            try
            {
                // ValidarAccion rejects the save unless the prestación is in one of the states it
                // accepts.
                ValidarAccion(codPrestacionEconomica);
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(Motor))
                {
                    // Checks the workflow step named PRECESPAS_RESPRE against the prestación
                    // before anything is written.
                    prcPrestacionEconomica.ValidarSiguientePaso(codPrestacionEconomica, "PRECESPAS_RESPRE");
                }
                // The row insert, the state update and the report request share this transaction.
                // If GenerarReporte throws, for example while reloading external data, the
                // inserted row and the state change are rolled back too.
                Motor.BeginTransaction();
                bdRespuestaPrestacion.Insertar(codPrestacionEconomica, codResultadoSecretaria, codResultadoGalbedex, cmotivo, cObservacionActo, cObservacionGALBEDEX,
                    cfechaNotificacion, ccodActoAdministrativo, cfechaActoAdministrativo, cnumeroActoAdministrativo,
                    ccodActoAclaratorio, cfechaActoAclaratorio, cnumeroActoAclaratorio, cmotivoActoAclaratorio, cObservacionActoAclaratorio,
                    ccodActoRevocatoria, cfechaActoRevocatoria, cnumeroActoRevocatoria, cmotivoActoRevocatoria, cObservacionActoRevocatoria,
                    ccodActoRecurso, cfechaActoRecurso, cnumeroActoRecurso, cmotivoActoRecurso, cObservacionActoRecurso,
                    cfechaEnvioProyectoActo, cfechaEnvioOrdenPago, cfechaRechazadoSecretaria, cfechaRecibidoHojaRevision, cfechaOrdenPagoDevuelta,
                    cfechaPago, activarGestionar, ccodTipoNotificacion, cfechaEfectoFiscal);
                // Updates the prestación state from the secretaría result through the data layer,
                // after the response row exists.
                bdRespuestaPrestacion.ActualizarEstado(codPrestacionEconomica, codResultadoSecretaria);
                // Runs before commit. It returns without creating a report when the result has no
                // CODREPORTE, but the external data reload inside it still happens.
                GenerarReporte(codResultadoSecretaria, codPrestacionEconomica);
                // Commit happens only after the row, the state and any report request have all
                // been written.
                Motor.CommitTransaction();
            }
            catch
            {
                // Guards the rollback so that a failure raised before BeginTransaction does not
                // try to undo a transaction that was never opened.
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                // throw; rethrows the original exception with its stack trace.
                throw;
            }
            // Runs only after a successful commit and outside the transaction. A failure here
            // leaves the response saved while the process step is not advanced.
            using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(Motor))
            {
                using (ProcesoPrestacionPrc prcProcesoPrestacion = new ProcesoPrestacionPrc(Motor))
                {
                    PrestacionEconomica_MPE prestacion = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = codPrestacionEconomica };
                    // The latest process entry is the one with the highest CODPROCESOPRESTACION.
                    // Example: entries 10, 12 and 11 are ordered to 10, 11, 12, and LastOrDefault
                    // picks 12.
                    ProcesoPrestacion_MPE proceso = prcProcesoPrestacion.SeleccionarProcesoPrestacion(codPrestacionEconomica).OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                    // Marks that process step as COMPLETADO. The six false flags are passed
                    // unchanged to TransaccionSiguientePaso.
                    prcPrestacionEconomica.TransaccionSiguientePaso(prestacion, proceso.CODPROCESOPRESTACION, EnumEstadoPaso.COMPLETADO, false, false, false, false, false, false);
                }
            }
        }

        /// <summary>
        /// Returns the number for a new act when the result has AUMENTANUMERO "S", and DBNull.Value
        /// otherwise. The return value feeds the act-number fallbacks in Insertar and Actualizar.
        /// </summary>
        private object ObtenerNumeroActo(decimal codPrestacionEconomica, ResultadoPrestacion_MPE resultado)
        {
            if (resultado.AUMENTANUMERO == "S")
            {
                // The configuration value is compared as exact text "S", with "N" as the default.
                // Any other value, including lowercase "s", takes the PrestacionActoPrc path.
                bool esManualHrz = Motor.LeerConfiguracion2EF("NUMAATRA_HAB", "N") == "S";

                // Returns the configured text NUMAATRA_TEMP itself, default "PENDIENTE", not a
                // generated number. Every prestación receives the same value while this setting is
                // on.
                if (esManualHrz)
                    return Motor.LeerConfiguracion2EF("NUMAATRA_TEMP", "PENDIENTE");
                else
                {

                    using (PrestacionActoPrc prcPrestacionActo = new PrestacionActoPrc(Motor))
                    {
                        // The return inside the using block still disposes prcPrestacionActo
                        // before the value reaches the caller.
                        return prcPrestacionActo.ObtenerNumeroActo(codPrestacionEconomica);
                    }
                }
            }
            else
                return DBNull.Value;

        }
        /// <summary>
        /// Actualizar un registro de RespuestaPrestacion
        /// </summary>
        public void Actualizar(decimal codPrestacionEconomica, decimal codResultadoSecretaria, decimal codResultadoGalbedex, string motivo, string ObservacionActo, string ObservacionGALBEDEX,
             string fechaNotificacion, string codActoAdministrativo, string fechaActoAdministrativo, string numeroActoAdministrativo,
             string codActoAclaratorio, string fechaActoAclaratorio, string numeroActoAclaratorio, string motivoActoAclaratorio, string ObservacionActoAclaratorio,
             string codActoRevocatoria, string fechaActoRevocatoria, string numeroActoRevocatoria,string motivoActoRevocatoria, string ObservacionActoRevocatoria,
             string codActoRecurso, string fechaActoRecurso, string numeroActoRecurso, string motivoActoRecurso, string ObservacionActoRecurso,
            string fechaEnvioProyectoActo, string fechaEnvioOrdenPago, string fechaRechazadoSecretaria, string fechaRecibidoHojaRevision, string fechaOrdenPagoDevuelta, 
            string fechaPago, decimal activarGestionar, string codTipoNotificacion, string fechaEfectoFiscal)
        {

            // Same preparation as Insertar, under permission "U". The result flags drive the
            // act-number fallbacks, and each text input becomes a typed value or DBNull.Value.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "RespuestaPrestacion", "U");
            ResultadoPrestacion_MPE resultado;
            using (PrestacionEconomicaPrc prcPrestacion = new PrestacionEconomicaPrc(Motor))
            {
                resultado = prcPrestacion.ObtenerResultadoSecretaria(codResultadoSecretaria);
            }
            // The number is requested again on every update. With AUMENTANUMERO "S" and manual
            // numbering off, PrestacionActoPrc is asked again, and its result fills any act number
            // the caller left empty.
            object cnumeroActo = ObtenerNumeroActo(codPrestacionEconomica, resultado);


            object cmotivo = DBNull.Value;
            if (!string.IsNullOrEmpty(motivo))
                cmotivo = motivo;
            object cObservacionActo = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActo))
                cObservacionActo = ObservacionActo;
            object cObservacionGALBEDEX = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionGALBEDEX))
                cObservacionGALBEDEX = ObservacionGALBEDEX;
            object cfechaNotificacion = DBNull.Value;
            if (Validar.EsFecha(fechaNotificacion))
                cfechaNotificacion = Fecha.ParseFecha(fechaNotificacion);
            object ccodActoAdministrativo = DBNull.Value;
            if (Validar.EsNumero(codActoAdministrativo))
                ccodActoAdministrativo = Convert.ToDecimal(codActoAdministrativo);
            object cfechaActoAdministrativo = DBNull.Value;
            if (Validar.EsFecha(fechaActoAdministrativo))
                cfechaActoAdministrativo = Fecha.ParseFecha(fechaActoAdministrativo);
            // As in Insertar, an empty administrative number takes the generated number, or
            // DBNull.Value when the result does not increase numbering.
            object cnumeroActoAdministrativo = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoAdministrativo))
                cnumeroActoAdministrativo = numeroActoAdministrativo;
            else
                cnumeroActoAdministrativo = cnumeroActo;

            object ccodActoAclaratorio = DBNull.Value;
            if (Validar.EsNumero(codActoAclaratorio))
                ccodActoAclaratorio = Convert.ToDecimal(codActoAclaratorio);
            object cfechaActoAclaratorio = DBNull.Value;
            if (Validar.EsFecha(fechaActoAclaratorio))
                cfechaActoAclaratorio = Fecha.ParseFecha(fechaActoAclaratorio);
            // The fallbacks for clarifying, revocation and appeal numbers are gated by
            // ESACLARATORIA, ESREVOCATORIA and ESRECURSO, exactly as in Insertar.
            object cnumeroActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoAclaratorio))
                cnumeroActoAclaratorio = numeroActoAclaratorio;
            else if (resultado.ESACLARATORIA == "S")
                cnumeroActoAclaratorio = cnumeroActo;

            object cmotivoActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoAclaratorio))
                cmotivoActoAclaratorio = motivoActoAclaratorio;
            object cObservacionActoAclaratorio = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoAclaratorio))
                cObservacionActoAclaratorio = ObservacionActoAclaratorio;

            object ccodActoRevocatoria = DBNull.Value;
            if (Validar.EsNumero(codActoRevocatoria))
                ccodActoRevocatoria = Convert.ToDecimal(codActoRevocatoria);
            object cfechaActoRevocatoria = DBNull.Value;
            if (Validar.EsFecha(fechaActoRevocatoria))
                cfechaActoRevocatoria = Fecha.ParseFecha(fechaActoRevocatoria);
            object cnumeroActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoRevocatoria))
                cnumeroActoRevocatoria = numeroActoRevocatoria;
            else if (resultado.ESREVOCATORIA == "S")
                cnumeroActoRevocatoria = cnumeroActo;

            object cmotivoActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoRevocatoria))
                cmotivoActoRevocatoria = motivoActoRevocatoria;
            object cObservacionActoRevocatoria = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoRevocatoria))
                cObservacionActoRevocatoria = ObservacionActoRevocatoria;

            // The appeal fields repeat the clarifying and revocation pattern: EsNumero for the
            // code, EsFecha for the date, and a gated number fallback.
            object ccodActoRecurso = DBNull.Value;
            if (Validar.EsNumero(codActoRecurso))
                ccodActoRecurso = Convert.ToDecimal(codActoRecurso);
            object cfechaActoRecurso = DBNull.Value;
            if (Validar.EsFecha(fechaActoRecurso))
                cfechaActoRecurso = Fecha.ParseFecha(fechaActoRecurso);
            object cnumeroActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(numeroActoRecurso))
                cnumeroActoRecurso = numeroActoRecurso;
            else if (resultado.ESRECURSO == "S")
                cnumeroActoRecurso = cnumeroActo;

            object cmotivoActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(motivoActoRecurso))
                cmotivoActoRecurso = motivoActoRecurso;
            object cObservacionActoRecurso = DBNull.Value;
            if (!string.IsNullOrEmpty(ObservacionActoRecurso))
                cObservacionActoRecurso = ObservacionActoRecurso;

            // The payment-path dates, the notification type and the fiscal effect date are
            // converted with the same rules as in Insertar.
            object cfechaEnvioOrdenPago = DBNull.Value;
            if (Validar.EsFecha(fechaEnvioOrdenPago))
                cfechaEnvioOrdenPago = Fecha.ParseFecha(fechaEnvioOrdenPago);
            object cfechaRechazadoSecretaria = DBNull.Value;
            if (Validar.EsFecha(fechaRechazadoSecretaria))
                cfechaRechazadoSecretaria = Fecha.ParseFecha(fechaRechazadoSecretaria);
            object cfechaRecibidoHojaRevision = DBNull.Value;
            if (Validar.EsFecha(fechaRecibidoHojaRevision))
                cfechaRecibidoHojaRevision = Fecha.ParseFecha(fechaRecibidoHojaRevision);
            object cfechaEnvioProyectoActo = DBNull.Value;
            if (Validar.EsFecha(fechaEnvioProyectoActo))
                cfechaEnvioProyectoActo = Fecha.ParseFecha(fechaEnvioProyectoActo);
            object cfechaOrdenPagoDevuelta = DBNull.Value;
            if (Validar.EsFecha(fechaOrdenPagoDevuelta))
                cfechaOrdenPagoDevuelta = Fecha.ParseFecha(fechaOrdenPagoDevuelta);
            object cfechaPago = DBNull.Value;
            if (Validar.EsFecha(fechaPago))
                cfechaPago = Fecha.ParseFecha(fechaPago);
            object ccodTipoNotificacion = DBNull.Value;
            if (Validar.EsNumero(codTipoNotificacion))
                ccodTipoNotificacion = Convert.ToDecimal(codTipoNotificacion);

            object cfechaEfectoFiscal = DBNull.Value;
            if (Validar.EsFecha(fechaEfectoFiscal))
                cfechaEfectoFiscal = Fecha.ParseFecha(fechaEfectoFiscal);
            // The state is read before the update because the data-layer state update inside the
            // transaction may change it. The post-commit step below depends on this earlier state.
            decimal estadoPrestacion;
            using (PrestacionEconomicaPrc prcPrestacion = new PrestacionEconomicaPrc(Motor))
            {
                estadoPrestacion = prcPrestacion.Seleccionar(codPrestacionEconomica).CODESTADOPRESTACION;
            }
            try
            {
                // Same guards as Insertar, run before the transaction opens.
                ValidarAccion(codPrestacionEconomica);
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(Motor))
                {
                    prcPrestacionEconomica.ValidarSiguientePaso(codPrestacionEconomica, "PRECESPAS_RESPRE");
                }
                // The update, the state change and the report request commit or roll back
                // together.
                Motor.BeginTransaction();
                bdRespuestaPrestacion.Actualizar(codPrestacionEconomica, codResultadoSecretaria, codResultadoGalbedex, cmotivo, cObservacionActo, cObservacionGALBEDEX,
                    cfechaNotificacion, ccodActoAdministrativo, cfechaActoAdministrativo, cnumeroActoAdministrativo,
                    ccodActoAclaratorio, cfechaActoAclaratorio, cnumeroActoAclaratorio, cmotivoActoAclaratorio, cObservacionActoAclaratorio,
                    ccodActoRevocatoria, cfechaActoRevocatoria, cnumeroActoRevocatoria, cmotivoActoRevocatoria, cObservacionActoRevocatoria,
                    ccodActoRecurso, cfechaActoRecurso, cnumeroActoRecurso, cmotivoActoRecurso, cObservacionActoRecurso,
                    cfechaEnvioProyectoActo, cfechaEnvioOrdenPago, cfechaRechazadoSecretaria, cfechaRecibidoHojaRevision, cfechaOrdenPagoDevuelta, cfechaPago, activarGestionar, ccodTipoNotificacion, cfechaEfectoFiscal);
                bdRespuestaPrestacion.ActualizarEstado(codPrestacionEconomica, codResultadoSecretaria);
                // A new report request and act record are created on every update whose result has
                // a report, not only on insert.
                GenerarReporte(codResultadoSecretaria, codPrestacionEconomica);
                Motor.CommitTransaction();
            }
            catch
            {
                if (Motor.TransaccionActiva)
                    Motor.RollbackTransaction();
                throw;
            }
            // Only a prestación that was awaiting correction by the secretaría or by GALBEDEX
            // before the update advances its latest process step. One that was POR_RESPONDER is
            // saved without calling TransaccionSiguientePaso here.
            if (estadoPrestacion == (decimal)EnumEstadoPrestacion.POR_CORRECCION_SECRETARIA || estadoPrestacion == (decimal)EnumEstadoPrestacion.POR_CORRECCION_GALBEDEX)
            {
                using (PrestacionEconomicaPrc prcPrestacionEconomica = new PrestacionEconomicaPrc(Motor))
                {
                    using (ProcesoPrestacionPrc prcProcesoPrestacion = new ProcesoPrestacionPrc(Motor))
                    {
                        PrestacionEconomica_MPE prestacion = new PrestacionEconomica_MPE() { CODPRESTACIONECONOMICA = codPrestacionEconomica };
                        // Picks the process entry with the highest CODPROCESOPRESTACION as the one
                        // to complete.
                        ProcesoPrestacion_MPE proceso = prcProcesoPrestacion.SeleccionarProcesoPrestacion(codPrestacionEconomica).OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                        prcPrestacionEconomica.TransaccionSiguientePaso(prestacion, proceso.CODPROCESOPRESTACION, EnumEstadoPaso.COMPLETADO, false, false, false, false, false, false);
                    }
                }
            }
        }
        /// <summary>
        /// Public pass-through to the data layer's state update. It has no permission, state or
        /// transaction handling of its own.
        /// </summary>
        public void ActualizarEstado(decimal codPrestacionEconomica, decimal codResultadoSecretaria)
        {
            bdRespuestaPrestacion.ActualizarEstado(codPrestacionEconomica, codResultadoSecretaria);
        }
        /// <summary>
        /// Opens its own PrestacionEconomicaPrc to read the current state and disposes it before
        /// returning. Insertar and Actualizar call it inside their try blocks, before any write.
        /// </summary>
        public void ValidarAccion(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prcPrestacion = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionEconomica_MPE prestEco = prcPrestacion.Seleccionar(codPrestacionEconomica);
                // A response can only be saved while the prestación is POR_RESPONDER,
                // POR_CORRECCION_SECRETARIA or POR_CORRECCION_GALBEDEX. Any other state throws an
                // ApplicationException before a transaction is opened.
                if (prestEco.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.POR_RESPONDER
                    && prestEco.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.POR_CORRECCION_SECRETARIA
                    && prestEco.CODESTADOPRESTACION != (decimal)EnumEstadoPrestacion.POR_CORRECCION_GALBEDEX)
                    throw new ApplicationException("No se puede responder una prestación que no ha sido aprobada ó rechazada");
            }
        }

        /// <summary>
        /// Works out the target state from the two result codes and records it, with the raw text
        /// values, through SolicitarPrestacionPrc.ActualizarEvolucion. When neither code maps to a
        /// state, nothing is recorded.
        /// </summary>
        private void ActualizarEstado(decimal codPrestacionEconomica, decimal codResultadoSecretaria, decimal codResultadoGalbedex, string fechaNotificacion, string codActoAdministrativo, string fechaActoAdministrativo,
            string numeroActoAdministrativo, string codActoAclaratorio, string fechaActoAclaratorio, string numeroActoAclaratorio, string codActoRevocatoria, string fechaActoRevocatoria,
            string numeroActoRevocatoria, string fechaEnvioProyectoActo, string fechaEnvioOrdenPago, string fechaRechazadoSecretaria, string fechaRecibidoHojaRevision, string fechaOrdenPagoDevuelta,
            string fechaPago, string codTipoNotificacion, string fechaEfectoFiscal)
        {
            // The secretaría result takes precedence. The GALBEDEX result is consulted only when
            // the secretaría code yields -1, meaning no state was found.
            decimal codEstado = ObtenerEstadoXResultado(codResultadoSecretaria);
            if (codEstado == -1)
                codEstado = ObtenerEstadoXResultado(codResultadoGalbedex);
            // An approved state is upgraded from the dates. A valid order-sent date gives
            // ENVIADA_PAGO, and a valid payment date as well gives PAGADA. A payment date without
            // an order-sent date leaves APROBADA.
            if (codEstado != -1)
            {
                // Remplazar el estado de aprobada por enviada a pago
                if ((int)codEstado == (decimal)EnumEstadoPrestacion.APROBADA)//Aprobada                
                    if (Validar.EsFecha(fechaEnvioOrdenPago))
                    {
                        codEstado = (decimal)EnumEstadoPrestacion.ENVIADA_PAGO;
                        if (Validar.EsFecha(fechaPago))
                            codEstado = (decimal)EnumEstadoPrestacion.PAGADA;
                    }
                // The strings are stored as received, not parsed. Each key is a distinct constant,
                // so Add never meets a duplicate key.
                Dictionary<string, string> valores = new Dictionary<string, string>();
                valores.Add("FechaNotificacion", fechaNotificacion);
                valores.Add("CodActoAdministrativo", codActoAdministrativo);
                valores.Add("FechaActoAdministrativo", fechaActoAdministrativo);
                valores.Add("NumeroActoAdministrativo", numeroActoAdministrativo);
                valores.Add("CodActoAclaratorio", codActoAclaratorio);
                valores.Add("FechaActoAclaratorio", fechaActoAclaratorio);
                valores.Add("NumeroActoAclaratorio", numeroActoAclaratorio);
                valores.Add("CodActoRevocatoria", codActoRevocatoria);
                valores.Add("FechaActoRevocatoria", fechaActoRevocatoria);
                valores.Add("NumeroActoRevocatoria", numeroActoRevocatoria);
                valores.Add("FechaEnvioProyectoActo", fechaEnvioProyectoActo);
                valores.Add("FechaEnvioOrdenPago", fechaEnvioOrdenPago);
                valores.Add("FechaRechazadoSecretaria", fechaRechazadoSecretaria);
                valores.Add("FechaRecibidoHojaRevision", fechaRecibidoHojaRevision);
                valores.Add("FechaOrdenPagoDevuelta", fechaOrdenPagoDevuelta);
                valores.Add("FechaPago", fechaPago);
                valores.Add("CodTipoNotificacion", codTipoNotificacion);
                valores.Add("FechaEfectoFiscal", fechaEfectoFiscal);

                // The decimal state is cast through int to EnumEstadoPrestacion before the
                // evolution entry is written with the collected values.
                prcSolicitarPrestacion.ActualizarEvolucion(codPrestacionEconomica, (EnumEstadoPrestacion)(int)codEstado, valores);
            }
        }

        /// <summary>
        /// Passes the result code to the data layer and returns its integer as given.
        /// </summary>
        public int ObtenerOpcionesResultado(decimal codResultadoPrestacion)
        {
            return bdRespuestaPrestacion.ObtenerOpcionesResultado(codResultadoPrestacion);
        }

        /// <summary>
        /// Obtiene el estado que corresponde al codResultado
        /// </summary>
        /// <param name="codResultadoPrestacion">Código del resultado de la prestación</param>
        /// <returns>Estado de la prestación, -1 si no se encuentra</returns>
        public decimal ObtenerEstadoXResultado(decimal codResultadoPrestacion)
        {
            // This method and ObtenerAdyacenteXResultado use the same data-layer query and read
            // different keys from the dictionary it returns.
            Dictionary<string, object> valores = bdRespuestaPrestacion.ObtenerEstadoXResultado(codResultadoPrestacion);
            return ObtenerEstadoXResultado(valores, "CodEstadoPrestacion");
        }
        /// <summary>
        /// Obtiene el código resultado del campo adyacente que corresponde al resultado seleccionado por el usuario
        /// </summary>
        /// <param name="codResultadoSeleccionado">Código del resultado seleccionado</param>
        /// <returns>Código del resultado adyacente, -1 si no se encuentra</returns>
        public decimal ObtenerAdyacenteXResultado(decimal codResultadoSeleccionado)
        {
            // Reads CodResultadoAdyacente from the same lookup. A return of -1 means no adjacent
            // result is set.
            Dictionary<string, object> valores = bdRespuestaPrestacion.ObtenerEstadoXResultado(codResultadoSeleccionado);
            return ObtenerEstadoXResultado(valores, "CodResultadoAdyacente");
        }
        /// <summary>
        /// Obtiene el estado xresultado de acuerdo a la llave presente en el diccionario
        /// </summary>
        /// <param name="valores">Diccionario con los datos leídos de la base de datos</param>
        /// <param name="llave">Llave del diccionario a verificar</param>
        /// <returns>Código del estado, -1 si la llave no se encuentra presente</returns>
        private decimal ObtenerEstadoXResultado(Dictionary<string, object> valores, string llave)
        {
            // Starts at -1, so a missing key, a null or DBNull.Value all return -1. Example:
            // {"CodEstadoPrestacion": 7} gives 7, while {"CodEstadoPrestacion": DBNull.Value} or
            // an empty dictionary gives -1.
            decimal resultado = decimal.MinusOne;
            if (valores.ContainsKey(llave))
            {
                object valorTemp = valores[llave];
                // Convert.ToDecimal accepts any numeric value the database returns, such as an
                // integer or a decimal column value.
                if (valorTemp != null && valorTemp != DBNull.Value)
                    resultado = Convert.ToDecimal(valorTemp);
            }
            return resultado;
        }
        /// <summary>
        /// Builds a text result for the prestación. It is empty when no single stored response
        /// exists, one of two fixed payment texts for secretaría code 1 with GALBEDEX code 2, and
        /// otherwise the stored name of the GALBEDEX result.
        /// </summary>
        public string ObtenerResultadoDallara(decimal codPrestacionEconomica)
        {
            // Reloads this instance's public properties through Seleccionar as a side effect.
            // Example with codes 1 and 2: an order-sent date with no payment date gives "En
            // proceso de pago GALBEDEX", both dates give "Pagado GALBEDEX", and no order-sent date
            // falls through to the table lookup.
            Seleccionar(codPrestacionEconomica);
            if (!Existe)
                return string.Empty;
            else if (CodResultadoSecretaria == 1 && CodResultadoGalbedex == 2 && !EsFechaEnvioOrdenPagoNulo && EsFechaPagoNulo)
            {
                return "En proceso de pago GALBEDEX";
            }

            else if (CodResultadoSecretaria == 1 && CodResultadoGalbedex == 2 && !EsFechaEnvioOrdenPagoNulo && !EsFechaPagoNulo)
            {
                return "Pagado GALBEDEX";
            }


            else
            {
                // Reads the resultadoprestacion name for the GALBEDEX code. string.Empty is passed
                // as the second argument to LeerEscalar, and the result is converted to text.
                string resultadoPrestacion = Motor.LeerEscalar(string.Format("SELECT resultadoprestacion FROM ResultadoPrestacion_TPE WHERE codresultadoprestacion = {0}", CodResultadoGalbedex), string.Empty).ToString();
                return resultadoPrestacion;
            }
        }
        /// <summary>
        /// Builds and queues a PDF report request for the secretaría result, then registers a
        /// placeholder act linked to that request and to the first act step. When called from
        /// Insertar or Actualizar, it runs inside their open transaction.
        /// </summary>
        public void GenerarReporte(decimal codResultadoSecretaria, decimal codPrestacionEconomica)
        {

            using (PrestacionEconomicaPrc prcPrestacion = new PrestacionEconomicaPrc(Motor))
            {
                using (ReportePrc prcReporte = new ReportePrc(Motor))
                {
                    using (PrestacionActoPrc prcPrestacionActo = new PrestacionActoPrc(Motor))
                    {
                        // Loads the prestación and its summary data first. The employee and
                        // document identifiers for the external reload come from the summary.
                        PrestacionEconomica_MPE prestacion = prcPrestacion.Seleccionar(codPrestacionEconomica);
                        PrestacionInformacion_MPE prestacionInformacion = prcPrestacion.SeleccionarPrestacionInformacion(codPrestacionEconomica);

                        // The external data reload runs before the report check, so it happens
                        // even for results that have no report. Any failure is rethrown as
                        // ApplicationException with "Error recargando info externa: " before the
                        // message text from UtilHGPrc, and the calling methods roll back.
                        try
                        {
                            using (ValidacionInformacionPrc prcInformacion = new ValidacionInformacionPrc(Motor))
                            {
                                prcInformacion.CargarPrestacionExterna(prestacionInformacion.CODEMPLEADO, prestacionInformacion.CODTIPODOCUMENTO, prestacionInformacion.NUMDOCUMENTO);
                            }

                        }
                        catch (Exception ex)
                        {
                            string error = EVROLIN.HG.Proceso.UtilHGPrc.ObtenerCadenaMensajeException(ex);
                            throw new ApplicationException("Error recargando info externa: " + error);
                        }

                        ResultadoPrestacion_MPE resultado = prcPrestacion.ObtenerResultadoSecretaria(codResultadoSecretaria);
                        // A result with no configured report produces no request and no act
                        // record; the method simply returns.
                        if (!resultado.CODREPORTE.HasValue)
                            return;

                        Reporte_MPE reporte = prcReporte.Seleccionar(resultado.CODREPORTE.Value);
                        // Parameters are loaded together with their type so that TipoDato can be
                        // sent with each value.
                        List<ParametroReporte_M> parametros = prcReporte.SeleccionarParametroConTipo(resultado.CODREPORTE.Value);
                        // Each parameter gets its value by code: 1 is the employee code, 2 the
                        // prestación code, 3 "Reviso", 4 "Elaboro", 5 "Aprobo", and any other code
                        // an empty string.
                        var beParametros = parametros.Select(a => new { CodParametro = a.Parametro.CODPARAMETRO, TipoDato = a.ParametroTipo.TIPODATO
                            , Valor = a.Parametro.CODPARAMETRO == 1 ? prestacion.CODEMPLEADO.ToString()
                            : (a.Parametro.CODPARAMETRO == 2 ? prestacion.CODPRESTACIONECONOMICA.ToString()
                            : (a.Parametro.CODPARAMETRO == 3 ? "Reviso" : ((a.Parametro.CODPARAMETRO == 4 ? "Elaboro" : (a.Parametro.CODPARAMETRO == 5 ? "Aprobo" : string.Empty))))) });

                        //Armar cadena xml de envio
                        XDocument xmldoc = new XDocument(new XDeclaration("1.0", "utf-16", null),
                            new XElement("PeticionReporte",
                                new XElement("CodReporte", reporte.CODREPORTE),
                                new XElement("Formato", "PDF"),
                                new XElement("Params", beParametros.OrderBy(o => o.CodParametro).Select(o => new XElement("Param",
                                    new XElement("Cod", o.CodParametro),
                                    new XElement("Valor", o.Valor),
                                    new XElement("TipoDato", o.TipoDato))))));

                        //Petición de ejecución
                        StringWriter sw = new StringWriter();
                        // The XML holds CodReporte, Formato "PDF" and a Params list ordered by
                        // parameter code, each with Cod, Valor and TipoDato. It is written to a
                        // string through an XmlTextWriter.
                        XmlTextWriter xw = new XmlTextWriter(sw);
                        xmldoc.WriteTo(xw);
                        // Plain text replacements follow. Every "utf-16" becomes "ISO-8859-1" and
                        // every double quote becomes a single quote, including any quotes inside
                        // parameter values.
                        string cadenaXml = sw.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");
                        var array = beParametros.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                        // Values are joined in the same order as the XML parameters. Example:
                        // report "X" with parameters 1 and 2, employee 15 and prestación 300,
                        // gives the name "X(15,300)".
                        string elementos = string.Join(",", array.ToArray());
                        string nombreArchivo = reporte.REPORTE + "(" + elementos + ")";

                        // With CESAA_NOMCOR set to "S" (default "N"), the name uses only the
                        // prestación code, as in "X(300)".
                        string nomArchivoCorto = Motor.LeerConfiguracion2EF("CESAA_NOMCOR", "N");
                        if (nomArchivoCorto == "S")
                            nombreArchivo = reporte.REPORTE + "(" + prestacion.CODPRESTACIONECONOMICA.ToString() + ")";

                        // The report is marked as not requiring a signature before the request is
                        // queued.
                        prcReporte.ActualizarRequiereFirma(reporte.CODREPORTE, "N");

                        EVROLIN.HG.BD.PeticionBD bdPeticion = new EVROLIN.HG.BD.PeticionBD(Motor);
                        // The request is stored with the name, the XML, and the report's PESO and
                        // code. The returned key is cast to decimal and links the act record
                        // below.
                        decimal codPeticion = (decimal)bdPeticion.Insertar(nombreArchivo, "JR", cadenaXml, "ND", "I", reporte.PESO, reporte.CODREPORTE);

                        // The act record starts with "ND" placeholders for its name, number and
                        // path and with state code 5. CODPETICION is what ties it to the queued
                        // report request.
                        PrestacionActo_MPE actoAdm = new PrestacionActo_MPE()
                        {
                            CODPRESTACIONECONOMICA = prestacion.CODPRESTACIONECONOMICA,
                            PRESTACIONACTO = "ND",
                            NUMEROACTO = "ND",
                            CODESTADOACTO = 5,
                            NOMBRE = "ND",
                            NOMBREORIGINAL = "ND",
                            RUTA = "ND",
                            CODPETICION = codPeticion
                        };

                        // Insert returns the new act key, which the first process entry below
                        // uses.
                        decimal codPrestacionActo = prcPrestacionActo.Insertar(actoAdm);

                        // The first act step is the one with the lowest ORDEN. The new process
                        // entry is assigned to the prestación's USUARIOASIGNADO.
                        PasoActo_MPE pasoActo= prcPrestacionActo.SeleccionarPasosActo().OrderBy(a => a.ORDEN).FirstOrDefault();
                        
                        ProcesoActo_MPE procesoActo = new ProcesoActo_MPE()
                        {
                            CODPRESTACIONACTO = codPrestacionActo,
                            CODPASOACTO = pasoActo.CODPASOACTO,
                            USUARIO = prestacion.USUARIOASIGNADO
                        };
                        prcPrestacionActo.Insertar(procesoActo);
                    }
                }

            }


        }
        /// <summary>
        /// Libera los recursos no administrados
        /// </summary>
        /// <param name="disposing">Indica si se inició desde Dispose</param>
        protected override void Dispose(bool disposing)
        {
            // The owned components are disposed only on an explicit Dispose. Their references are
            // cleared in both cases, and the base class runs last.
            if (disposing)
            {
                if (bdRespuestaPrestacion != null)
                    bdRespuestaPrestacion.Dispose();
                if (prcSolicitarPrestacion != null)
                    prcSolicitarPrestacion.Dispose();
            }
            bdRespuestaPrestacion = null;
            prcSolicitarPrestacion = null;
            base.Dispose(disposing);
        }
    }
}
