/*
 * Lists the certifications of one document number, each with its reason, state and the step of its
 * last process. Three queries run first: the certifications, their process rows and the whole step
 * table. Each result item is then assembled in memory from those lists.
 */
using System.Collections.Generic;
using System.Linq;
using FendaNo.Modelo.PP.TO;

namespace FendaNo.BD.PP.TO
{
    public partial class ProcesoCertificacionBD_TO
    {
        /// <summary>
        /// Certificaciones del documento (del motivo, si se da), las más recientes primero, con su último paso (lógica de su
        /// homónima de EvbeLio.PP.BD.ProcesoCertificacionBD).
        /// </summary>
        public List<ProcesoCertificacion_TO> CargarProcesoCertificacionFiltro(decimal? codMotivoCertificacion, string numeroDocumento)
        {
            // Employee, reason and state are inner joins, so a certification lacking any of them
            // is omitted. A certification with two employee rows for this document appears twice.
            // A null reason returns every reason.
            var consulta = from c in _ceContexto.Certificacion_MPP
                           join ce in _ceContexto.CertificacionEmpleado_MPP on c.CODCERTIFICACION equals ce.CODCERTIFICACION
                           join m in _ceContexto.MotivoCertificacion_MPP on c.CODMOTIVOCERTIFICACION equals m.CODMOTIVOCERTIFICACION
                           join e in _ceContexto.EstadoCertificacion_MPP on c.CODESTADOCERTIFICACION equals e.CODESTADOCERTIFICACION
                           where ce.NUMERODOCUMENTO == numeroDocumento && (codMotivoCertificacion == null || c.CODMOTIVOCERTIFICACION == codMotivoCertificacion)
                           orderby c.FECHACREACION descending
                           select new { c, ce, m, e };

            var lista = consulta.ToList();
            var codigos = lista.Select(x => x.c.CODCERTIFICACION).ToList();
            // The certification codes go to the database as an IN list, so all process rows are
            // fetched in one query instead of one per certification.
            var procesos = _ceContexto.ProcesoCertificacion_MPP.Where(p => codigos.Contains(p.CODCERTIFICACION)).ToList();
            // The whole step table is read once, and steps are then matched in memory.
            var pasos = _ceContexto.ProcesoPasoCert_MPP.ToList();

            return lista.Select(x =>
            {
                // "Last" means the highest process code, not the newest date. A certification
                // without processes gets `CodProcesoCertificacion` 0 and a null `ProcesoPasoCert`.
                var ultimo = procesos.Where(p => p.CODCERTIFICACION == x.c.CODCERTIFICACION).OrderByDescending(p => p.CODPROCESOCERTIFICACION).FirstOrDefault();
                // When the last process points to a step code with no row, `paso` is null and so
                // is `ProcesoPasoCert`.
                var paso = ultimo == null ? null : pasos.FirstOrDefault(pp => pp.CODPROCESOPASOCERT == ultimo.CODPROCESOPASOCERT);
                return new ProcesoCertificacion_TO
                {
                    CodCertificacion = x.c.CODCERTIFICACION,
                    MotivoCertificacion = x.m.MOTIVOCERTIFICACION,
                    EstadoCertificacion = x.e.ESTADOCERTIFICACION,
                    CodEstadoCertificacion = x.c.CODESTADOCERTIFICACION,
                    Fecha = x.c.FECHACREACION,
                    NumeroDocumento = x.ce.NUMERODOCUMENTO,
                    CodProcesoCertificacion = ultimo != null ? ultimo.CODPROCESOCERTIFICACION : 0,
                    CargarHistoria = x.c.CARGARHISTORIA,
                    RadicadoPorOficio = x.c.RADICADOPOROFICIO,
                    RadicadoPorOficioNit = x.c.RADICADOPOROFICIONIT,
                    ProcesoPasoCert = paso == null ? null : new ProcesoPasoCert_TO
                    {
                        CodProcesoPasoCert = paso.CODPROCESOPASOCERT,
                        Descripcion = paso.DESCRIPCION,
                        CodResponsableCert = paso.CODRESPONSABLECERT,
                        Orden = paso.ORDEN
                    }
                };
            }).ToList();
        }
    }
}
