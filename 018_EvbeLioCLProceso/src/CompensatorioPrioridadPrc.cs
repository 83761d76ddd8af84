/*
 * Manages the priority assigned to each concept code by forwarding to CompensatorioPrioridadBD.
 * The read and validation paths first pass the code through ClasesGeneralesBD.CarateresNoValidos.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.CL.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.CL.Proceso
{
    public class CompensatorioPrioridadPrc : BasePrc
    {
        CompensatorioPrioridadBD bdCompensatorioPrioridad;

        public CompensatorioPrioridadPrc(Motor MotorBD) : base(MotorBD)
        {
            bdCompensatorioPrioridad = new CompensatorioPrioridadBD(MotorBD);
        }

        /// <summary>
        /// Disposes the data object created in the constructor, then runs the base cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdCompensatorioPrioridad.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The code goes through CarateresNoValidos with a short-lived ClasesGeneralesBD before the
        /// query fills and returns TablaCompensatorioPrioridad.
        /// </summary>
        public DataTable Seleccionar(string CodConcepto)
        {
            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                bdClasesGenerales.CarateresNoValidos(CodConcepto);
            }
            bdCompensatorioPrioridad.Seleccionar(CodConcepto);
            return bdCompensatorioPrioridad.TablaCompensatorioPrioridad;
        }

        /// <summary>
        /// Insert, update and delete forward their values directly, without the CarateresNoValidos
        /// step.
        /// </summary>
        public void Insertar(string CodConcepto, decimal Prioridad)
        {
            bdCompensatorioPrioridad.Insertar(CodConcepto, Prioridad);
        }

        public void Actualizar(string CodConcepto, decimal Prioridad)
        {
            bdCompensatorioPrioridad.Actualizar(CodConcepto, Prioridad);
        }

        public void Eliminar(string CodConcepto)
        {
            bdCompensatorioPrioridad.Eliminar(CodConcepto);
        }

        public string ValidaColeccionConcepto(string CodConcepto)
        {
            using (ClasesGeneralesBD bdClasesGenerales = new ClasesGeneralesBD(Motor))
            {
                bdClasesGenerales.CarateresNoValidos(CodConcepto);
            }
            return bdCompensatorioPrioridad.ValidaConceptoColeccion(CodConcepto);
        }

        /// <summary>
        /// Returns the command for the caller to run; no query is executed here.
        /// </summary>
        public IDbCommand CargarFlitro(object CodConcepto, object Concepto, object Prioridad)
        {
            return bdCompensatorioPrioridad.CargarFiltro(CodConcepto, Concepto, Prioridad);
        }
    }
}
