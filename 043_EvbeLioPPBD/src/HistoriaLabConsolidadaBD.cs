/*
 * Reads and writes an employee's consolidated labor-history records, the management entries
 * ("gestiones") attached to them, and their state and motive catalogs. Most reads and single-row
 * updates go through one long-lived context built in the constructor, while the deletions, inserts
 * and management updates open their own short-lived context and transaction. New keys are derived
 * as the current maximum plus one, so every insert reads the table before writing. The management
 * methods add a gestion row and then set the parent record's state. The bulk escalation stages
 * every change and saves it in a single call.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FiltroItem = EvbeLio.FM.Modelo.FiltroItem;
using FiltroViewModel = EvbeLio.FM.Modelo.FiltroViewModel;

namespace EvbeLio.PP.BD
{
    public class HistoriaLabConsolidadaBD : BaseBD
    {
        /// <summary>
        /// Shared context used by the selections, single-row updates, file update, list deletion
        /// and bulk escalation; it lives as long as this object and is disposed in Dispose.
        /// </summary>
        private BDContextoHistoriaLaboralConsolidada _contexto;
        /// <summary>
        /// Second context, read only by CargarValidarFiltroItem to reach certification and
        /// consolidated salary data.
        /// </summary>
        private BDContextoCertificacion _contextoExterno;

        /// <summary>
        /// Both contexts are built from the same Motor passed to the base class, so they share its
        /// connection settings and certificate.
        /// </summary>
        public HistoriaLabConsolidadaBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoHistoriaLaboralConsolidada(Motor);
            _contextoExterno = new BDContextoCertificacion(Motor);
        }

        /// <summary>
        /// When disposing is true the shared context is disposed, and the reference is cleared in
        /// every case before the base class runs its own cleanup.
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

        /// <summary>
        /// Returns every consolidated record of the employee, or an empty list when there are none.
        /// </summary>
        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        /// <summary>
        /// Eliminar la historia laboral luego del paso por la domi
        /// </summary>
        /// <param name="codEmpleado"></param>
        public void Eliminar(decimal codEmpleado)
        {
            // Both deletions run inside one transaction; if anything throws before Commit,
            // disposing the uncommitted transaction rolls back the gestiones already removed.
            using (var transaction = _contexto.Database.BeginTransaction())
            {
                // The gestiones are found through a join with their consolidated parent rows, so
                // they must be found and removed before those parents are deleted, or the join
                // would find nothing.
                var resultadoHisolab = (from hl in _contexto.HistoriaLabConsolidada_MPP
                                        join g in _contexto.GestionHistoriaLaboral_MPP on hl.CODHISTORIALABCONSOLIDADA equals g.CODHISTORIALABCONSOLIDADA
                                        where hl.CODEMPLEADO == codEmpleado
                                        select g).ToList();

                if (resultadoHisolab != null && resultadoHisolab.Any())
                {
                    _contexto.GestionHistoriaLaboral_MPP.RemoveRange(resultadoHisolab);
                    _contexto.SaveChanges();
                }

                // Child gestiones are saved as removed first, then the employee's consolidated
                // rows are removed in a second save within the same transaction.
                var resultado = _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
                if (resultado != null && resultado.Any())
                {
                    _contexto.HistoriaLabConsolidada_MPP.RemoveRange(resultado);
                    _contexto.SaveChanges();
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Eliminar la historia laboral luego del paso por la domi
        /// </summary>
        /// <param name="codEmpleado"></param>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            using (var contexto = new BDContextoHistoriaConsolidada(Motor))
            using (var transaction = contexto.Database.BeginTransaction())
            {
                // A null or empty exclusion list is treated the same way, deleting every gestion
                // and consolidated row of the employee.
                if (estadosExcluir != null && estadosExcluir.Any())
                {
                    // Gestiones are selected by their parent's state, so gestiones of records
                    // whose state is excluded survive. Example: with exclusions {4} and records A
                    // (state 4) and B (state 2), only B's gestiones are taken here.
                    var resultadoHisolab = (from hl in contexto.HistoriaLabConsolidada_MPP
                                            join g in contexto.GestionHistoriaLaboral_MPP on hl.CODHISTORIALABCONSOLIDADA equals g.CODHISTORIALABCONSOLIDADA
                                            where hl.CODEMPLEADO == codEmpleado && !estadosExcluir.Contains(hl.CODESTADOHISTORIALAB)
                                            select g).ToList();

                    if (resultadoHisolab != null && resultadoHisolab.Any())
                    {
                        contexto.GestionHistoriaLaboral_MPP.RemoveRange(resultadoHisolab);
                        contexto.SaveChangesNoAudit();
                    }
                }
                else
                {
                    var resultadoHisolab = (from hl in contexto.HistoriaLabConsolidada_MPP
                                            join g in contexto.GestionHistoriaLaboral_MPP on hl.CODHISTORIALABCONSOLIDADA equals g.CODHISTORIALABCONSOLIDADA
                                            where hl.CODEMPLEADO == codEmpleado
                                            select g).ToList();

                    if (resultadoHisolab != null && resultadoHisolab.Any())
                    {
                        contexto.GestionHistoriaLaboral_MPP.RemoveRange(resultadoHisolab);
                        contexto.SaveChangesNoAudit();
                    }
                }
                
                // The same exclusion rule is applied to the consolidated rows, so in the example
                // above A is kept and only B is deleted, matching the gestiones removed earlier.
                var resultado = contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado);
                if (estadosExcluir != null && estadosExcluir.Any())
                {
                    resultado = resultado.Where(x => !estadosExcluir.Contains(x.CODESTADOHISTORIALAB));
                }
                List<HistoriaLabConsolidada_MPP> lista = resultado.ToList();
                if (lista != null && lista.Any())
                {
                    contexto.HistoriaLabConsolidada_MPP.RemoveRange(lista);
                    contexto.SaveChangesNoAudit();
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Uses its own context and saves right away, independent of any pending changes on the
        /// shared context.
        /// </summary>
        public void Insertar(HistoriaLabConsolidada_MPP modelo)
        {
            using (var contexto = new BDContextoHistoriaConsolidada(Motor))
            {
                decimal valor = 0;
                // The emptiness check is needed because Max over an empty set of a non-nullable
                // decimal throws; an empty table yields key 1, and a table whose highest key is 57
                // yields 58.
                if (contexto.HistoriaLabConsolidada_MPP.Any())
                    valor = contexto.HistoriaLabConsolidada_MPP.Max(x => x.CODHISTORIALABCONSOLIDADA);

                modelo.CODHISTORIALABCONSOLIDADA = valor + 1;

                // Creation and modification stamps are filled identically from the certificate's
                // user and entity, so a new row starts as if it were last modified at creation.
                modelo.FECHACREACION = DateTime.Now;
                modelo.USUARIOCREACION = Motor.Certificado.Usuario;
                modelo.CODCONEXIONCREACION = Motor.Certificado.Entidad;
                modelo.FECHAMODIFICACION = DateTime.Now;
                modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                modelo.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;


                contexto.HistoriaLabConsolidada_MPP.Add(modelo);
                contexto.SaveChangesNoAudit();
            }
        }

        /// <summary>
        /// Actualiza la historia laboral
        /// </summary>
        /// <param name="modelo"></param>
        public void Actualizar(HistoriaLaboral_MPP modelo, decimal codHistoriaLabConsolidada)
        {
            var entidad = Seleccionar(codHistoriaLabConsolidada);

            entidad.CODENTIDAD = modelo.CODENTIDAD;
            // GetValueOrDefault turns missing nullable values into 0 for the non-nullable columns,
            // so an absent employee, link, novelty, salary or absence count is stored as 0.
            entidad.CODEMPLEADO = modelo.CODEMPLEADO.GetValueOrDefault();
            entidad.NUMVINCULACION = modelo.NUMVINCULACION.GetValueOrDefault();
            entidad.VINCULACIONDET = modelo.VINCULACIONDET.GetValueOrDefault();
            entidad.ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION;
            entidad.CODNOVEDAD = modelo.CODNOVEDAD.GetValueOrDefault();
            entidad.NOVEDAD = modelo.NOVEDAD;
            // A missing start date is stored as 1 January 1900 rather than left empty.
            entidad.FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1);
            entidad.FECHAFIN = modelo.FECHAFIN;
            entidad.BASICO = modelo.BASICO.GetValueOrDefault();
            entidad.BASICOENCARGO = modelo.BASICOENCARGO;
            entidad.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
            entidad.ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO;
            entidad.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
            entidad.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
            entidad.POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO;
            entidad.POSESIONNUMERO = modelo.POSESIONNUMERO;
            entidad.POSESIONFECHA = modelo.POSESIONFECHA;
            entidad.DIASAUSENCIAS = modelo.DIASAUSENCIAS.GetValueOrDefault();
            entidad.FECHAMODIFICACION = DateTime.Now;
            entidad.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            entidad.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Seleccionar la historia laboral
        /// </summary>
        /// <param name="codHistoriaLaboral"></param>
        /// <returns></returns>
        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLaboral)
        {
            return _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(h => h.CODHISTORIALABCONSOLIDADA == codHistoriaLaboral);
        }

        /// <summary>
        /// Returns null when the record exists but belongs to another employee, which lets callers
        /// check ownership and fetch in one query.
        /// </summary>
        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLaboral, decimal codEmpleado)
        {
            return _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(h => h.CODHISTORIALABCONSOLIDADA == codHistoriaLaboral && h.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Actualizae el estado de la historia laboral
        /// </summary>
        /// <param name="codHistoriaLabConsolidada"></param>
        /// <param name="codEstadoHistoriaLab"></param>
        public void ActualizarEstado(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab)
        {
            // Does nothing when the key is not found; otherwise it sets the new state, stamps the
            // modifier and saves.
            var entidad = _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);

            if (entidad != null)
            {
                entidad.CODESTADOHISTORIALAB = codEstadoHistoriaLab;
                entidad.FECHAMODIFICACION = DateTime.Now;
                entidad.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                entidad.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Seleccionar los motivos por estado de historia laboral
        /// </summary>
        /// <param name="codEstadoHistoriaLab"></param>
        /// <returns></returns>
        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaLab)
        {
            // Motives are linked to states through the MotivoEstadoHistoriaLab table, so only
            // motives mapped to the given state are returned; a state with no mappings gives an
            // empty list.
            return (from me in _contexto.MotivoEstadoHistoriaLab_MPP
                    join m in _contexto.MotivoHistoriaLab_MPP on me.CODMOTIVOHISTORIALAB equals m.CODMOTIVOHISTORIALAB
                    where me.CODESTADOHISTORIALAB == codEstadoHistoriaLab
                    select m).ToList();
        }

        /// <summary>
        /// Builds up to 200 employee entries for a filter. An employee qualifies with a
        /// certification in state code 1 and at least one labor or salary consolidated record of
        /// the given entity in state code 4.
        /// </summary>
        public List<FiltroItem> CargarValidarFiltroItem(decimal codEntidad, FiltroViewModel filtro)
        {
            // Starts from certifications with state code 1 and narrows them to a single employee
            // only when the filter carries one.
            var resultado = _contextoExterno.Certificacion_MPP.Where(ce => ce.CODESTADOCERTIFICACION == 1);

            if (filtro.CodEmpleado.HasValue)
                resultado = resultado.Where(ce => ce.CODEMPLEADO == filtro.CodEmpleado.Value);

            // Employee codes with a labor record in state code 4 for the entity; the next query
            // does the same for salary records.
            var resultado2 = _contextoExterno.HistoriaLabConsolidada_MPP
                .Where(h => h.CODENTIDAD == codEntidad && h.CODESTADOHISTORIALAB == 4)
                .Select(h => h.CODEMPLEADO);

            var resultado3 = _contextoExterno.HistoriaSalConsolidada_MPP
                .Where(h => h.CODENTIDAD == codEntidad && h.CODESTADOHISTORIASAL == 4)
                .Select(h => h.CODEMPLEADO);

            // Union removes duplicates, so an employee with both labor and salary records in that
            // state appears once in this set.
            var resultadoUnion = resultado2.Union(resultado3);

            // Each certification is joined to its employee row to build the display name as given
            // names, a space and surnames, then kept only if its employee is in the union. An
            // employee with several certifications or certification-employee rows produces one
            // entry per match.
            var listaLimite = resultado.Join(_contextoExterno.CertificacionEmpleado_MPP,
                                ce => ce.CODCERTIFICACION,
                                e => e.CODCERTIFICACION,
                                (ce, e) => new { ce, e }
                            ).Join(resultadoUnion,
                                h => h.ce.CODEMPLEADO,
                                h => h,
                                (h, codEmpleado) => new FiltroItem()
                                {
                                    CodEmpleado = h.ce.CODEMPLEADO,
                                    Empleado = h.e.NOMBRES + " " + h.e.APELLIDOS
                                });

            // Take is applied without an ordering, so which 200 entries come back depends on the
            // database's row order.
            var list = listaLimite.Take(200).ToList();

            return list;
        }

        /// <summary>
        /// Actualiza el archivo de soporte de la gestión de la historia laboral
        /// </summary>
        /// <param name="codGestionHistoriaLabConsolidada"></param>
        /// <param name="ruta"></param>
        /// <param name="nombreActual"></param>
        /// <param name="nuevoNombre"></param>
        public void ActualizarGestionArchivo(decimal codGestionHistoriaLabConsolidada, string ruta, string nombreActual, string nuevoNombre)
        {
            var gestion = SeleccionGestionHistoriaLabConsolidada(codGestionHistoriaLabConsolidada);
            gestion.NOMBREARCHIVO = nuevoNombre;
            gestion.NOMBREARCHIVOORIGINAL = nombreActual;
            gestion.RUTA = ruta;

            _contexto.SaveChanges();
        }

        /// <summary>
        /// Las gestiones de un consolidado de la historia laboral, la más reciente primero, con la entidad y el motivo en
        /// texto (017 HistoriaLabConsolidadaPrc), como HistoriaSalConsolidadaBD.SeleccionarGestionHistoriaSalConsolidada.
        /// </summary>
        public List<GestionarHistoriaLabItem> SeleccionarGestionHistoriaLabConsolidada(decimal codHistoriaLabConsolidada)
        {
            // The left join keeps gestiones whose entity has no match, with the entity text then
            // null; rows are ordered newest first by their date.
            var lista = (from g in _contexto.GestionHistoriaLaboral_MPP
                         join e in _contexto.Entidad_MH on g.CODENTIDAD equals e.CODENTIDAD into entidades
                         from e in entidades.DefaultIfEmpty()
                         where g.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada
                         orderby g.FECHA descending
                         select new { g, e.ENTIDAD }).ToList();
            // Each distinct motive code is looked up once with a parameterized SQL query, so five
            // gestiones using codes 1, 1, 3, 3 and 3 need two queries; a code with no matching row
            // maps to null.
            var motivos = new Dictionary<decimal, string>();
            foreach (var codMotivo in lista.Select(x => x.g.CODMOTIVOHISTORIALAB).Distinct())
            {
                List<object> parametros = new List<object>();
                string sql = "SELECT MOTIVOHISTORIALAB FROM MOTIVOHISTORIALAB_TPP WHERE CODMOTIVOHISTORIALAB = " + Motor.CrearParamEF(parametros, codMotivo);
                motivos[codMotivo] = _contexto.Database.SqlQuery<string>(sql, parametros.ToArray()).FirstOrDefault();
            }
            // Every motive code in the list was added as a key above, so this dictionary lookup
            // cannot miss.
            return lista.Select(x => new GestionarHistoriaLabItem
            {
                CodGestionHistoriaLab = x.g.CODGESTIONHISTORIALABORAL,
                CodHistoriaLabConsolidada = x.g.CODHISTORIALABCONSOLIDADA,
                Entidad = x.ENTIDAD,
                MotivoHistoriaLab = motivos[x.g.CODMOTIVOHISTORIALAB],
                Observaciones = x.g.OBSERVACIONES,
                Fecha = x.g.FECHA,
                NombreArchivo = x.g.NOMBREARCHIVO,
                NombreArhivoOriginal = x.g.NOMBREARCHIVOORIGINAL,
                Ruta = x.g.RUTA
            }).ToList();
        }

        /// <summary>
        /// Returns null when no gestion has the given key.
        /// </summary>
        public GestionHistoriaLaboral_MPP SeleccionGestionHistoriaLabConsolidada(decimal codGestionHistoriaLabConsolidada)
        {
            return _contexto.GestionHistoriaLaboral_MPP.FirstOrDefault(x => x.CODGESTIONHISTORIALABORAL == codGestionHistoriaLabConsolidada);
        }

        /// <summary>
        /// Despite the name, returns the consolidated parent of the gestion, and only when it
        /// belongs to the employee; otherwise null.
        /// </summary>
        public HistoriaLabConsolidada_MPP SeleccionGestionHistoriaLabConsolidada(decimal codGestionHistoriaLabConsolidada, decimal codEmpleado)
        {
            return (from g in _contexto.GestionHistoriaLaboral_MPP
                    join h in _contexto.HistoriaLabConsolidada_MPP on g.CODHISTORIALABCONSOLIDADA equals h.CODHISTORIALABCONSOLIDADA
                    where g.CODGESTIONHISTORIALABORAL == codGestionHistoriaLabConsolidada && h.CODEMPLEADO == codEmpleado
                    select h).FirstOrDefault();
        }

        /// <summary>
        /// Runs on its own context and transaction, so the new gestion and the state change commit
        /// together or not at all, and the change does not touch the shared context.
        /// </summary>
        public GestionHistoriaLaboral_MPP ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion, decimal codEntidad)
        {
            using (var contexto = new BDContextoHistoriaLaboralConsolidada(Motor))
            using (var transaction = contexto.Database.BeginTransaction())
            {
                GestionHistoriaLaboral_MPP gestion = null;

                // With that observation value no gestion is created and the method returns null,
                // but the parent's state is still updated below.
                if (observacion != "GESAUTNA")
                {
                    gestion = new GestionHistoriaLaboral_MPP()
                    {
                        CODHISTORIALABCONSOLIDADA = codHistoriaLabConsolidada,
                        CODMOTIVOHISTORIALAB = codMotivoHistoriaLab,
                        CODENTIDAD = codEntidad,
                        USUARIO = Motor.Certificado.Usuario,
                        OBSERVACIONES = observacion,
                        FECHA = DateTime.Now
                    };

                    decimal valor = 0;
                    // Key is the highest existing gestion key plus one through the prefix
                    // increment, for example 120 becomes 121, or 1 on an empty table.
                    if (contexto.GestionHistoriaLaboral_MPP.Any())
                        valor = contexto.GestionHistoriaLaboral_MPP.Max(x => x.CODGESTIONHISTORIALABORAL);

                    gestion.CODGESTIONHISTORIALABORAL = ++valor;

                    contexto.GestionHistoriaLaboral_MPP.Add(gestion);
                    contexto.SaveChanges();
                }
                // The state update is skipped silently when the consolidated record is missing,
                // but the transaction still commits the gestion, if one was added.
                var entidad = contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);
                if (entidad != null)
                {
                    entidad.CODESTADOHISTORIALAB = codEstadoHistoriaLab;
                    entidad.FECHAMODIFICACION = DateTime.Now;
                    entidad.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                    entidad.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
                    contexto.SaveChanges();
                }
                transaction.Commit();

                return gestion;
            }
        }

        /// <summary>
        /// Same flow as the overload above, except the user and connection entity come from the
        /// arguments instead of the certificate.
        /// </summary>
        public GestionHistoriaLaboral_MPP ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion, decimal codEntidad, string usuario, string entidad)
        {
            using (var contexto = new BDContextoHistoriaLaboralConsolidada(Motor))
            using (var transaction = contexto.Database.BeginTransaction())
            {
                GestionHistoriaLaboral_MPP gestion = null;

                if (observacion != "GESAUTNA")
                {
                    gestion = new GestionHistoriaLaboral_MPP()
                    {
                        CODHISTORIALABCONSOLIDADA = codHistoriaLabConsolidada,
                        CODMOTIVOHISTORIALAB = codMotivoHistoriaLab,
                        CODENTIDAD = codEntidad,
                        USUARIO = usuario,
                        OBSERVACIONES = observacion,
                        FECHA = DateTime.Now
                    };

                    decimal valor = 0;
                    if (contexto.GestionHistoriaLaboral_MPP.Any())
                        valor = contexto.GestionHistoriaLaboral_MPP.Max(x => x.CODGESTIONHISTORIALABORAL);

                    gestion.CODGESTIONHISTORIALABORAL = ++valor;

                    contexto.GestionHistoriaLaboral_MPP.Add(gestion);
                    contexto.SaveChanges();
                }
                var historia = contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);
                if (historia != null)
                {
                    historia.CODESTADOHISTORIALAB = codEstadoHistoriaLab;
                    historia.FECHAMODIFICACION = DateTime.Now;
                    // The caller's user and entity strings replace the certificate values in the
                    // modification stamps of the parent record.
                    historia.USUARIOMODIFICACION = usuario;
                    historia.CODCONEXIONMODIFICACION = entidad;
                    contexto.SaveChanges();
                }
                transaction.Commit();

                return gestion;
            }
        }

        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _contexto.EstadoHistoriaLab_MPP.ToList();
        }

        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista()
        {
            return _contexto.MotivoHistoriaLab_MPP.ToList();
        }

        public void Eliminar(List<decimal> codHistoriaLabConsolidadaLista)
        {
            var resultado = _contexto.HistoriaLabConsolidada_MPP.Where(x => codHistoriaLabConsolidadaLista.Contains(x.CODHISTORIALABCONSOLIDADA));
            if (resultado != null && resultado.Any())
            {
                _contexto.HistoriaLabConsolidada_MPP.RemoveRange(resultado);
                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// Moves an employee's consolidated records in one entity to state code 4, adding one
        /// gestion with motive code 3 per record, all saved in a single call.
        /// </summary>
        public void EscalarHistorialLaboralMasivo(decimal codEmpleado, decimal codEntidad, string observaciones, decimal codEntidadActual)
        {
            // Records already in state code 4, 2 or 3 are left out, so they are neither updated
            // nor given a gestion.
            var filtroEstado = new List<decimal>() { 4, 2, 3 };
            List<HistoriaLabConsolidada_MPP> listaHistoria = _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODENTIDAD == codEntidad && !filtroEstado.Contains(x.CODESTADOHISTORIALAB)).ToList();
            // With nothing to escalate the method throws before any change is staged, so nothing
            // is saved.
            if (listaHistoria.Count == 0)
                throw new ApplicationException("No se encontraron registros para escalar en la entidad seleccionada");

            // The gestion keys continue from the value returned here, each new gestion taking the
            // next number; if it returns 50 and three records are found, the gestiones get 51, 52
            // and 53.
            decimal valorGestion = ObtenerConsecutivo<GestionHistoriaLaboral_MPP>(_contexto, c => c.CODGESTIONHISTORIALABORAL, true);
            foreach (var item in listaHistoria)
            {
                item.CODESTADOHISTORIALAB = 4;
                item.FECHAMODIFICACION = DateTime.Now;
                item.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                var gestion = new GestionHistoriaLaboral_MPP()
                {
                    CODGESTIONHISTORIALABORAL = ++valorGestion,
                    CODENTIDAD = codEntidadActual,
                    USUARIO = Motor.Certificado.Usuario,
                    CODMOTIVOHISTORIALAB = 3,
                    CODHISTORIALABCONSOLIDADA = item.CODHISTORIALABCONSOLIDADA,
                    FECHA = DateTime.Now,
                    OBSERVACIONES = observaciones
                };

                _contexto.GestionHistoriaLaboral_MPP.Add(gestion);
            }

            // The state changes and all new gestiones are written by this single save, so the loop
            // itself touches the database only through the queries already run.
            _contexto.SaveChanges();

        }
    }
}
