using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.BD.PE
{
    /// <summary>
    /// Members of PrestacionEconomicaBD that the kept PrestacionSXMPrc calls (SeleccionarConfiguracion2 is in PrestacionEconomicaBD.Escalamiento.cs), over the kept model (their namesakes in
    /// PrestacionEconomicaBD.5.cs/.7.cs are of another version and stay out of the build).
    /// </summary>
    public partial class PrestacionEconomicaBD
    {
        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _contexto.EstadoHistoriaLab_MPP.ToList();
        }

        /// <summary>
        /// With no fechaDesde every period of the employee is returned. An open period (FECHAFIN
        /// null) counts as ending now.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            return _contexto.HistoriaLabConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado &&
                    (!fechaDesde.HasValue || (x.FECHAFIN ?? DateTime.Now) > fechaDesde.Value)).ToList();
        }

        public PrestacionInfo_MPE SeleccionarPrestacionInfo(decimal codPrestacion)
        {
            return _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// The entries (CODENTRADA -> CODSALIDA) of the number alias; empty when it has none.
        /// </summary>
        public Dictionary<string, string> SeleccionarAliasNumeroDiccionario(string codAliasNumero)
        {
            return Motor.LeerAliasNumeroDet(codAliasNumero);
        }

        /// <summary>
        /// Non-working days of the calendar between both dates (UtilBD's count); FechaIni must have a value.
        /// </summary>
        public async Task<decimal> DiasNoHabilesAsync(decimal CodCalendario, DateTime? FechaIni, DateTime FechaFin)
        {
            return await new UtilBD(Motor).DiasNoHabilesAsync(CodCalendario, FechaIni.Value, FechaFin);
        }

        /// <summary>
        /// The reference benefit (the recognised severance) with its payment; the request date stands for the filing
        /// date, PRESTACIONECONOMICA keeps no filing number or date. null when it does not exist.
        /// </summary>
        public async Task<PrestacionPrescripcionSXM> ObtenerPrestacionEconomicaREF(decimal codPrestacionEconomica)
        {
            return await (from pe in _contexto.PrestacionEconomica_MPE
                          join tp in _contexto.TipoPrestacion_MPE on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION into tps
                          from tp in tps.DefaultIfEmpty()
                          join tt in _contexto.TipoTramite_MPE on pe.CODTIPOTRAMITE equals tt.CODTIPOTRAMITE into tts
                          from tt in tts.DefaultIfEmpty()
                          join ep in _contexto.EstadoPrestacion_MPE on pe.CODESTADOPRESTACION equals ep.CODESTADOPRESTACION into eps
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
                          }).FirstOrDefaultAsync();
        }
            /// <summary>
        /// Assignments of the OT claim (PRESOTASIGNACIONDET), newest first.
        /// </summary>
        public async Task<List<PresOTAsignacionDet_MPE>> ObtenerasignacionOTLista(decimal codPrestacion)
        {
            return await _contexto.PresOTAsignacionDet_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .OrderByDescending(x => x.FECHA).ToListAsync();
        }

        /// <summary>
        /// Reparto: of the active users allowed on the object (accionObjeto) in the entity's database, the one holding the
        /// fewest OT claims in that assignment; null when nobody is allowed.
        /// </summary>
        public Task<string> ObtenerUsuarioRepartoOT(string accionObjeto, decimal codAsignacion, string cadenaConexionParticular, bool validarExistenciaUsuario = false)
            => ObtenerUsuarioMenosCargado(accionObjeto, cadenaConexionParticular, usuarios => _contexto.PresOTAsignacionDet_MPE
                .Where(x => x.CODASIGNACION == codAsignacion && usuarios.Contains(x.USUARIO)).Select(x => x.USUARIO));

        /// <summary>
        /// Saves the changes made to the tracked assignment, in a transaction.
        /// </summary>
        public async Task ActualizarOTAsignacion(PresOTAsignacionDet_MPE modelo)
        {
            using var transaccion = await _contexto.Database.BeginTransactionAsync();
            try
            {
                await _contexto.SaveChangesAsync();
                await transaccion.CommitAsync();
            }
            catch (Exception)
            {
                await transaccion.RollbackAsync();
                throw;
            }
        }
    }
}
