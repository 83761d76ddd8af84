/*
 * Runs queries and inserts for OT benefit requests (prestaciones OT), their detail tables, process
 * steps and act details, through the `_contexto` and `_preOTContexto` Entity Framework contexts
 * inherited from `BaseBD`. Each insert assigns any generated key first and then calls
 * `SaveChanges` at once, so each record is committed on its own. `InsertarPrestacion` draws its
 * code from `ObtenerConsecutivoPrestacion`, and `InsertarProcesoPrestacion` draws its code from
 * `ObtenerConsecutivoProcesoPrestacion`. `CargarProcesoPrestacionFiltro` treats the process row
 * with the highest code as a prestacion's current step.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

using EvbeLio.PE.Modelo;
using DAL = EVROLIN.HG.BD;
using FendaNo.Modelo.PE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : DAL.BaseBD
    {
        #region SeleccionarPresOTActoDetLista

        /// <summary>
        /// Returns the act details of one act, each paired with its flow step, and fills in a
        /// readable `Estado` for each; the list is empty when the act has no details.
        /// </summary>
        public List<PresOTActoDetItem_M> SeleccionarPresOTActoDetLista(decimal codPresOTActo)
        {
            // The inner join on `CODPRESOTACTOFLUJO` drops any detail whose flow code has no row
            // in `PresOTActoFlujo_MPE`.
            var ListaPresOTActoDet = _preOTContexto.PresOTActoDet_MPE.Join(_preOTContexto.PresOTActoFlujo_MPE, pad => pad.CODPRESOTACTOFLUJO, paf => paf.CODPRESOTACTOFLUJO,
                                                                           (pad, paf) => new { pad, paf })
                                                                           .Where(x => (x.pad.CODPRESOTACTO == codPresOTActo)).Select(x => new PresOTActoDetItem_M
                                                                           {
                                                                               PresOTActoDet = x.pad,
                                                                               PresOTActoFlujo = x.paf
                                                                              })
                                                                           .ToList();
            // `Estado` is set on the materialized items after `ToList`, so the text mapping runs
            // in memory and is not part of the SQL.
            foreach (var item in ListaPresOTActoDet)
            {
                // Order matters: state "A" checks PASOFOMAG before PASOFIRMA, so a flow step
                // flagged "S" for both reads "Aceptado por GALBEDEX". Any other combination, such as
                // "I" with PASOFOMAG neither "N" nor "S", leaves Estado as an empty string.
                item.Estado = item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "N" ? "Iniciado" :
                              item.PresOTActoDet.ESTADO == "I" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Esperando respuesta del GALBEDEX" :
                              item.PresOTActoDet.ESTADO == "D" ? "Devuelto" :
                              item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFOMAG == "S" ? "Aceptado por GALBEDEX" :
                              item.PresOTActoDet.ESTADO == "A" && item.PresOTActoFlujo.PASOFIRMA == "S" ? "En proceso de firmas" :
                              item.PresOTActoDet.ESTADO == "A" ? "Aceptado" :
                              "";
            }
            return ListaPresOTActoDet;
        }
        #endregion

        #region ExisteSolicitudPrestacionEnCurso

        /// <summary>
        /// Verdadero si el empleado tiene una prestación OT del mismo tipo padre, tipo y trámite en un estado que no es final.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoPrestacionPadre, decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // `Any` stops at the first match. The inner join means a prestacion whose state code
            // has no row in `EstadoPrestacionOT_MPE` never counts as in progress.
            return (from p in _contexto.PrestacionOT_VPE
                    join e in _contexto.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                    where p.CODEMPLEADO == codEmpleado
                          && p.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre
                          && p.CODTIPOPRESTACION == codTipoPrestacion
                          && p.CODTIPOTRAMITE == codTipoTramite
                          && e.ESESTADOFINAL != "S"
                    select p.CODPRESTACION).Any();
        }

        #endregion

        #region CargarProcesoPrestacionFiltro

        /// <summary>
        /// Prestaciones OT del empleado, cada una con su último paso; tipo padre, tipo y trámite filtran solo cuando vienen.
        /// Un usuario externo con motivo de acceso ve solo los tipos de prestación de ese motivo (CODMOTIVOACCESOUE).
        /// El filtro especial no restringe más la lista en esta consulta.
        /// </summary>
        public List<FendaNo.Modelo.PE.TO.ProcesoPrestacionOT_TO> CargarProcesoPrestacionFiltro(decimal codEmpleado, decimal? codTipoPrestacionPadre, decimal? codTipoPrestacion,
            decimal? codTipoTramite, decimal? codMotivoAccesoUsuarioExterno, TipoFiltroEspecial tipoFiltroEspecial)
        {
            // The correlated `Max` keeps one process row per prestacion: the one with the highest
            // `CODPROCESOPRESTACION`. For example, rows 20 and 35 for the same prestacion yield
            // only 35. The inner joins drop any prestacion that has no process row, type row, step
            // row or state row.
            var consulta = from p in _contexto.PrestacionOT_VPE
                           join tp in _contexto.TipoPrestacionOT_MPE on p.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                           join pp in _contexto.ProcesoPrestacionOT_MPE on p.CODPRESTACION equals pp.CODPRESTACION
                           join ps in _contexto.ProcesoPasoOT_MPE on pp.CODPROCESOPASO equals ps.CODPROCESOPASO
                           join e in _contexto.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals e.CODESTADOPRESTACION
                           where p.CODEMPLEADO == codEmpleado
                                 && pp.CODPROCESOPRESTACION == _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == p.CODPRESTACION).Max(x => x.CODPROCESOPRESTACION)
                           select new { p, tp, ps, e, pp };

            // Each optional filter is added to the `IQueryable`, so every filter still runs in the
            // same single SQL query. A null argument adds no condition.
            if (codTipoPrestacionPadre != null)
                consulta = consulta.Where(x => x.p.CODTIPOPRESTACIONPADRE == codTipoPrestacionPadre.Value);
            if (codTipoPrestacion != null)
                consulta = consulta.Where(x => x.p.CODTIPOPRESTACION == codTipoPrestacion.Value);
            if (codTipoTramite != null)
                consulta = consulta.Where(x => x.p.CODTIPOTRAMITE == codTipoTramite.Value);
            // This filter tests the type row, not the prestacion, so the access reason must match
            // the `CODMOTIVOACCESOUE` set on the prestacion's type.
            if (codMotivoAccesoUsuarioExterno != null)
                consulta = consulta.Where(x => x.tp.CODMOTIVOACCESOUE == codMotivoAccesoUsuarioExterno.Value);

            // The query is sorted newest request first in SQL and materialized with `ToList`; the
            // projection into the transfer object then runs in memory and keeps that order.
            return consulta.OrderByDescending(x => x.p.FECHASOLICITUD).ToList()
                .Select(x => new FendaNo.Modelo.PE.TO.ProcesoPrestacionOT_TO
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    TipoTramite = x.p.TIPOTRAMITE,
                    TipoPrestacion = x.p.TIPOPRESTACION,
                    ProcesoPaso = x.ps.PROCESOPASO,
                    Estado = x.e.ESTADOPRESTACION,
                    Fecha = x.pp.FECHA,
                    CodTipoTramite = x.p.CODTIPOTRAMITE
                }).ToList();
        }

        #endregion

        #region SeleccionarPrestacionOTXEstado

        /// <summary>
        /// Prestaciones OT en el estado dado (código de EnumEstadoPrestacionOT), cada una con la notificación de su último acto
        /// (o null) y la entidad de este motor, para los procesos que las recorren por entidad.
        /// </summary>
        public List<ValidarSolicitudOT_M> SeleccionarPrestacionOTXEstado(decimal codEstadoPrestacion)
        {
            // `TryParse` sets `codEntidad` to 0 when the certificate's entity text is not numeric,
            // so every item then carries 0.
            decimal codEntidad;
            decimal.TryParse(Motor.Certificado.Entidad, out codEntidad);

            // Loaded with `AsNoTracking` because the rows are only read and handed on.
            var prestaciones = _contexto.PrestacionOT_VPE.AsNoTracking().Where(x => x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
            var codigos = prestaciones.Select(x => x.CODPRESTACION).ToList();
            // One query fetches the notifications for all prestaciones at once, through an `IN`
            // list built from `codigos`, instead of one query per prestacion.
            var notificaciones = _contexto.ActoNotificaPresOT_MPE.AsNoTracking().Where(x => codigos.Contains(x.CODPRESTACION)).ToList();

            // Matching is done in memory per prestacion. For example, notifications on acts 7 and
            // 9 give act 9.
            return prestaciones.Select(x => new ValidarSolicitudOT_M
            {
                PrestacionOT = x,
                ActoNotifica = notificaciones.Where(n => n.CODPRESTACION == x.CODPRESTACION).OrderByDescending(n => n.CODPRESOTACTO).FirstOrDefault(),
                CodEntidad = codEntidad
            }).ToList();
        }

        #endregion

        #region SeleccionarProcesoPrestacionPresOTLista
        public List<ProcesoPrestacionOT_MPE> SeleccionarProcesoPrestacionPresOTLista(decimal codPrestacion, decimal codEstadoPrestacion)
        {
            // Every process row of the prestacion recorded in the given state is returned, not
            // only the latest; the list is empty when there is none.
            return _contexto.ProcesoPrestacionOT_MPE.Where(x => x.CODPRESTACION == codPrestacion && x.CODESTADOPRESTACION == codEstadoPrestacion).ToList();
        }

        #endregion

        #region InsertarPrestacion

        /// <summary>
        /// Any `CODPRESTACION` the caller set is replaced.
        /// </summary>
        public void InsertarPrestacion(Prestacion_MPE modelo)
        {
            modelo.CODPRESTACION = ObtenerConsecutivoPrestacion();
            // Takes the first `Empresa_MPP` row the query returns. When the table is empty,
            // `RADICADOPOROFICIONIT` keeps whatever the caller set.
            var empresaActiva = _contexto.Empresa_MPP.FirstOrDefault();
            if (empresaActiva != null)
                modelo.RADICADOPOROFICIONIT = empresaActiva.NITEMPRESA;
            _contexto.Prestacion_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region ObtenerConsecutivoPrestacion

        /// <summary>
        /// Picks the next prestacion code in one of two modes, chosen by configuration: the highest
        /// code plus one, held above a configured floor, or a search for free codes.
        /// </summary>
        public decimal ObtenerConsecutivoPrestacion()
        {
            decimal retorno = 0;
            // Only the value `S` turns on the gap search; a missing setting defaults to `N`.
            bool BuscarEspacionPres = Motor.LeerConfiguracion2("BuscarEspacionPres", "N") == "S";
            // `Convert.ToDecimal` throws if either numeric setting holds non-numeric text.
            decimal IniBusqEapcioPresGen = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresGen", "0"));
            // Setting 6305 is the floor for sequential codes and defaults to 1000.
            decimal IniConsPrestacion = Convert.ToDecimal(Motor.LeerConfiguracion(6305, "1000"));
            if (!BuscarEspacionPres)
            {
                // Traced: with max 850 and floor 1000 the result is 1001; with max 1200 it is
                // 1201; with an empty table `retorno` stays 0 and the result is 1001.
                if (_contexto.Prestacion_MPE.Any())
                    retorno = _contexto.Prestacion_MPE.Max(x => x.CODPRESTACION);
                retorno = retorno >= IniConsPrestacion ? retorno : IniConsPrestacion;
                return retorno + 1;
            }
            else
            {
                // In gap mode an empty table returns 1 and ignores the floor.
                if (!_contexto.Prestacion_MPE.Any())
                    return retorno + 1;
                PrestacionEconomicaBD preEconomica = new PrestacionEconomicaBD(Motor);
                // Every code already used in `Prestacion_MPE` or referenced by a process row is
                // loaded into memory, so the search can skip both sets.
                HashSet<decimal> codigosOcupados = _contexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                HashSet<decimal> codigosOcupadosOT = _contexto.ProcesoPrestacionOT_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                // The chosen code is whatever `BuscarEspaciosCodPrestacion` returns for the
                // `PresGeneral` key, given the search start and the floor.
                decimal retorno2 = preEconomica.BuscarEspaciosCodPrestacion(codigosOcupados, "PresGeneral", IniBusqEapcioPresGen, IniConsPrestacion, codigosOcupadosOT);
                return retorno2;
            }            
        }

        #endregion

        #region InsertarPrestacionInfo

        /// <summary>
        /// The caller supplies the key; the row is saved immediately.
        /// </summary>
        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo)
        {
            _contexto.PrestacionInfo_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region InsertarProcesoPrestacion

        /// <summary>
        /// Fills the code, timestamp and user before saving. The stored `FECHA` is what
        /// `CargarProcesoPrestacionFiltro` shows for a prestacion's latest step.
        /// </summary>
        public void InsertarProcesoPrestacion(ProcesoPrestacionOT_MPE procesoprestacion, string usuarioPagoGALBEDEX = null)
        {
            // Overwrites any code the caller set. The new code is higher than every existing one,
            // which is what lets "highest code" mean "latest step".
            procesoprestacion.CODPROCESOPRESTACION = ObtenerConsecutivoProcesoPrestacion();   
            // `DateTime.Now` records the server's local time.
            procesoprestacion.FECHA = DateTime.Now;
            // A null usuarioPagoGALBEDEX falls back to the certificate user.
            procesoprestacion.USUARIO = usuarioPagoGALBEDEX ?? Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionOT_MPE.Add(procesoprestacion);
            _contexto.SaveChanges();
        }

        #endregion

        #region ObtenerConsecutivoProcesoPrestacion
        /// <summary>
        /// Returns the highest process code plus one, or 1 when the table is empty. For example,
        /// max 41 gives 42.
        /// </summary>
        public decimal ObtenerConsecutivoProcesoPrestacion()
        {
            decimal retorno = 0;
            if (_contexto.ProcesoPrestacionOT_MPE.Any())
                retorno = _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION);
            return retorno + 1;
        }
        #endregion

        #region InsertarPrestacionCes

        /// <summary>
        /// Saved immediately, with the key supplied by the caller.
        /// </summary>
        public void InsertarPrestacionCes(PrestacionOTCes_MPE modelo)
        {
            _contexto.PrestacionOTCes_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region InsertarPrestacionPen

        /// <summary>
        /// Saved immediately, with the key supplied by the caller.
        /// </summary>
        public void InsertarPrestacionPen(PrestacionOTPen_MPE modelo)
        {
            _contexto.PrestacionOTPen_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region InsertarPrestacionAux

        /// <summary>
        /// Saved immediately, with the key supplied by the caller.
        /// </summary>
        public void InsertarPrestacionAux(PrestacionOTAux_MPE modelo)
        {
            _contexto.PrestacionOTAux_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        #endregion

        #region SeleccionarPrestacionOT

        public PrestacionOT_VPE SeleccionarPrestacionOT(decimal codPrestacion)
        {
            // Read with `AsNoTracking`, so edits to the result are not saved by `SaveChanges` on
            // this context; null when the code is not found.
            return _contexto.PrestacionOT_VPE.AsNoTracking().FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        #endregion

        #region SeleccionarPrestacionCes

        public PrestacionOTCes_MPE SeleccionarPrestacionCes(decimal codPrestacion)
        {
            // Tracked by `_contexto`, so changes to the result are written by a later
            // `SaveChanges` on that context; null when no row matches.
            return _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        #endregion

        #region SeleccionarPrestacionPen
        /// <summary>
        /// Este metodo selecciona un registro de la tabla Prestacion De OT PensionJubilado
        /// </summary>
        /// <param name="codPrestacion">Codigo del Proceso PrestacionOT.</param>
        public PrestacionOTPen_MPE SeleccionarPrestacionPen(decimal codPrestacion)
        {
            // Tracked like the other detail reads; null when the prestacion has no pension row.
            return _contexto.PrestacionOTPen_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        #endregion

        #region SeleccionarPrestacionAux

        public PrestacionOTAux_MPE SeleccionarPrestacionAux(decimal codPrestacion)
        {
            // Tracked by `_contexto`; null when the prestacion has no auxiliary row.
            return _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        #endregion

        #region SeleccionarTipoPrestacionOT

        public TipoPrestacionOT_MPE SeleccionarTipoPrestacionOT(decimal codTipoPrestacion)
        {
            // Tracked by `_contexto`; null when the type code does not exist.
            return _contexto.TipoPrestacionOT_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion);
        }

        #endregion

        #region SeleccionarTipoOTXTipoTramite

        public TipoOTXTipoTramite_MPE SeleccionarTipoOTXTipoTramite(decimal codTipoPrestacion, decimal codTipoTramite)
        {
            // Looks up by the type and procedure pair; null when that combination has no row.
            return _contexto.TipoOTXTipoTramite_MPE.FirstOrDefault(x => x.CODTIPOPRESTACION == codTipoPrestacion && x.CODTIPOTRAMITE == codTipoTramite);
        }

        #endregion

        #region SeleccionarTipoTramite

        public TipoTramiteOT_MPE SeleccionarTipoTramite(decimal codTipoTramite)
        {
            // Null when the procedure type code has no row.
            return _contexto.TipoTramiteOT_MPE.FirstOrDefault(x => x.CODTIPOTRAMITE == codTipoTramite);
        }

        #endregion

    }
}
