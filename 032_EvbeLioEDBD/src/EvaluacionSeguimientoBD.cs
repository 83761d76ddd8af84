/*
 * Reads and writes the follow-ups of an evaluation and the list of follow-up types, through a
 * context object of its own. Rows are looked up by evaluation, employee, sequence and follow-up
 * code. CargarFiltroSeguimiento narrows them further to one attribute and adds the name of each
 * type. Inserts and updates check the permission and then save at once. Dispose releases the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.ED.BD.Contexto;
using EvbeLio.ED.Modelo;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Seguimientos de un atributo evaluado (EVALUACIONSEGUIMIENTO_TED) y su lista de tipos (TIPOSEGUIMIENTO_TED),
    /// sobre BDContextoEvaluacionDesempeno, para EvaluacionSeguimientoPrc.
    /// </summary>
    public class EvaluacionSeguimientoBD : BaseBD
    {
        #region "Variables"

        /// <summary>
        /// Each instance owns its context, so SaveChanges commits only the changes this context is
        /// tracking.
        /// </summary>
        private BDContextoEvaluacionDesempeno _contexto;
        #endregion

        #region "Constructores"

        public EvaluacionSeguimientoBD(Motor MotorBD)
            : base(MotorBD)
        {
            _contexto = new BDContextoEvaluacionDesempeno(Motor);
        }
        #endregion

        #region "Destructores"

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The context is disposed only when disposing is true, and the field is set to
                // null in both cases.
                _contexto.Dispose();
            }
            _contexto = null;
            base.Dispose(disposing);
        }
        #endregion

        #region "Consultas"

        public EvaluacionSeguimiento_MED SelecionarModelo(EvaluacionSeguimientoViewModel evaluacionSeguimientoViewModel)
        {
            // All four key parts must match. The result is null when no follow-up matches.
            return _contexto.EvaluacionSeguimiento_MED.FirstOrDefault(x => x.CODEVALUACION == evaluacionSeguimientoViewModel.CodEvaluacion && x.CODEMPLEADO == evaluacionSeguimientoViewModel.CodEmpleado
                && x.SECUENCIA == evaluacionSeguimientoViewModel.Secuencia && x.CODEVALUACIONSEGUIMIENTO == evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento);
        }

        /// <summary>
        /// El mayor codigo de seguimiento de la evaluacion del empleado, o 0 si no tiene ninguno.
        /// </summary>
        public decimal ObtenerCodEvaluacionSeguimiento(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            // The attribute is not filtered here, so the highest code is taken across all
            // attributes of the evaluation, and codes built from it stay unique within that
            // evaluation. An empty set gives 0 through the nullable Max.
            return _contexto.EvaluacionSeguimiento_MED
                .Where(x => x.CODEVALUACION == codEvaluacion && x.CODEMPLEADO == codEmpleado && x.SECUENCIA == secuencia)
                .Select(x => (decimal?)x.CODEVALUACIONSEGUIMIENTO).Max() ?? 0;
        }

        public List<TipoSeguimiento_MED> SelecionarModeloTipoSeguimiento()
        {
            // Returns every follow-up type in the order the query yields them, with no sorting
            // applied.
            return _contexto.TipoSeguimiento_MED.ToList();
        }

        /// <summary>
        /// Los seguimientos de un atributo de la evaluacion del empleado, con el nombre de su tipo.
        /// </summary>
        public List<FiltroSeguimiento> CargarFiltroSeguimiento(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            // Because this is an inner join, a follow-up whose type code has no row in
            // TipoSeguimiento_MED is left out. Results are sorted by follow-up code.
            return (from s in _contexto.EvaluacionSeguimiento_MED
                    join t in _contexto.TipoSeguimiento_MED on s.CODTIPOSEGUIMIENTO equals t.CODTIPOSEGUIMIENTO
                    where s.CODEVALUACION == codEvaluacion && s.CODEMPLEADO == codEmpleado && s.SECUENCIA == secuencia && s.CODATRIBUTO == codAtributo
                    orderby s.CODEVALUACIONSEGUIMIENTO
                    select new FiltroSeguimiento
                    {
                        CodEvaluacionSeguimiento = s.CODEVALUACIONSEGUIMIENTO,
                        FechaSeguimiento = s.FECHASEGUIMIENTO,
                        CodTipoSeguimiento = s.CODTIPOSEGUIMIENTO,
                        TipoSeguimiento = t.TIPOSEGUIMIENTO,
                        Observaciones = s.OBSERVACIONES
                    }).ToList();
        }
        #endregion

        #region "Actualizaciones"

        public void InsertarEvaluacionSeguimiento(EvaluacionSeguimiento_MED evaluacionSeguimiento)
        {
            Motor.Seguridad.Permiso("EvaluacionSeguimiento_TED", "I");

            // The entity is added and saved at once, so it must already carry its full key.
            _contexto.EvaluacionSeguimiento_MED.Add(evaluacionSeguimiento);
            _contexto.SaveChanges();
        }

        public void ActualizarEvaluacionSeguimiento(EvaluacionSeguimiento_MED evaluacionSeguimiento)
        {
            Motor.Seguridad.Permiso("EvaluacionSeguimiento_TED", "U");

            // Find takes the key values in this order: evaluation, employee, sequence and
            // follow-up code. A missing row raises an ApplicationException before anything is
            // changed.
            EvaluacionSeguimiento_MED registro = _contexto.EvaluacionSeguimiento_MED.Find(evaluacionSeguimiento.CODEVALUACION, evaluacionSeguimiento.CODEMPLEADO, evaluacionSeguimiento.SECUENCIA, evaluacionSeguimiento.CODEVALUACIONSEGUIMIENTO);
            if (registro == null)
                throw new ApplicationException("No se encuentra el registro");

            // The attribute is copied too, so an update can move a follow-up to another attribute
            // of the same evaluation.
            registro.CODTIPOSEGUIMIENTO = evaluacionSeguimiento.CODTIPOSEGUIMIENTO;
            registro.FECHASEGUIMIENTO = evaluacionSeguimiento.FECHASEGUIMIENTO;
            registro.OBSERVACIONES = evaluacionSeguimiento.OBSERVACIONES;
            registro.CODATRIBUTO = evaluacionSeguimiento.CODATRIBUTO;
            _contexto.SaveChanges();
        }
        #endregion
    }
}
