/*
 * Maintains evidence records keyed by attribute, together with their attached files.
 * EditarEvidencia checks the evidence date against the evaluation's date range and looks up the
 * evidence code for the evaluation, employee, sequence and attribute. It inserts or updates the
 * record only when the view model's responsible user is the current user, then adds attached files
 * whose names are not already stored. New evidence and file codes are the value the data layer
 * returns plus one. The other methods read evidences and files, map file rows into
 * EvaEvidenciaArchivo_MED objects, delete a file, and compare a responsible code with a login
 * code.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.ED.BD;
using EvbeLio.ED.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvbeLio.ED.Proceso
{
    public class EvaluacionEvidenciaPrc : BasePrc
    {
        private EvbeLio.ED.BD.EvaluacionBD bdEvaluacion;
        private EvbeLio.ED.BD.EvaluacionEvidenciaBD _EvaluacionEvidenciasBD;

        public EvaluacionEvidenciaPrc(Motor MotorPrc) : base(MotorPrc)
        {
            bdEvaluacion = new EvbeLio.ED.BD.EvaluacionBD(Motor);
            _EvaluacionEvidenciasBD = new EvaluacionEvidenciaBD(Motor);
        }

        /// <summary>
        /// The data objects are disposed only when disposing is true, and the fields are set to
        /// null either way before base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdEvaluacion.Dispose();
                _EvaluacionEvidenciasBD.Dispose();
            }

            bdEvaluacion = null;
            _EvaluacionEvidenciasBD = null;

            base.Dispose(disposing);
        }



        /// <summary>
        /// Fills in only the three keys; no evidence or file data is loaded here.
        /// </summary>
        public GerentesEvidenciaViewModel CargarGerentesEvidenciaViewModel(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            var contenedorData = new GerentesEvidenciaViewModel
            {
                CodEvaluacion = codEvaluacion,
                CodEmpleado = codEmpleado,
                Secuencia = secuencia,
            };


            return contenedorData;
        }

        public void EditarEvidencia(GerentesEvidenciaViewModel gerentesEvidenciaViewModel)
        {
            ValidarEvidencia(gerentesEvidenciaViewModel);
            // A result of 0 sends the responsible user down the insert branch below. Any other
            // value is updated in place.
            decimal codEvidencia = _EvaluacionEvidenciasBD.EvidenciasPorEmpleado(gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado, gerentesEvidenciaViewModel.Secuencia, gerentesEvidenciaViewModel.CodAtributo);


            // Only the responsible user writes the evidence record. For anyone else the record is
            // left alone, but files are still added below using the code found above.
            if (gerentesEvidenciaViewModel.Responsable == Motor.Certificado.Usuario)
            {
                var evidencia = new EvaluacionEvidencia_MED
                {
                    CODEVALUACION = gerentesEvidenciaViewModel.CodEvaluacion,
                    CODEMPLEADO = gerentesEvidenciaViewModel.CodEmpleado,
                    SECUENCIA = gerentesEvidenciaViewModel.Secuencia,

                    CODTIPOEVIDENCIA = 0,
                    CODMOTIVOEVIDENCIA = 0,
                    EVIDENCIA = gerentesEvidenciaViewModel.Evidencia,
                    RESPONSABLE = gerentesEvidenciaViewModel.Responsable,
                    FECHA = gerentesEvidenciaViewModel.Fecha,
                    CODATRIBUTOTIPO = null,
                    CODACTIVIDAD = null,
                    CODATRIBUTO = gerentesEvidenciaViewModel.CodAtributo,
                    UBICACION = gerentesEvidenciaViewModel.Ubicacion
                };

                if (codEvidencia == 0)
                {
                    // The code is read and the record inserted in two separate calls. For example,
                    // if ObtenerCodEvidencia returns 4, the new evidence is stored as 5.
                    codEvidencia = _EvaluacionEvidenciasBD.ObtenerCodEvidencia(gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado, gerentesEvidenciaViewModel.Secuencia) + 1;
                    evidencia.CODEVIDENCIA = codEvidencia;
                    _EvaluacionEvidenciasBD.InsertarEvidencia(evidencia);
                }
                else
                {
                    evidencia.CODEVIDENCIA = codEvidencia;
                    _EvaluacionEvidenciasBD.ActualizarEvidencia(evidencia);
                }

            }

            // The stored files are loaded once, before the loop. Names are compared ignoring case,
            // so "Informe.PDF" is skipped when "informe.pdf" is already stored.
            var evidenciasArchivo = SeleccionarEvidenciaArchivo(gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado, gerentesEvidenciaViewModel.Secuencia, codEvidencia);

            foreach (var item in gerentesEvidenciaViewModel.Archivos)
            {
                if (!evidenciasArchivo.Any(x => x.NOMBRE.ToUpperInvariant() == item.NOMBRE.ToUpperInvariant()))
                {
                    item.CODEVIDENCIA = codEvidencia;
                    // The file code is read again for each file, after the previous insert in this
                    // loop, and then incremented by one.
                    item.CODARCHIVO = _EvaluacionEvidenciasBD.ObtenerCodArchivo(gerentesEvidenciaViewModel.CodEvaluacion, gerentesEvidenciaViewModel.CodEmpleado , gerentesEvidenciaViewModel.Secuencia, codEvidencia) + 1;
                    _EvaluacionEvidenciasBD.InsertarEvidenciaArchivo(item);
                }
            }
        }

        public void EliminarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            _EvaluacionEvidenciasBD.EliminarEvidenciaArchivo(codEvaluacion, codEmpleado , secuencia, codEvidencia, codArchivo);
        }

        public List<EvidenciaArchivoViewModel> ObtenerEvidenciaArchivos(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            List<EvidenciaArchivoViewModel> ListaEvidenciaArchivos = _EvaluacionEvidenciasBD.ObtenerEvidenciaArchivosPorCompromiso(codEvaluacion, codEmpleado , secuencia, codEvidencia);
            return ListaEvidenciaArchivos;
        }

        /// <summary>
        /// The instance created first is replaced by the data layer's result, so the caller gets
        /// exactly what SeleccionarEvidencia returns.
        /// </summary>
        public EvaluacionEvidencia_MED SeleccionarEvidencia(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal? codAtributo)
        {
            var Evidencia = new EvaluacionEvidencia_MED();

            Evidencia = _EvaluacionEvidenciasBD.SeleccionarEvidencia(codEvaluacion, codEmpleado , secuencia, codAtributo);

            return Evidencia;
        }

        /// <summary>
        /// Returns 1 when the two codes differ and 0 when they match. For example, responsible 10
        /// with login 10 gives 0, and responsible 10 with login 7 gives 1.
        /// </summary>
        public int ValidaEdicionEvidencia(decimal codResponsable, decimal codLogin)
        {
            int edita = 0;
            if (codResponsable != codLogin)
                edita = 1;

            return edita;
        }

        /// <summary>
        /// Maps the first row of the query into one file object. Evaluation, evidence and file
        /// codes come from the arguments, and the other fields come from the row. Direct casts
        /// require decimal columns for codempleado, secuencia and kbytes and a byte array for
        /// archivo.
        /// </summary>
        public EvaEvidenciaArchivo_MED SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia, decimal codArchivo)
        {
            var traer = _EvaluacionEvidenciasBD.SeleccionarEvidenciaArchivo(codEvaluacion, codEmpleado , secuencia, codEvidencia, codArchivo);
            var fila = traer.Rows[0];

            var evidenciaArchivo = new EvaEvidenciaArchivo_MED
            {
                CODEVALUACION = codEvaluacion,
                CODEMPLEADO = (decimal)fila["codempleado"],
                SECUENCIA = (decimal)fila["secuencia"],
                CODEVIDENCIA = codEvidencia,
                CODARCHIVO = codArchivo,
                NOMBRE = fila["nombre"].ToString(),
                ARCHIVO = (byte[])fila["archivo"],
                KBYTES = (decimal)fila["kbytes"],
                FORMATO = fila["formato"].ToString(),
                RESPONSABLE = fila["responsable"].ToString()
            };

            return evidenciaArchivo;
        }

        /// <summary>
        /// Applies the same mapping as the single-file overload, one object per row, but takes the
        /// file code from each row. An empty result gives an empty list. EditarEvidencia uses this
        /// list to skip names that are already stored.
        /// </summary>
        public List<EvaEvidenciaArchivo_MED> SeleccionarEvidenciaArchivo(decimal codEvaluacion, decimal codEmpleado, decimal secuencia, decimal codEvidencia)
        {
            var listaEvidenciaArchivos = new List<EvaEvidenciaArchivo_MED>();

            var traer = _EvaluacionEvidenciasBD.SeleccionarEvidenciaArchivo(codEvaluacion, codEmpleado , secuencia, codEvidencia);
            
            for (int i = 0; i < traer.Rows.Count; i++)
            {
                var fila = traer.Rows[i];
                var evidenciaArchivo = new EvaEvidenciaArchivo_MED
                {
                    CODEVALUACION = codEvaluacion,
                    CODEMPLEADO = (decimal)fila["codempleado"],
                    SECUENCIA = (decimal)fila["secuencia"],
                    CODEVIDENCIA = codEvidencia,
                    CODARCHIVO = (decimal)fila["codarchivo"],
                    NOMBRE = fila["nombre"].ToString(),
                    ARCHIVO = (byte[])fila["archivo"],
                    KBYTES = (decimal)fila["kbytes"],
                    FORMATO = fila["formato"].ToString(),
                    RESPONSABLE = fila["responsable"].ToString()
                };
                listaEvidenciaArchivos.Add(evidenciaArchivo);
            }
            
            return listaEvidenciaArchivos;
        }

        /// <summary>
        /// Dates equal to FECHAINI or FECHAFIN are accepted, so the range includes both ends. The
        /// EvaluacionPrc instance is disposed when the check ends, including when it throws.
        /// </summary>
        private void ValidarEvidencia(GerentesEvidenciaViewModel gerentesEvidenciaViewModel )
        {
            using (var prc = new EvaluacionPrc(Motor))
            {
                var evaluacion = prc.SeleccionarModelo(gerentesEvidenciaViewModel.CodEvaluacion);

                if (!(gerentesEvidenciaViewModel.Fecha >= evaluacion.FECHAINI && gerentesEvidenciaViewModel.Fecha <= evaluacion.FECHAFIN))
                    throw new ApplicationException("La fecha de evidencia debe estar entre la fecha inicial y final de la evaluación");
            }
        }

        /// <summary>
        /// Returns the value from ObtenerCodEvidencia unchanged. EditarEvidencia adds one to that
        /// same value to number a new evidence.
        /// </summary>
        public decimal ValidaExisteEvidencias(decimal codEvaluacion, decimal codEmpleado, decimal secuencia)
        {
            decimal codEvidencia = _EvaluacionEvidenciasBD.ObtenerCodEvidencia(codEvaluacion, codEmpleado, secuencia);
            return codEvidencia;
        }
    }
}
