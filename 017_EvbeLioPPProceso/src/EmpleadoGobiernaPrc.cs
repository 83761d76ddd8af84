using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Comun;

namespace EvbeLio.PP.Proceso
{
   /// <summary>
   /// Métodos para la entidad <see cref="EmpleadoGobierna_MPP"/>.
   /// </summary>
    public  class EmpleadoGobiernaPrc : BasePrc
    {
        /// <summary>
        /// Held for the whole life of the instance and released in Dispose.
        /// </summary>
        private BD.EmpleadoGobiernaBD bdEmpleadoGobierna;

        /// <summary>
        /// Inicializa una nueva instancia de la <see cref="T:EvbeLio.PP.Proceso.EmpleadoGobiernaPrc"/>, donde
        /// se asigna la base de datos.
        /// </summary>
        /// <param name="MotorBD">Base de datos donde estará el repositorio de los datos.</param>
        public EmpleadoGobiernaPrc(Motor MotorBD) : base(MotorBD)
        {
            bdEmpleadoGobierna = new BD.EmpleadoGobiernaBD(MotorBD);
        }
        /// <summary>
        /// Verifica sí un empleado es el gobierna de otro
        /// </summary>
        /// <returns><c>true</c>, if gobierna se retorna true si lo gobierna <c>false</c>, se retorna false si no lo gobierna.</returns>
        /// <param name="codEmpleado">Cod empleado.</param>
        /// <param name="codEmpleadoGobierna">Cod empleado gobierna.</param>
        public bool Gobierna(decimal codEmpleado, decimal codEmpleadoGobierna)
        {
            // Arguments are passed on in the same order; swapping them asks the reverse question.
            return this.bdEmpleadoGobierna.Gobierna(codEmpleado, codEmpleadoGobierna);
        }

        /// <summary>
        /// The database object is disposed only on an explicit dispose. The field is cleared in
        /// both cases before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdEmpleadoGobierna.Dispose();
            }
            bdEmpleadoGobierna = null;
            base.Dispose(disposing);
        }
    }
}
