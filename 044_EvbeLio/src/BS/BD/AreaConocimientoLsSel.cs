namespace  EvbeLio.BS.BD
{
    /// <summary>
    /// Esta clase contiene un listado de AreaConocimiento en objetos LsValor (lista Valor)
    /// que permite mostrar en listas de selecciÃ³n
    /// </summary>
    public class AreaConocimientoLsSel : EVROLIN.HG.BD.LsSel
    {
        /// <summary>
        /// Constructor de la clase AreaConocimientoLsSel.
        /// Recibe un Motor para conectarse.
        /// </summary>
        public AreaConocimientoLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) : base( MotorBD, "AreaConocimiento_TPP", "CodAreaConocimiento", "AreaConocimiento", false)
        {
            // The base constructor receives false, and the caller's flag is stored afterwards in
            // AgregarItemTodo, for AreaConocimiento_TPP.
            base.AgregarItemTodo = AgregarItemTodo;
        }
    }
}
