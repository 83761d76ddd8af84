/*
 * Reads and writes an employee's consolidated labor history rows through two EF Core contexts
 * taken from the Motor. Deletes remove the gestion rows joined on CODHISTORIALABCONSOLIDADA before
 * the history rows, saving after each step. Inserts and updates stamp audit fields from
 * DateTime.Now and Motor.Settings. Selection, insertion, the filtered delete and the update from
 * HistoriaLaboral_MPE use the certification context. The one-argument delete and the state update
 * use the other context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using FendaNo.BD.Contexto.TO;
using FendaNo.Comun;
using FendaNo.Modelo;
using Microsoft.EntityFrameworkCore;
using Oracle.ManagedDataAccess.Client;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.Particular.PE;
using FendaNo.BD.Contexto;

namespace FendaNo.BD.PP.TO
{ 
    public class HistoriaLabConsolidadaBD_TO : BaseBD
    {
        /// <summary>
        /// Context used only by the one-argument Eliminar and by ActualizarEstado; every other
        /// method goes through _certificacionContexto.
        /// </summary>
        private BDContextoHistoriaLaboralConsolidada_TO _contexto;
        private readonly CertificacionContexto _certificacionContexto;

        public HistoriaLabConsolidadaBD_TO(Motor MotorBD) : base(MotorBD)
        {
            _contexto = MotorBD.BDContextoHistoriaLaboralConsolidada_TO;
            _certificacionContexto = MotorBD.CertificacionContexto;
        }

        /// <summary>
        /// Deletes an employee's gestion rows, then the employee's history rows, in the
        /// certification context with no explicit transaction. When estadosExcluir has values,
        /// history rows whose CODESTADOHISTORIALAB is in the list are kept, and so are their
        /// gestion rows. A null or empty list removes everything for the employee.
        /// </summary>
        public void Eliminar(decimal codEmpleado, List<decimal> estadosExcluir = null)
        {
            // Linq:
            var tlistGestionEliminar = null != estadosExcluir && estadosExcluir.Any() // Utiliza Contains((sin aliasar), si trae estadosExcluir, limitando los resultados
                    ? _certificacionContexto.HistoriaLabConsolidada_MPP
                        .Join(_certificacionContexto.GestionHistoriaLaboral_MPP,
                            hl => hl.CODHISTORIALABCONSOLIDADA,
                            g => g.CODHISTORIALABCONSOLIDADA,
                            (hl, g) => new { hl, g })
                        .Where(h =>
                            h.hl.CODEMPLEADO == codEmpleado
                            &&
                            (!estadosExcluir.Contains(h.hl.CODESTADOHISTORIALAB)))
                        .Select(h => h.g).ToList()
                    : _certificacionContexto.HistoriaLabConsolidada_MPP
                        .Join(_certificacionContexto.GestionHistoriaLaboral_MPP,
                            hl => hl.CODHISTORIALABCONSOLIDADA,
                            g => g.CODHISTORIALABCONSOLIDADA,
                            (hl, g) => new { hl, g })
                        .Where(h => h.hl.CODEMPLEADO == codEmpleado).Select(h => h.g).ToList();
            // Gestion rows are removed and saved before the history rows are queried. This way, no
            // row still referencing a history record remains when that record is deleted.
            if (tlistGestionEliminar != null && tlistGestionEliminar.Any())
                {
                    _certificacionContexto.GestionHistoriaLaboral_MPP.RemoveRange(tlistGestionEliminar);
                    _certificacionContexto.SaveChanges();
                }

                // Linq:
                var consultaHL = _certificacionContexto.HistoriaLabConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado);
                // Uses the same state exclusion as the gestion query, so the history rows that
                // stay match the gestion rows that stayed.
                if (estadosExcluir != null && estadosExcluir.Any())
                    consultaHL = consultaHL.Where(x => !estadosExcluir.Contains(x.CODESTADOHISTORIALAB));
                var tlistHLEliminar = consultaHL.ToList();
                if (tlistHLEliminar != null && tlistHLEliminar.Any())
                {
                    _certificacionContexto.HistoriaLabConsolidada_MPP.RemoveRange(tlistHLEliminar);
                    _certificacionContexto.SaveChanges();
                }
        }

        /// <summary>
        /// Returns every history row for the employee, or an empty list when there are none.
        /// </summary>
        public List<FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP> SeleccionarListaXEmpleado(decimal codEmpleado)
        {
            return _certificacionContexto.HistoriaLabConsolidada_MPP.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
        }

        public void Insertar(FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP modelo)
        {
            // The new key is the table's highest key plus one: keys 5 and 9 give 10. Max is only
            // called when a row exists; an empty table starts at 1.
            decimal codigo = 0;
            if (_certificacionContexto.HistoriaLabConsolidada_MPP.Any())
                codigo = _certificacionContexto.HistoriaLabConsolidada_MPP.Max(x => x.CODHISTORIALABCONSOLIDADA);

            modelo.CODHISTORIALABCONSOLIDADA = codigo + 1;
            // Creation and modification stamps get the same user and connection values from
            // Settings. The two DateTime.Now calls are made separately.
            modelo.FECHACREACION = DateTime.Now;
            modelo.USUARIOCREACION = Motor.Settings.UsaBDFOMAG;
            modelo.CODCONEXIONCREACION = Motor.Settings.FMCodConexion;

            modelo.FECHAMODIFICACION = DateTime.Now;
            modelo.USUARIOMODIFICACION = Motor.Settings.UsaBDFOMAG;
            modelo.CODCONEXIONMODIFICACION = Motor.Settings.FMCodConexion;
            _certificacionContexto.HistoriaLabConsolidada_MPP.Add(modelo);
            _certificacionContexto.SaveChanges();
        }

        /// <summary>
        /// Loads the row through Seleccionar and overwrites its business fields from the
        /// HistoriaLaboral_MPE model. Only the modification stamps are refreshed; the creation
        /// stamps are left as stored.
        /// </summary>
        public void Actualizar(HistoriaLaboral_MPE modelo, decimal codHistoriaLabConsolidada)
        {
            FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP h = Seleccionar(codHistoriaLabConsolidada);

            h.CODENTIDAD = modelo.CODENTIDAD;
            // GetValueOrDefault turns a missing nullable number from the source model into 0, here
            // and in the similar assignments below.
            h.CODEMPLEADO = modelo.CODEMPLEADO.GetValueOrDefault();
            h.NUMVINCULACION = modelo.NUMVINCULACION.GetValueOrDefault();
            h.VINCULACIONDET = modelo.VINCULACIONDET.GetValueOrDefault();
            h.ESNOVEDADVINCULACION = modelo.ESNOVEDADVINCULACION;
            h.CODNOVEDAD = modelo.CODNOVEDAD.GetValueOrDefault();
            h.NOVEDAD = modelo.NOVEDAD;
            // A missing start date is stored as 1 January 1900 rather than null. FECHAFIN, by
            // contrast, is copied as is.
            h.FECHAINI = modelo.FECHAINI ?? new DateTime(1900, 1, 1);
            h.FECHAFIN = modelo.FECHAFIN;
            h.BASICO = modelo.BASICO.GetValueOrDefault();
            h.BASICOENCARGO = modelo.BASICOENCARGO;
            h.CODACTOADMINISTRATIVO = modelo.CODACTOADMINISTRATIVO;
            h.ACTOADMINISTRATIVO = modelo.ACTOADMINISTRATIVO;
            h.NUMEROACTOADMINISTRATIVO = modelo.NUMEROACTOADMINISTRATIVO;
            h.FECHAACTOADMINISTRATIVO = modelo.FECHAACTOADMINISTRATIVO;
            h.POSESIONCODACTOADMINISTRATIVO = modelo.POSESIONCODACTOADMINISTRATIVO;
            h.POSESIONNUMERO = modelo.POSESIONNUMERO;
            h.POSESIONFECHA = modelo.POSESIONFECHA;
            h.DIASAUSENCIAS = modelo.DIASAUSENCIAS.GetValueOrDefault();

            h.FECHAMODIFICACION = DateTime.Now;
            h.USUARIOMODIFICACION = Motor.Settings.UsaBDFOMAG;
            h.CODCONEXIONMODIFICACION = Motor.Settings.FMCodConexion;

            _certificacionContexto.SaveChanges();
        }

        /// <summary>
        /// FirstOrDefault returns null when no row has this key.
        /// </summary>
        public FendaNo.Modelo.PE.HistoriaLabConsolidada_MPP Seleccionar(decimal codHistoriaLaboral)
        {
            return _certificacionContexto.HistoriaLabConsolidada_MPP.Where(h => h.CODHISTORIALABCONSOLIDADA == codHistoriaLaboral).FirstOrDefault();
        }

        /// <summary>
        /// Returns every row of the state catalog, unfiltered.
        /// </summary>
        public List<FendaNo.Modelo.PE.EstadoHistoriaLab_MPP> SeleccionarEstadoLista()
        {
            return _certificacionContexto.EstadoHistoriaLab_MPP.ToList();
        }
        
        /// <summary>
        /// Same two-step delete as the other overload, with no state filter, run on _contexto. A
        /// transaction wraps both SaveChanges calls so they commit together. If an exception leaves
        /// the using block before Commit, disposing the transaction rolls both steps back.
        /// </summary>
        public void Eliminar(decimal codEmpleado)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var tlistGestionEliminar = _contexto.HistoriaLabConsolidada_MPP
                   .Join(_contexto.GestionHistoriaLaboral_MPP,
                            hl => hl.CODHISTORIALABCONSOLIDADA,
                            g => g.CODHISTORIALABCONSOLIDADA,
                            (hl, g) => new { hl, g })
                        .Where(h => 
                            h.hl.CODEMPLEADO == codEmpleado)
                        .Select(h => h.g).ToList();
                if (tlistGestionEliminar != null && tlistGestionEliminar.Any())
                {
                    _contexto.GestionHistoriaLaboral_MPP.RemoveRange(tlistGestionEliminar);
                    _contexto.SaveChanges();
                }

                // Linq:
                var tlistHLEliminar = _contexto.HistoriaLabConsolidada_MPP
                    .Where(x => x.CODEMPLEADO == codEmpleado)
                    .ToList();
                if (tlistHLEliminar != null && tlistHLEliminar.Any())
                {
                    _contexto.HistoriaLabConsolidada_MPP.RemoveRange(tlistHLEliminar);
                    _contexto.SaveChanges();
                }

                // Nothing is committed until both removals have been saved inside the transaction.
                transaccion.Commit();
            }

        }

        /// <summary>
        /// Changes only the state and the modification stamps of one history row. An unknown key
        /// leaves the database untouched and raises no error.
        /// </summary>
        public void ActualizarEstado(decimal codHistoriaLabConsolidada, decimal codEstadoHistoriaLab)
        {
            var obj = _contexto.HistoriaLabConsolidada_MPP.FirstOrDefault(x => x.CODHISTORIALABCONSOLIDADA == codHistoriaLabConsolidada);
            if (null != obj)
            {
                obj.CODESTADOHISTORIALAB = codEstadoHistoriaLab;
                obj.FECHAMODIFICACION = DateTime.Now;
                obj.USUARIOMODIFICACION = Motor.Settings.UsaBDFOMAG;
                obj.CODCONEXIONMODIFICACION = Motor.Settings.FMCodConexion;

                _contexto.SaveChanges();
            }
        }

    }

}
