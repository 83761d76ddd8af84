/*
 * Reads sanción por mora data for PrestacionOTBD from two Entity Framework contexts:
 * _contextoPeEconomica supplies the economic benefits, and _contexto supplies employees, process
 * actions and the reparto list. The first three lookups are single-table queries that return a
 * list, or the first match or null. CargarFiltroRepartoSXM builds one deferred query of left joins
 * and narrows it with only the filter values that are set. It runs that query once with ToList and
 * then maps each row to PEFiltroRepartoItem in memory.
 */
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using PEFiltroReparto = EvbeLio.PE.Modelo.PEFiltroReparto;
using PEFiltroRepartoItem = EvbeLio.PE.Modelo.PEFiltroRepartoItem;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD
    {
        /// <summary>
        /// Prestaciones económicas del empleado en el estado dado (SancionMoraPrc pide las cesantías pagadas).
        /// </summary>
        public List<PrestacionEconomica_MPE> ExistePrestacionEcoPaga(decimal codEmpleado, decimal codEstadoPrestacion)
        {
            // This query runs on _contextoPeEconomica, not _contexto. An employee with no benefit
            // in that state gets an empty list, because ToList never returns null.
            return _contextoPeEconomica.PrestacionEconomica_MPE
                .Where(x => x.CODEMPLEADO == codEmpleado && x.CODESTADOPRESTACION == codEstadoPrestacion)
                .ToList();
        }

        /// <summary>
        /// Datos básicos del empleado (documento, nombres); null si no existe.
        /// </summary>
        public FendaNo.Modelo.Pensionado.Empleado_MPP ObtenerDatosEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Acción del flujo de sanción por mora (PROCESOACCIONSM_TPE) para el paso, el estado de la prestación y el estado del paso; null si no hay.
        /// </summary>
        public ProcesoAccionSM_MPE SeleccionarProcesoAccion(decimal codProcesoPaso, decimal codEstadoPrestacion, decimal codEstadoPaso)
        {
            // When several actions share the same step and both states, FirstOrDefault returns
            // only one of them, and no ordering decides which.
            return _contexto.ProcesoAccionSM_MPE.FirstOrDefault(x => x.CODPROCESOPASO == codProcesoPaso
                && x.CODESTADOPRESTACION == codEstadoPrestacion && x.CODESTADOPASO == codEstadoPaso);
        }

        /// <summary>
        /// Lista del reparto de sanción por mora: solicitudes OT de tipo SancionPorMora con sus usuarios de validación documental
        /// (asignación 1) y de sustanciación (asignación 2); cada filtro filtra solo cuando viene.
        /// </summary>
        public List<PEFiltroRepartoItem> CargarFiltroRepartoSXM(PEFiltroReparto filtro)
        {
            decimal codTipoSancionMora = (decimal)EnumTipoPrestacionOT.SancionPorMora;

            // Every join is a left join (join … into, then DefaultIfEmpty), so a solicitud stays
            // in the result even when it has no employee, state, assignment or user row, and em,
            // es, a1, a2, u1 and u2 can be null. Joins also multiply rows: a solicitud with two
            // asignación 1 rows and one asignación 2 row comes out twice.
            var consulta = from p in _contexto.PrestacionOT_VPE.Where(x => x.CODTIPOPRESTACION == codTipoSancionMora)
                           join em in _contexto.Empleado_MPP on p.CODEMPLEADO equals em.CODEMPLEADO into empleados
                           from em in empleados.DefaultIfEmpty()
                           join es in _contexto.EstadoPrestacionOT_MPE on p.CODESTADOPRESTACION equals es.CODESTADOPRESTACION into estados
                           from es in estados.DefaultIfEmpty()
                           join a1 in _contexto.PresOTAsignacionDet_MPE.Where(x => x.CODASIGNACION == 1) on p.CODPRESTACION equals a1.CODPRESTACION into valDocs
                           from a1 in valDocs.DefaultIfEmpty()
                           join a2 in _contexto.PresOTAsignacionDet_MPE.Where(x => x.CODASIGNACION == 2) on p.CODPRESTACION equals a2.CODPRESTACION into sustanciaciones
                           from a2 in sustanciaciones.DefaultIfEmpty()
                           join u1 in _contexto.Usuario_MH on a1.USUARIO equals u1.USUARIO into usuarios1
                           from u1 in usuarios1.DefaultIfEmpty()
                           join u2 in _contexto.Usuario_MH on a2.USUARIO equals u2.USUARIO into usuarios2
                           from u2 in usuarios2.DefaultIfEmpty()
                           select new { p, em, es, a1, a2, u1, u2 };

            // A filter is added only for a value the caller set. With an empty filter, the query
            // returns every SancionPorMora solicitud.
            if (filtro.CodEmpleado.HasValue)
                consulta = consulta.Where(x => x.p.CODEMPLEADO == filtro.CodEmpleado.Value);
            // The user is matched against both roles, so a solicitud where that user is only the
            // document validator is still returned.
            if (!string.IsNullOrWhiteSpace(filtro.UsuarioAsignado))
                consulta = consulta.Where(x => x.a2.USUARIO == filtro.UsuarioAsignado || x.a1.USUARIO == filtro.UsuarioAsignado);
            // This compares CodTipoPrestacion with CODTIPOPRESTACIONPADRE, because
            // CODTIPOPRESTACION is already fixed to SancionPorMora by the base query.
            if (filtro.CodTipoPrestacion.HasValue)
                consulta = consulta.Where(x => x.p.CODTIPOPRESTACIONPADRE == filtro.CodTipoPrestacion.Value);
            if (filtro.CodTipoTramite.HasValue)
                consulta = consulta.Where(x => x.p.CODTIPOTRAMITE == filtro.CodTipoTramite.Value);
            if (filtro.CodEstadoPrestacion.HasValue)
                consulta = consulta.Where(x => x.p.CODESTADOPRESTACION == filtro.CodEstadoPrestacion.Value);
            if (filtro.CodTipoSolicitante.HasValue)
                consulta = consulta.Where(x => x.p.CODTIPOSOLICITANTE == filtro.CodTipoSolicitante.Value);
            // The state list filters only when it holds a nonzero code. For example, [0] adds no
            // filter, while [0, 4] keeps states 0 and 4, because the zero stays in the list passed
            // to Contains.
            if (filtro.ListaEstadoReparto != null && filtro.ListaEstadoReparto.Any(x => x != 0))
            {
                var estadosReparto = filtro.ListaEstadoReparto;
                consulta = consulta.Where(x => estadosReparto.Contains(x.p.CODESTADOPRESTACION));
            }

            // The query is materialized before the projection because the ?. operator cannot
            // appear in a LINQ expression tree. The Select after ToList therefore runs in memory,
            // and a missing employee, state, assignment or user row turns into null fields.
            return consulta.ToList().Select(x => new PEFiltroRepartoItem
            {
                CodPrestacion = x.p.CODPRESTACION,
                UsuarioAsignado = x.a2?.USUARIO,
                UsuarioValDoc = x.a1?.USUARIO,
                CodEmpleado = x.p.CODEMPLEADO,
                Nombre = x.em?.NOMBRE1,
                Nombre2 = x.em?.NOMBRE2,
                Apellido = x.em?.APELLIDO1,
                Apellido2 = x.em?.APELLIDO2,
                CodTipoSolicitante = x.p.CODTIPOSOLICITANTE,
                CodSolicitante = x.p.CODSOLICITANTE,
                Solicitante = x.p.SOLICITANTE,
                CodTipoPrestacion = x.p.CODTIPOPRESTACIONPADRE,
                TipoPrestacion = x.p.TIPOPRESTACION,
                CodTipoTramite = x.p.CODTIPOTRAMITE,
                TipoTramite = x.p.TIPOTRAMITE,
                CodEstadoPrestacion = x.p.CODESTADOPRESTACION,
                EstadoPrestacion = x.es?.ESTADOPRESTACION,
                UsuarioAsignadoInactivo = x.u2?.INACTIVO,
                UsuarioValDocInactivo = x.u1?.INACTIVO
            }).ToList();
        }
    }
}
