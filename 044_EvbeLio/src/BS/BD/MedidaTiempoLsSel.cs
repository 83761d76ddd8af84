namespace  EvbeLio.BS.BD
{
    /// <summary>
    /// Esta clase contiene un listado de MedidaTiempo en objetos LsValor (lista Valor)
    /// que permite mostrar en listas de selecciÃ³n
    /// </summary>
    public class MedidaTiempoLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase MedidaTiempoLsSel.
        /// Recibe un Motor para conectarse.
        /// </summary>
        public MedidaTiempoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) : base( MotorBD, "MedidaTiempo_TH", "CodMedidaTiempo", "MedidaTiempo", false)
        {
            // The base constructor receives false; the caller's flag is stored afterwards in
            // AgregarItemTodo, for MedidaTiempo_TH.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
