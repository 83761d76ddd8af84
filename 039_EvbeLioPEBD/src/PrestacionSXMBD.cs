/*
 * Data access for sanción por mora requests, built on two Entity Framework contexts created from
 * the same Motor. One context covers OT prestación views and tables, and the other covers
 * economic-benefit, embargo and affiliate tables. Read methods filter views or join tables and
 * project the rows into model types, several through left joins that keep a row when a lookup is
 * missing. Write methods compute the next key with Any plus Max, add the entity and call
 * SaveChanges at once. Document validation and the request filter are delegated to a short-lived
 * PrestacionOTBD, and its filter results are narrowed here to the sanción por mora type.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Linq.Expressions;
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using Linq = System.Linq;
using System.Linq.Dynamic.Core;
using FendaNo.Modelo.PE;
using RespuestaPrestacion_MPE = EvbeLio.PE.Modelo.RespuestaPrestacion_MPE;

namespace EvbeLio.PE.BD
{
    #region Clase PrestacionSXMBD

    public class PrestacionSXMBD : BaseBD
    {
        #region Atributos

        /// <summary>
        /// Context for the OT prestación view and for the process, observation, motive and
        /// vinculación entities.
        /// </summary>
        private PEPrestacionContexto _contexto;
        /// <summary>
        /// Second context for economic-benefit, response, embargo and affiliate data; the shown
        /// methods only query it.
        /// </summary>
        private BDContextoPrestacionesEconomicas _contextoPE;

        #endregion

        #region Propiedades

        public DbContextTransaction Transaction { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Both contexts are created eagerly from the Motor the base class receives;
        /// Motor.Certificado is read later for the entity and the user.
        /// </summary>
        public PrestacionSXMBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(Motor);
            _contextoPE = new BDContextoPrestacionesEconomicas(Motor);
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the OT context only when disposing is true, but clears the reference either
        /// way, so any later call that uses _contexto throws NullReferenceException.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;
            base.Dispose(disposing);
        }

        #endregion

        #region Métodos Públicos

        /// <summary>
        /// Solicitudes de sanción por mora (prestaciones OT de tipo EnumTipoPrestacionOT.SancionPorMora) en el estado dado,
        /// con la entidad de este motor, como PrestacionOTBD.SeleccionarPrestacionOTXEstado las da para la OT.
        /// </summary>
        public List<EvbeLio.PE.Modelo.ValidarSolicitudOT_M> SeleccionarPrestacionSXMXEstado(decimal codEstadoPrestacion)
        {
            decimal codEntidad;
            // If Entidad is not a valid decimal, TryParse leaves codEntidad at 0 and every
            // returned item carries 0.
            decimal.TryParse(Motor.Certificado.Entidad, out codEntidad);
            decimal codTipoSancionMora = (decimal)EvbeLio.PE.Modelo.EnumTipoPrestacionOT.SancionPorMora;

            // AsNoTracking leaves the view rows detached. The first ToList runs the filtered
            // query, so wrapping each row into ValidarSolicitudOT_M happens in memory, and every
            // row gets the same codEntidad.
            return _contexto.PrestacionOT_VPE.AsNoTracking()
                .Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion && x.CODTIPOPRESTACION == codTipoSancionMora)
                .ToList()
                .Select(x => new EvbeLio.PE.Modelo.ValidarSolicitudOT_M { PrestacionOT = x, CodEntidad = codEntidad })
                .ToList();
        }

        public List<MotivoNegacionSXM_MPE> ObtenerMotivoNegacionSXM()
        {
            return _contexto.MotivoNegacionSXM_MPE.ToList();
        }

        public MotivoNegacionSXM_MPE ObtenerMotivoNegacionSXMXCod(decimal codMotivo)
        {
            // Returns null when no motive has that code.
            return _contexto.MotivoNegacionSXM_MPE.FirstOrDefault(x => x.CODMOTIVONEGACION == codMotivo);
        }

        public RespuestaPrestacion_MPE ObtenerDatosRespuestaRef(decimal codPrestacionEconomica)
        {
            // Reads from the economic-benefit context, not the OT one; returns null when the
            // prestación has no response row.
            var oRespuestaPrestacion = _contextoPE.RespuestaPrestacion_MPE
                .FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);

            return oRespuestaPrestacion;
        }

        public VinculacionDet_MPP ObtenerUltimaVinculacionDocente(decimal codEmpleado)
        {
            // Sorting descending on FECHAFIN == null puts true first, so an open vinculación with
            // no end date wins; otherwise the one with the latest end date wins. Example: rows
            // ending at A < B plus one with no end give the open row; without it, the B row.
            // Returns null when the employee has none.
            return _contexto.VinculacionDet_MPP
                .Where(x => x.CODEMPLEADO == codEmpleado)
                .OrderByDescending(x => x.FECHAFIN == null)
                .ThenByDescending(x => x.FECHAFIN).FirstOrDefault();
        }

        public List<ProcesoPrestacion_MPE> ObtenerProcesoPrestacionXCod(decimal codPrestacion)
        {
            // Reads ProcesoPrestacion_MPE, a different set from the ProcesoPrestacionOT_MPE used
            // by the consecutive, insert and update methods; returns an empty list when nothing
            // matches.
            return _contexto.ProcesoPrestacion_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                .ToList();
        }

        public decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal id = 0;
            // Max over an empty set of non-nullable decimals throws, so Any guards it. An empty
            // table gives 1, and a highest code of 41 gives 42.
            if (_contexto.ProcesoPrestacionOT_MPE.Any())
                id = _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION);

            return ++id;
        }

        public void InsertarProcesoPrestacionDesistido(decimal codPrestacion, string usuarioActualiza = "")
        {
            // Builds a process row with fixed paso, estado paso and estado prestación codes and a
            // key read from the consecutive before saving; a blank or whitespace user falls back
            // to the certificate user.
            var oProceso = new ProcesoPrestacionOT_MPE
            {
                CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion(),
                CODPRESTACION = codPrestacion,
                CODPROCESOPASO = 99m,
                CODESTADOPASO = 5m,
                CODESTADOPRESTACION = 99m,
                FECHA = DateTime.Now,
                USUARIO = string.IsNullOrWhiteSpace(usuarioActualiza) ? Motor.Certificado.Usuario : usuarioActualiza
            };

            _contexto.ProcesoPrestacionOT_MPE.Add(oProceso);
            // Commits the row at once. Since its key is the table maximum plus one, it is the row
            // ProcesoPrestacion returns next for this prestación.
            _contexto.SaveChanges();
        }

        public ProcesoPrestacionOT_MPE ProcesoPrestacion(decimal codPrestacion)
        {
            // The latest process row of the prestación, chosen by highest CODPROCESOPRESTACION and
            // tracked by the context; null if there is none.
            return _contexto.ProcesoPrestacionOT_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.CODPROCESOPRESTACION)
                .FirstOrDefault();
        }

        public void ActualizarEstadoProcesoPrestacion(decimal codPrestacion, decimal codEstadoPaso)
        {
            // Precondition: the prestación has a process row; with none, oProceso is null and the
            // next line throws NullReferenceException. The entity is tracked, so the field changes
            // below are written by SaveChanges.
            var oProceso = ProcesoPrestacion(codPrestacion);
            oProceso.CODESTADOPASO = codEstadoPaso;
            oProceso.FECHAMODIFICACION = DateTime.Now;
            oProceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Existe otra solicitud de sanción por mora del empleado con el mismo radicado de referencia (distinta de codPrestacion).
        /// </summary>
        public bool ValidarExiteRadicadoRefSXM(decimal codEmpleado, string numRadicado, decimal codPrestacion)
        {
            decimal codTipoSancionMora = (decimal)EvbeLio.PE.Modelo.EnumTipoPrestacionOT.SancionPorMora;
            // Excluding codPrestacion keeps a request being revalidated from matching itself; only
            // a different SXM request of the same employee with the same reference radicado
            // returns true.
            return _contexto.PrestacionOT_VPE.Any(x => x.CODEMPLEADO == codEmpleado && x.CODTIPOPRESTACION == codTipoSancionMora
                && x.NUMERORADICADOREF == numRadicado && x.CODPRESTACION != codPrestacion);
        }

        /// <summary>
        /// Documentos obligatorios de la solicitud, como PrestacionOTBD.ValidarDocumentos; docConyugue no filtra: la configuración
        /// de documentos OT (PRESTACIONOTCONFIGDOC_TPE) no tiene columna que distinga el documento del cónyuge.
        /// </summary>
        public bool ValidarDocumentos(decimal codPrestacion, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite, bool tramiteAntiguo, bool docConyugue)
        {
            // The PrestacionOTBD helper is created for this call and disposed once its result is
            // returned.
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
                return prestacionOTBD.ValidarDocumentos(codPrestacion, codTipoPrestacionPadre, codTipoPrestacion, codTipoTramite, tramiteAntiguo);
        }

        /// <summary>
        /// Lista del filtro de validación de sanción por mora: el filtro OT de PrestacionOTBD.CargarFiltro, solo con las solicitudes SXM.
        /// </summary>
        public List<EvbeLio.PE.Modelo.FiltroOTItem> CargarFiltro(PrestacionSXMFiltroViewModel filtro, bool validarUsuario, List<decimal> estadosValidos)
        {
            decimal codTipoSancionMora = (decimal)EvbeLio.PE.Modelo.EnumTipoPrestacionOT.SancionPorMora;
            // PrestacionOTBD builds the full OT filter list, which is then narrowed in memory by
            // CodSubTipoPrestacion before a new list is returned.
            using (PrestacionOTBD prestacionOTBD = new PrestacionOTBD(Motor))
                return prestacionOTBD.CargarFiltro(filtro, validarUsuario, estadosValidos).Where(x => x.CodSubTipoPrestacion == codTipoSancionMora).ToList();
        }

        /// <summary>
        /// Embargos del afiliado con ese número de documento (EMBARGO_TFM y AFILIADO_TFM), con su aplicación cuando la hay.
        /// </summary>
        public List<InformacionEmbargosSXM> ObtenerEmbargosXNumDocumento(string numDocumento)
        {
            // The inner join keeps only embargos whose affiliate has the document. The left join
            // to EmbargoAplica yields one item per aplica, so an embargo with two aplicas appears
            // twice and one with none appears once with EmbargoAplica null. The pairs are
            // materialized before InformacionEmbargosSXM is built in memory.
            return (from e in _contextoPE.Embargo_MFM
                    join af in _contextoPE.Afiliado_MFM on e.CODAFILIADO equals af.CODAFILIADO
                    join ea in _contextoPE.EmbargoAplica_MFM on e.CODEMBARGO equals ea.CODEMBARGO into aplicas
                    from ea in aplicas.DefaultIfEmpty()
                    where af.NUMERODOCUMENTO == numDocumento
                    select new { e, ea }).ToList()
                    .Select(x => new InformacionEmbargosSXM { Embargo = x.e, EmbargoAplica = x.ea }).ToList();
        }

        /// <summary>
        /// La prestación económica de referencia (cesantía reconocida) con su pago; la fecha de solicitud sirve de fecha de radicado,
        /// PRESTACIONECONOMICA_TPE no guarda número ni fecha de radicado. null si no existe.
        /// </summary>
        public PrestacionPrescripcionSXM ObtenerPrestacionEconomicaREF(decimal codPrestacionEconomica)
        {
            // The left joins keep the prestación even when its tipo, trámite or estado lookup has
            // no row, leaving that text null; the filter is on the key, so FirstOrDefault takes
            // the matching row.
            return (from pe in _contextoPE.PrestacionEconomica_MPE
                    join tp in _contextoPE.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tps
                    from tp in tps.DefaultIfEmpty()
                    join tt in _contextoPE.TipoTramite_MPE on pe.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tts
                    from tt in tts.DefaultIfEmpty()
                    join ep in _contextoPE.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into eps
                    from ep in eps.DefaultIfEmpty()
                    where pe.CODPRESTACIONECONOMICA == codPrestacionEconomica
                    select new PrestacionPrescripcionSXM
                    {
                        CodPrestacion = pe.CODPRESTACIONECONOMICA,
                        TipoPrestacion = tp.TIPOPRESTACION,
                        TipoTramite = tt.TIPOTRAMITE,
                        EstadoPrestacion = ep.ESTADOPRESTACION,
                        FechaSolicitud = pe.FECHASOLICITUD,
                        FechaRadicado = pe.FECHASOLICITUD,
                        FechaPago = pe.FECHAPAGO,
                        ValorPago = pe.VALORPAGO
                    }).FirstOrDefault();
        }

        /// <summary>
        /// Solicitudes OT de cesantías (PRESTACIONOTCES) que toman esa prestación como referencia, con su radicado y pago.
        /// </summary>
        public List<PrestacionPrescripcionSXM> ObtenerPrestacionSXMCesREF(decimal codPrestacionRef)
        {
            // The projection runs inside the query, so only these columns are read, and
            // TipoPrestacion, TipoTramite and EstadoPrestacion stay unset. Returns an empty list
            // when no request refers to codPrestacionRef.
            return _contexto.PrestacionOTCes_MPE.Where(x => x.CODPRESTACIONREF == codPrestacionRef)
                .Select(x => new PrestacionPrescripcionSXM
                {
                    CodPrestacion = x.CODPRESTACION,
                    FechaSolicitud = x.FECHASOLICITUD,
                    NumeroRadicado = x.NUMERORADICADO,
                    FechaRadicado = x.FECHARADICADO,
                    FechaPago = x.FECHAPAGO,
                    ValorPago = x.VALORPAGO
                }).ToList();
        }

        public List<ObservacionEmbargoSXM_MPE> SeleccionarObsEmbargoLista(decimal codPrestacion)
        {
            // The observations of the prestación, with no ordering applied; an empty list if there
            // are none.
            return _contexto.ObservacionEmbargoSXM_MPE
                .Where(x => x.CODPRESTACIONECONOMICA == codPrestacion)
                .ToList();
        }

        public void InsertarObservacionEmbargo(decimal codPrestacion, string observacion, string mostrarAEmpleado = null)
        {
            decimal idConsecutivo = 0;
            // Any guards Max against an empty sequence; when this prestación has no observation
            // yet, the new code is 1.
            if (_contexto.ObservacionEmbargoSXM_MPE.Any(x => x.CODPRESTACIONECONOMICA == codPrestacion))
                idConsecutivo = _contexto.ObservacionEmbargoSXM_MPE.Max(x => x.CODOBSERVACION);

            var ObservacionEmb = new ObservacionEmbargoSXM_MPE
            {
                CODOBSERVACION = ++idConsecutivo,
                CODPRESTACIONECONOMICA = codPrestacion,
                OBSERVACION = observacion,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            };

            // Added and saved at once, stamped with the certificate user and the current local
            // time.
            _contexto.ObservacionEmbargoSXM_MPE.Add(ObservacionEmb);
            _contexto.SaveChanges();
        }

        #endregion
    }

    #endregion
}
