namespace  EvbeLio.BS.BD
{
    /// <summary>
    /// Esta clase contiene un listado de ModalidadAcademica en objetos LsValor (lista Valor)
    /// que permite mostrar en listas de selecciÃ³n
    /// </summary>
    public class ModalidadAcademicaLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase ModalidadAcademicaLsSel.
        /// Recibe un Motor para conectarse.
        /// </summary>
        public ModalidadAcademicaLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) : base( MotorBD, "ModalidadAcademica_TPP", "CodModalidadAcademica", "ModalidadAcademica", false)
        {
            // The base constructor receives false, and the caller's flag is stored afterwards in
            // AgregarItemTodo, for ModalidadAcademica_TPP.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
