using EVROLIN.HG.BD;


//PAQUETE: Humano.EO.BD.BD
namespace EvbeLio.EO.BD
{

    /// <summary>
    /// Lista de Seleccion para DedicacionLaboral
    /// </summary>
    public class DedicacionLaboralLsSel : LsSel
    {
        /// <summary>
        /// Constructor
        /// </summary>
		/// <param name="MotorBD">Motor de la base de datos</param>
		public DedicacionLaboralLsSel(Motor MotorBD, bool AgregarItemTodo) :
            base(MotorBD, "DedicacionLaboral", "Codigo", "Descripcion", false)
        {
            // Codigo is the value column and Descripcion the shown text. AgregarItemTodo is set
            // after the base constructor has run.
            this.AgregarItemTodo = AgregarItemTodo;
        }





    }
}
