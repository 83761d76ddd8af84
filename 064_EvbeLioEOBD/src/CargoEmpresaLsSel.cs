using EVROLIN.HG.BD;

//PAQUETE: Humano.TP.BD.BD
namespace EvbeLio.EO.BD
{

    /// <summary>   
    /// Lista de Seleccion para CargoEmpresa_TPP
    /// </summary>
    public class CargoEmpresaLsSel : LsSel
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="MotorBD">Motor de la base de datos</param>
        public CargoEmpresaLsSel(Motor MotorBD, bool AgregarItemTodo)
            : base(MotorBD, "CargoEmpresa_TPP", "CodCargoEmpresa", "CargoEmpresa", false)
        {
            // CodCargoEmpresa is the value column and CargoEmpresa the shown text. AgregarItemTodo
            // is set after the base constructor has run.
            this.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
