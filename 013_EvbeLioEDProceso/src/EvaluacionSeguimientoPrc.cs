/*
 * Loads and saves follow-up records for an employee's evaluation, keyed by evaluation, employee
 * and sequence plus a follow-up code. CargarEvaluacionSeguimientoViewModel fills a view model from
 * an existing record, or returns only the keys when no follow-up code is given. EditarSeguimiento
 * checks the date against the evaluation's range, then inserts a record under the next code or
 * updates the existing one, and finally notifies the employee. One EvaluacionSeguimientoBD,
 * created in the constructor, serves every call until Dispose.
 */
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionSeguimientoPrc : BasePrc
    {
        EvaluacionSeguimientoBD _evaluacionSeguimientoBD = null;
        public EvaluacionSeguimientoPrc(Motor MotorPrc)
            : base(MotorPrc)
        {
            _evaluacionSeguimientoBD = new EvaluacionSeguimientoBD(Motor);
        }

        /// <summary>
        /// Disposes the data object only on an explicit dispose, but clears the field on both
        /// paths, so the instance cannot be used afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _evaluacionSeguimientoBD.Dispose();
            }
            _evaluacionSeguimientoBD = null;
            base.Dispose(disposing);
        }

        public EvaluacionSeguimientoViewModel CargarEvaluacionSeguimientoViewModel(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codEvaluacionSeguimiento)
        {
            EvaluacionSeguimientoViewModel _evaluacionSeguimientoViewModel = new EvaluacionSeguimientoViewModel() { CodEvaluacion = codEvaluacion, CodEmpleado = codEmpleado, Secuencia = secuencia, CodEvaluacionSeguimiento= codEvaluacionSeguimiento};
            // A null follow-up code means a new follow-up: the view model comes back with only the
            // keys, and its date stays at DateTime's default.
            if (_evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento != null)
            {
                EvaluacionSeguimiento_MED _evaluacionSeguimiento_MED = _evaluacionSeguimientoBD.SelecionarModelo(_evaluacionSeguimientoViewModel);
                _evaluacionSeguimientoViewModel.FechaSeguimiento = validaFecha(_evaluacionSeguimiento_MED.FECHASEGUIMIENTO);
                _evaluacionSeguimientoViewModel.Observaciones = _evaluacionSeguimiento_MED.OBSERVACIONES;
                _evaluacionSeguimientoViewModel.CodTipoSeguimiento = _evaluacionSeguimiento_MED.CODTIPOSEGUIMIENTO;
            }
            return _evaluacionSeguimientoViewModel;
        }

        public async Task  EditarSeguimiento(EvaluacionSeguimientoViewModel evaluacionSeguimientoViewModel)
        {
            // Runs before any write, so a date outside the range throws ApplicationException and
            // nothing is saved or notified.
            ValidarRangoFechaSeguimiento(evaluacionSeguimientoViewModel);

            EvaluacionSeguimiento_MED _evaluacionSeguimiento_MED = new EvaluacionSeguimiento_MED
            {
                CODEVALUACION = evaluacionSeguimientoViewModel.CodEvaluacion,
                CODEMPLEADO = evaluacionSeguimientoViewModel.CodEmpleado,
                SECUENCIA = evaluacionSeguimientoViewModel.Secuencia,
                CODTIPOSEGUIMIENTO = evaluacionSeguimientoViewModel.CodTipoSeguimiento,                
                FECHASEGUIMIENTO = evaluacionSeguimientoViewModel.FechaSeguimiento,
                OBSERVACIONES = evaluacionSeguimientoViewModel.Observaciones,
                CODATRIBUTO= evaluacionSeguimientoViewModel.CodAtributo
            };
            
            // A null code means insert. The new code is the value returned for this evaluation,
            // employee and sequence plus one, so a return of 3 gives 4. The code is also written
            // back into the view model, so the caller can see it.
            if (evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento == null)
            {
                evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento = _evaluacionSeguimientoBD.ObtenerCodEvaluacionSeguimiento(evaluacionSeguimientoViewModel.CodEvaluacion, evaluacionSeguimientoViewModel.CodEmpleado, evaluacionSeguimientoViewModel.Secuencia) + 1;
                _evaluacionSeguimiento_MED.CODEVALUACIONSEGUIMIENTO = (decimal)evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento;
                _evaluacionSeguimientoBD.InsertarEvaluacionSeguimiento(_evaluacionSeguimiento_MED);                
            }
            else
            {
                _evaluacionSeguimiento_MED.CODEVALUACIONSEGUIMIENTO = (decimal)evaluacionSeguimientoViewModel.CodEvaluacionSeguimiento;
                _evaluacionSeguimientoBD.ActualizarEvaluacionSeguimiento(_evaluacionSeguimiento_MED);                
            }

            // Runs after the insert or update, so a failure here leaves the record saved. The same
            // title text is sent on both paths, and the link parameters carry the resulting
            // follow-up code.
            using (NotificacionPrc prcNotificacion = new NotificacionPrc(Motor))
            {
                string sTituloAccionNotificacion = "le creó un seguimiento para el proceso de evaluación actual";
                string url = @"/ED/EvaluacionDesempenoEL/GerentesSeguimientoEL/Editar";
                string parametros = string.Format(@"?codEvaluacion={0}&codEmpleado={1}&secuencia={2}&codAtributo={3}&origen=1&codEvaluacionSeguimiento={4}", 
                    evaluacionSeguimientoViewModel.CodEvaluacion, 
                    evaluacionSeguimientoViewModel.CodEmpleado, 
                    evaluacionSeguimientoViewModel.Secuencia, 
                    evaluacionSeguimientoViewModel.CodAtributo,
                    _evaluacionSeguimiento_MED.CODEVALUACIONSEGUIMIENTO);

                // The sender is the current user's name parsed as a decimal, so a non-numeric
                // value throws FormatException. Only this call is awaited; the data calls above
                // run synchronously.
                await prcNotificacion.NotificacionInsertar(evaluacionSeguimientoViewModel.CodEmpleado, decimal.Parse(Motor.Certificado.Usuario), 15, 1, sTituloAccionNotificacion, "EVGESEGU", url, parametros);
            }
        }

        /// <summary>
        /// Null gives DateTime's default; any other value is turned into a string and parsed with
        /// the current culture's format.
        /// </summary>
        private DateTime validaFecha(object oFecha)
        {
            string sFecha = string.Empty;
            
            
            DateTime daFecha = default(System.DateTime);
            
            if ( oFecha != null) daFecha = Convert.ToDateTime(Convert.ToString(oFecha));
            
            
            return daFecha;
        }

        private void ValidarRangoFechaSeguimiento(EvaluacionSeguimientoViewModel evaluacionSeguimientoViewModel)
        {
            using (EvaluacionPrc evaluacionPrc = new EvaluacionPrc(Motor))
            {
                Evaluacion_MED evaluacion_MED = evaluacionPrc.SeleccionarModelo(evaluacionSeguimientoViewModel.CodEvaluacion);

                // Both bounds are inclusive, so a date equal to FECHAINI or FECHAFIN passes; the
                // comparison also includes the time of day.
                if (!(evaluacionSeguimientoViewModel.FechaSeguimiento >= evaluacion_MED.FECHAINI
                   && evaluacionSeguimientoViewModel.FechaSeguimiento <= evaluacion_MED.FECHAFIN))
                    throw new System.ApplicationException("La fecha de seguimiento debe estar entre la fecha inicial y final de la evaluación");
            }
        }  

        public List<TipoSeguimiento_MED> CargarListaTipoSeguimiento()
        {
            return _evaluacionSeguimientoBD.SelecionarModeloTipoSeguimiento();
        }      

        public List<FiltroSeguimiento> CargarFiltroSeguimiento(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codAtributo)
        {
            return _evaluacionSeguimientoBD.CargarFiltroSeguimiento(codEvaluacion, codEmpleado, secuencia, codAtributo);
        }
        
    }
}
