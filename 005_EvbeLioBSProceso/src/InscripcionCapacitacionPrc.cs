/*
 * Lists and deletes course enrollments through InscripcionCursoCapacitacionBD. A field instance is
 * created in the constructor and released in Dispose. CargarFiltro and Borrar each create a
 * separate local instance from Motor, and the field serves only for disposal.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;


namespace EvbeLio.BS.Proceso
{
    public class InscripcionCapacitacionPrc : BasePrc
    {
        private InscripcionCursoCapacitacionBD bdInscripcionCursoCapacitacion;

        public InscripcionCapacitacionPrc(Motor MotorBD) : base(MotorBD) { bdInscripcionCursoCapacitacion = new InscripcionCursoCapacitacionBD(MotorBD); }

        /// <summary>
        /// The field is disposed only when disposing is true; it is set to null on both paths
        /// before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdInscripcionCursoCapacitacion.Dispose();
            }
            bdInscripcionCursoCapacitacion = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Carga la Lista segun parametros especificados
        /// </summary>
        public IDbCommand CargarFiltro(string CodCursoCapacitacion, string NumDocumento, string Participante, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
        {
            // This local hides the field of the same name, so the command comes from this new
            // instance.
            InscripcionCursoCapacitacionBD bdInscripcionCursoCapacitacion = new InscripcionCursoCapacitacionBD(Motor);
            return bdInscripcionCursoCapacitacion.CargarGrid(CodCursoCapacitacion, NumDocumento, Participante, CodEmpleado, Relacion, FechaInscripcion, CodResultado);
        }

        /// <summary>
        /// An enrollment row is identified by the course code together with Fila, passed in that
        /// order.
        /// </summary>
        public void Borrar(decimal CodCursoCapacitacion, decimal Fila)
        {
            InscripcionCursoCapacitacionBD bdInscripcionCapacitacion = new InscripcionCursoCapacitacionBD(Motor);
            bdInscripcionCapacitacion.Borrar(CodCursoCapacitacion, Fila);            
        }
    }
}
