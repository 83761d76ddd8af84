/*
 * Reads pension requests from the PE context. ExisteSolicitudPrestacionEnCurso tells whether the
 * employee has a request of a given tramite whose state is not final.
 * CargarProcesoPrestacionFiltro matches requests by the document type and number kept with the
 * request, keeps the newest process row of each, and adds the optional tramite and external-user
 * filters to the same query before loading it. Every join is inner, so a request lacking any of
 * the joined rows is left out.
 */
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.HG.TO;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    /// <summary>
    /// Solicitudes de pensión en curso y filtro de procesos que llama el proceso TO ProcesoPrestacionPensionPrc, con la lógica
    /// de sus homónimas de EvbeLio.PE.BD.ProcesoPrestacionPensionBD; el documento del empleado es el que guardó la solicitud
    /// (PrestacionInfo_MPE).
    /// </summary>
    public partial class ProcesoPrestacionPensionBD_TO
    {
        /// <summary>
        /// True when at least one request of this employee and tramite has a state whose
        /// ESESTADOFINAL is anything but "S"; a request whose state row is missing does not count.
        /// </summary>
        public bool ExisteSolicitudPrestacionEnCurso(decimal codEmpleado, decimal codTipoTramitePension)
        {
            return (from pp in _peContexto.PrestacionPension_MPE
                    join p in _peContexto.Prestacion_MPE on pp.CODPRESTACION equals p.CODPRESTACION
                    join ep in _peContexto.EstadoPrestacionPension_MPE on pp.CODESTADOPRESTACIONPENSION equals ep.CODESTADOPRESTACIONPENSION
                    where p.CODEMPLEADO == codEmpleado && pp.CODTIPOTRAMITEPENSION == codTipoTramitePension && ep.ESESTADOFINAL != "S"
                    select pp.CODPRESTACION).Any();
        }

        /// <summary>
        /// Pensiones del documento con su último paso y estado, las más recientes primero; con usuario externo, solo las que
        /// él solicitó (su documento numérico, 0 si no lo es).
        /// </summary>
        public List<ProcesoPrestacionPension_TO> CargarProcesoPrestacionFiltro(decimal? codTipoTramite, decimal codTipoDocumento, string numeroDocumento, UsuarioExterno_M_TO usuarioExterno = null)
        {
            // The query stays unexecuted so the optional filters below join the same SQL. The
            // correlated Max keeps, per prestación, only the process row with the highest code,
            // taken as its latest step; a request with no process row drops out.
            var consulta = from pp in _peContexto.PrestacionPension_MPE
                           join p in _peContexto.Prestacion_MPE on pp.CODPRESTACION equals p.CODPRESTACION
                           join em in _peContexto.PrestacionInfo_MPE on pp.CODPRESTACION equals em.CODPRESTACION
                           join pr in _peContexto.ProcesoPrestacionPension_MPE on pp.CODPRESTACION equals pr.CODPRESTACION
                           join ps in _peContexto.ProcesoPasoPension_MPE on pr.CODPROCESOPASOPENSION equals ps.CODPROCESOPASOPENSION
                           join tt in _peContexto.TipoTramitePension_MPE on pp.CODTIPOTRAMITEPENSION equals tt.CODTIPOTRAMITEPENSION
                           join tp in _peContexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                           join ep in _peContexto.EstadoPrestacionPension_MPE on pp.CODESTADOPRESTACIONPENSION equals ep.CODESTADOPRESTACIONPENSION
                           where em.CODTIPODOCUMENTO == codTipoDocumento && em.NUMDOCUMENTO == numeroDocumento
                                 && pr.CODPROCESOPRESTACIONPENSION == _peContexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == pp.CODPRESTACION).Max(x => x.CODPROCESOPRESTACIONPENSION)
                           select new { pp, p, em, pr, ps, tt, tp, ep };

            // A null tramite leaves all tramites in.
            if (codTipoTramite != null)
                consulta = consulta.Where(x => x.pp.CODTIPOTRAMITEPENSION == codTipoTramite.Value);

            // The solicitor filter applies only when both the wrapper and its inner user are
            // present.
            if (usuarioExterno != null && usuarioExterno.UsuarioExterno != null)
            {
                decimal codSolicitante;
                // TryParse leaves 0 on failure, so a document "1020" filters on solicitor 1020 and
                // a non-numeric one on solicitor 0.
                decimal.TryParse(usuarioExterno.UsuarioExterno.NUMERODOCUMENTO, out codSolicitante);
                consulta = consulta.Where(x => x.pp.CODSOLICITANTE == codSolicitante);
            }

            // Sorting happens in the database; the rows are then loaded and mapped in memory.
            return consulta.OrderByDescending(x => x.pp.FECHASOLICITUD).ToList()
                .Select(x => new ProcesoPrestacionPension_TO
                {
                    CodPrestacion = x.pp.CODPRESTACION,
                    TipoTramite = x.tt.TIPOTRAMITEPENSION,
                    TipoPension = x.tp.TIPOPENSION,
                    ProcesoPaso = x.ps.PROCESOPASOPENSION,
                    Estado = x.ep.ESTADOPRESTACIONPENSION,
                    Fecha = x.pr.FECHA,
                    NumeroDocumento = x.em.NUMDOCUMENTO,
                    RadicadoPorOficio = x.p.RADICADOPOROFICIO,
                    RadicadoPorOficioNit = x.p.RADICADOPOROFICIONIT
                }).ToList();
        }
    }
}
