namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// Stored query kept as separate SELECT, FROM, WHERE and ORDER BY fragments. This class only
    /// carries the fragments; it neither joins nor checks them. SEPARADOR and FORMATO are free text
    /// with no rule applied here.
    /// </summary>
    public class Consulta_MFM
    {
        /// <summary>
        /// Codigo de la consulta
        /// </summary>
        public decimal CODCONSULTA { get; set; }
        /// <summary>
        /// Nombre de la consulta
        /// </summary>
        public string CONSULTA { get; set; }
        /// <summary>
        /// Campos a seleccionar
        /// </summary>
        public string CAMPOSELECT { get; set; }
        /// <summary>
        /// Tablas usadas en la consulta
        /// </summary>
        public string CAMPOFROM { get; set; }
        /// <summary>
        /// Condiciones de la consulta
        /// </summary>
        public string CAMPOWHERE { get; set; }
        /// <summary>
        /// Ordenamiento de la consulta
        /// </summary>
        public string CAMPOORDERBY { get; set; }
        /// <summary>
        /// Rol que tiene permiso para ejecutar la consulta. Si es NULL aplica para todos
        /// </summary>
        public string ROL { get; set; }
        /// <summary>
        /// Codigo del origen
        /// </summary>
        public decimal CODCONSULTAORIGEN { get; set; }
        /// <summary>
        /// Separador
        /// </summary>
        public string SEPARADOR { get; set; }
        /// <summary>
        /// Formato
        /// </summary>
        public string FORMATO { get; set; }
    }
}
