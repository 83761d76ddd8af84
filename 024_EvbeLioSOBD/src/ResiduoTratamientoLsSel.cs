namespace EvbeLio.SO.BD
{
    /// <summary>
    /// List selector over ResiduoTratamiento_TSS, keyed by CodResiduoTratamiento and showing
    /// ResiduoTratamiento.
    /// </summary>
    public class ResiduoTratamientoLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// .Ctor
        /// </summary>
        /// <param name="MotorBD">Motor de Acceso a la Base de Datos</param>
        /// <param name="AgregarItemTodo">Para gregar el item de seleccionar todo en el listado</param>
        public ResiduoTratamientoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "ResiduoTratamiento_TSS", "CodResiduoTratamiento", "ResiduoTratamiento", false)
        {
            // The base always receives false; the caller's flag is applied afterwards through the
            // property.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
