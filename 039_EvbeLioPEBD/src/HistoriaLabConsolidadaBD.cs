/*
 * Data access for consolidated work-history records (HistoriaLabConsolidada_MPP) and their state,
 * reason and management tables, run through Entity Framework contexts built from the Motor passed
 * in. Most methods share one long-lived context held in _contexto, so the entities that
 * Seleccionar loads stay tracked and Actualizar can save them with a single SaveChanges.
 * ActualizarGestion instead opens its own context and transaction. New keys are computed in code
 * as the current maximum plus one. Audit fields come from Motor.Certificado.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using LinqKit;
using LinqKit.Core;
using EvbeLio.PP.Modelo;

namespace EvbeLio.PE.BD
{
    public class HistoriaLabConsolidadaBD : BaseBD
    {
        /// <summary>
        /// Context shared by every method except ActualizarGestion; it is created in the
        /// constructor and released in Dispose.
        /// </summary>
        private HistoriaLabConsolidadaContexto _contexto;

        public HistoriaLabConsolidadaBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new HistoriaLabConsolidadaContexto(Motor);
        }


        protected override void Dispose(bool disposing)
        {
            // The context is disposed only on explicit disposal, but the field is cleared in both
            // cases, so any later call on this instance hits a null context.
            if (disposing)
            {
                _contexto.Dispose();
            }
            this._contexto = null;
            base.Dispose(disposing);
        }
        public HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLabConsolidada)
        {
            // Returns null when no row has the code.
            return _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada); ;
        }

        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, DateTime? fechaDesde = null)
        {
            // With fechaDesde, a record is kept if it ends after that date; an open record (null
            // FECHAFIN) counts as ending now. For example, with fechaDesde on 1 March, a record
            // ending 28 February is dropped, while an open record is kept as long as the current
            // time is later than 1 March.
            return _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado &&
                    (!fechaDesde.HasValue || (x.FECHAFIN ?? DateTime.Now) > fechaDesde.Value)).ToList();
        }

        public List<HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado, decimal codEntidad)
        {
            return _contexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado && x.CODENTIDAD == codEntidad).ToList();
        }

        public void Insertar(HistoriaLabConsolidada_MPP modelo)
        {
            // The key is the table maximum plus one. An empty table gives 0 + 1 = 1, and a maximum
            // of 41 gives 42.
            decimal codigo = default(decimal);
            if (_contexto.HistoriaLabConsolidada_MPP.Any())
                codigo = _contexto.HistoriaLabConsolidada_MPP.Max(x => x.CODHISTORIALABCONSOLIDADA);
            modelo.CODHISTORIALABCONSOLIDADA = codigo + 1m;
            // Creation and modification audit fields start with the same time, user and
            // connection.
            modelo.FECHACREACION = DateTime.Now;
            modelo.USUARIOCREACION = Motor.Certificado.Usuario;
            modelo.CODCONEXIONCREACION = Motor.Certificado.Entidad;
            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            modelo.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
            this._contexto.HistoriaLabConsolidada_MPP.Add(modelo);
            this._contexto.SaveChanges();
        }

        /// <summary>
        /// Copies the editable fields from modelo onto the tracked row for
        /// codHistoriaLabConsolidada, then saves. The creation audit fields and the row's own key
        /// stay as they were.
        /// </summary>
        public void Actualizar(HistoriaLabConsolidada_MPP modelo, decimal codHistoriaLabConsolidada)
        {
            // Loaded through _contexto, so the changes below are tracked and SaveChanges writes
            // them.
            var historiaLabConsolidada = Seleccionar(codHistoriaLabConsolidada);
            historiaLabConsolidada.CODENTIDAD = modelo.CODENTIDAD;
            historiaLabConsolidada.CODEMPLEADO = modelo.CODEMPLEADO;
            historiaLabConsolidada.NUMVINCULACION = modelo.NUMVINCULACION;
            historiaLabConsolidada.VINCULACIONDET = modelo.VINCULACIONDET;
            historiaLabConsolidada.ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION;
            // The state is set to 6 whatever modelo carries.
            historiaLabConsolidada.CODESTADOHISTORIALAB = 6m;
            historiaLabConsolidada.CODNOVEDAD = modelo.CODNOVEDAD;
            historiaLabConsolidada.NOVEDAD = modelo.NOVEDAD;
            historiaLabConsolidada.FECHAINI = modelo.FECHAINI;
            historiaLabConsolidada.FECHAFIN = modelo.FECHAFIN;
            historiaLabConsolidada.BASICO = modelo.BASICO;
            historiaLabConsolidada.BASICOENCARGO = modelo.BASICOENCARGO;
            historiaLabConsolidada.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
            historiaLabConsolidada.ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO;
            historiaLabConsolidada.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
            historiaLabConsolidada.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
            historiaLabConsolidada.POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO;
            historiaLabConsolidada.POSESIONNUMERO = modelo.POSESIONNUMERO;
            historiaLabConsolidada.POSESIONFECHA = modelo.POSESIONFECHA;
            historiaLabConsolidada.DIASAUSENCIAS = modelo.DIASAUSENCIAS;
            
            historiaLabConsolidada.FECHAMODIFICACION = DateTime.Now;
            historiaLabConsolidada.USUARIOMODIFICACION = Motor.Certificado.Usuario;
            historiaLabConsolidada.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
            _contexto.SaveChanges();
        }

        public List<EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _contexto.EstadoHistoriaLab_MPP.ToList();
        }

        public void Eliminar(decimal codEntidad, decimal numVinculacion, decimal vinculacionDet)
        {
            // Only the first row matching entity, vinculación and detail is removed; if none
            // matches, nothing is saved.
            var entidad = _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODENTIDAD == codEntidad &&
                                                                            x.NUMVINCULACION == numVinculacion &&
                                                                            x.VINCULACIONDET == vinculacionDet);
            if (entidad != null)
            {
                _contexto.HistoriaLabConsolidada_MPP.Remove(entidad);
                _contexto.SaveChanges();
            }
        }

        public void Eliminar(List<decimal> codHistoriaLabConsolidadaLista)
        {
            // Contains becomes a SQL IN over the given codes. An empty list matches no rows, so
            // nothing is removed or saved.
            var list = _contexto.HistoriaLabConsolidada_MPP.Where(x => codHistoriaLabConsolidadaLista.Contains(x.CODHISTORIALABCONSOLIDADA));
            if(list != null && list.Any())
            {
                _contexto.HistoriaLabConsolidada_MPP.RemoveRange(list);
                _contexto.SaveChanges();
            }
        }

        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista()
        {
            return _contexto.MotivoHistoriaLab_MPP.ToList();
        }

        public List<MotivoHistoriaLab_MPP> SeleccionarMotivoLista(decimal codEstadoHistoriaLab)
        {
            // Reasons allowed for a state: the mapping table MotivoEstadoHistoriaLab_MPP is joined
            // to the reason catalog on the reason code and filtered by state.
            return _contexto.MotivoEstadoHistoriaLab_MPP.Join(_contexto.MotivoHistoriaLab_MPP, me => me.CODMOTIVOHISTORIALAB, m => m.CODMOTIVOHISTORIALAB, (me, m) => new { me, m })
                .Where(h => h.me.CODESTADOHISTORIALAB == codEstadoHistoriaLab)
                .Select(h => h.m).ToList();
        }

        /// <summary>
        /// Records a management entry for a history row and moves the row to codEstadoHistoriaLab,
        /// with both writes inside one transaction on a separate context. If anything throws before
        /// Commit, disposing the transaction rolls back both. If the history row does not exist,
        /// the management entry is still inserted and committed.
        /// </summary>
        public void ActualizarGestion(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab, decimal codMotivoHistoriaLab, string observacion, decimal codEntidad)
        {
            using (var db = new HistoriaLabConsolidadaContexto(Motor))
            {
                using (var contextTransaction = db.Database.BeginTransaction())
                {
                    var gestion = new GestionHistoriaLaboral_MPP
                    {
                        CODHISTORIALABCONSOLIDADA = codHistoriaLabConsolidada,
                        CODMOTIVOHISTORIALAB = codMotivoHistoriaLab,
                        CODENTIDAD = codEntidad,
                        USUARIO = Motor.Certificado.Usuario,
                        OBSERVACIONES = observacion, 
                        FECHA = DateTime.Now
                    };
                    decimal codigo = default(decimal);
                    if (db.GestionHistoriaLaboral_MPP.Any())
                        codigo = db.GestionHistoriaLaboral_MPP.Max(x => x.CODGESTIONHISTORIALABORAL);
                    // Pre-increment gives maximum plus one, for example 0 → 1 on an empty table.
                    gestion.CODGESTIONHISTORIALABORAL = ++codigo;
                    db.GestionHistoriaLaboral_MPP.Add(gestion);
                    db.SaveChanges();
                    
                    // Read through db rather than _contexto, so the change is covered by this
                    // transaction.
                    var historiaLabConsolidada = db.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);
                    if (historiaLabConsolidada != null)
                    {
                        historiaLabConsolidada.CODESTADOHISTORIALAB = codEstadoHistoriaLab;
                        historiaLabConsolidada.FECHAMODIFICACION = DateTime.Now;
                        historiaLabConsolidada.USUARIOMODIFICACION = Motor.Certificado.Usuario;
                        historiaLabConsolidada.CODCONEXIONMODIFICACION = Motor.Certificado.Entidad;
                        db.SaveChanges();
                    }

                    contextTransaction.Commit();
                }
            }
        }

        public EmpleadoBasico_M SeleccionarEmpleado(decimal codEmpleado)
        {
            return _contexto.EmpleadoBasico_M.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        /// <summary>
        /// Employees of codEntidad who have history rows in state 4, optionally narrowed by
        /// employee code and by words of the employee name.
        /// </summary>
        public List<ValidarCertificadoFiltroItem> CargarValidarFiltroItem(decimal codEntidad, ValidarCertificadoFiltroViewModel modeloFiltro)
        {
            IQueryable<EmpleadoBasico_M> listaEmpleados = _contexto.EmpleadoBasico_M;
            if (!string.IsNullOrWhiteSpace(modeloFiltro.Empleado?.Trim()))
            {
                var predicate = LinqKit.PredicateBuilder.New<EmpleadoBasico_M>();
                // The filter text is upper-cased and split on single spaces. For "ana  perez" this
                // gives "ANA", "" and "PEREZ"; the empty piece is skipped, and the name must
                // contain both ANA and PEREZ.
                string[] words = modeloFiltro.Empleado.ToUpperInvariant().Split(' ');
                foreach (string palabra in words.Where(x => !string.IsNullOrWhiteSpace(x)))
                {
                    // Each clause captures its own palabra, and the clauses are ANDed, so every
                    // word must appear.
                    predicate = predicate.And(p => p.EMPLEADO.Contains(palabra));
                }
                // AsExpandable lets the LinqKit predicate be expanded into an expression Entity
                // Framework can translate.
                listaEmpleados = _contexto.EmpleadoBasico_M.AsExpandable().Where(predicate);
            }

            var query = _contexto.HistoriaLabConsolidada_MPP.Join(listaEmpleados, 
                                hl => hl.CODEMPLEADO,
                                e => e.CODEMPLEADO,
                                (hl, e) => new { hl, e })
                            .Where(h => h.hl.CODENTIDAD == codEntidad && h.hl.CODESTADOHISTORIALAB == 4m
                            && (!modeloFiltro.CodEmpleado.HasValue || h.hl.CODEMPLEADO == modeloFiltro.CodEmpleado.Value)
                    )
                    .Select(h => new ValidarCertificadoFiltroItem
                    {
                        CodEntidad = h.hl.CODENTIDAD,
                        CodEmpleado = h.e.CODEMPLEADO,
                        Empleado = h.e.EMPLEADO
                    });
            // An employee with several qualifying history rows would appear once per row; Distinct
            // reduces this to one item per employee and entity.
            return query.Distinct().ToList();
        }

        /// <summary>
        /// Gestiones de un registro de historia laboral consolidada, la más reciente primero, con la entidad y el motivo
        /// </summary>
        public List<GestionarHistoriaLabItem> SeleccionarGestionHistoriaLabConsolidada(decimal codHistoriaLabConsolidada)
        {
            var parametros = new List<object>();
            // The column aliases match the property names of GestionarHistoriaLabItem so SqlQuery
            // can fill it. The INNER JOIN adds the history row's current state to each entry, and
            // the LEFT JOINs keep entries with no entity or reason, leaving those columns null.
            string consulta = @"SELECT G.CODGESTIONHISTORIALABORAL CodGestionHistoriaLab, G.CODHISTORIALABCONSOLIDADA CodHistoriaLabConsolidada
                , E.ENTIDAD Entidad, M.MOTIVOHISTORIALAB MotivoHistoriaLab, G.OBSERVACIONES Observaciones, G.FECHA Fecha
                , G.NOMBREARCHIVO NombreArchivo, G.NOMBREARCHIVOORIGINAL NombreArhivoOriginal, G.RUTA Ruta, H.CODESTADOHISTORIALAB Estado
                FROM GESTIONHISTORIALAB_TPP G
                INNER JOIN HISTORIALABCONSOLIDADA_TPP H ON H.CODHISTORIALABCONSOLIDADA = G.CODHISTORIALABCONSOLIDADA
                LEFT JOIN ENTIDAD_TH E ON E.CODENTIDAD = G.CODENTIDAD
                LEFT JOIN MOTIVOHISTORIALAB_TPP M ON M.CODMOTIVOHISTORIALAB = G.CODMOTIVOHISTORIALAB
                WHERE G.CODHISTORIALABCONSOLIDADA = " + Motor.CrearParamEF(parametros, codHistoriaLabConsolidada) + @"
                ORDER BY G.FECHA DESC";
            // parametros, filled by CrearParamEF while the text was built, supplies the values for
            // the parameters placed in the WHERE clause.
            return _contexto.Database.SqlQuery<GestionarHistoriaLabItem>(consulta, parametros.ToArray()).ToList();
        }
    }
}
