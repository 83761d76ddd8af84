namespace EvbeLio.PP.Proceso
{
    using EvbeLio.PP.Modelo;
    using EVROLIN.HG.BD;

    /// <summary>
    /// Listas con el registro 
    /// </summary>
    public class ListasPP : LsSel
    {
        /// <summary>
        /// Constructor con parámetros. Para la Interfaz Grafica
        /// </summary>
        public ListasPP(Motor motor, string tabla, string codigo, string descripcion) : base(motor, tabla, codigo, descripcion, false) { }
    }
}
