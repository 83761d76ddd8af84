/*
 * Lists and deletes subprograms through SubProgramaBD. One instance is created in the constructor
 * and released in Dispose, while CargarFiltro and Eliminar each build a separate local instance
 * from Motor.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;


namespace EvbeLio.BS.Proceso
{
    public class SubProgramaPrc : BasePrc
    {
        private SubProgramaBD bdSubPrograma;

        public SubProgramaPrc(Motor MotorBD) : base(MotorBD) { bdSubPrograma = new SubProgramaBD(MotorBD); }

        /// <summary>
        /// Disposes the field only on an explicit Dispose; the reference is cleared on both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdSubPrograma.Dispose();
            }
            bdSubPrograma = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Carga la Lista segun parametros especificados
        /// </summary>
        public IDbCommand CargarFiltro(string CodCursoCapacitacion, string NumDocumento, string Participante, string CodEmpleado, string Relacion, string FechaInscripcion, string CodResultado)
        {
            // This local hides the field, and the seven string filters go to
            // SubProgramaBD.CargarGrid as they stand.
            SubProgramaBD bdSubPrograma = new SubProgramaBD(Motor);
            return bdSubPrograma.CargarGrid(CodCursoCapacitacion, NumDocumento, Participante, CodEmpleado, Relacion, FechaInscripcion, CodResultado);
        }

        /// <summary>
        /// Borra un SubPrograma
        /// </summary>
        /// <param name="CodSubPrograma">Código del SubPrograma</param>
        public void Eliminar(decimal CodPrograma, decimal CodSubPrograma)
        {
            // The delete needs both keys and passes the program code first, then the subprogram
            // code.
            SubProgramaBD bdSubPrograma = new SubProgramaBD(Motor);
            bdSubPrograma.Borrar(CodPrograma, CodSubPrograma);
        }
    }
}
