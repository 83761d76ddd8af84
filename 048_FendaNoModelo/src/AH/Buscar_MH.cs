namespace FendaNo.Modelo.AH
{
    /// <summary>
    /// Definition row for a named lookup: the table, the code and description columns, whether
    /// codes are numeric, and the connection to use. Its flags are text, not bool.
    /// </summary>
    public class Buscar_MH
    {
        /// <summary>
        /// Nombre de la Busqueda
        /// </summary>
        public string CODBUSCAR { get; set; }
        /// <summary>
        /// Nombre de tabla BDD a buscar
        /// </summary>
        public string TABLA { get; set; }
        /// <summary>
        /// Campo donde se obtendra el codigo
        /// </summary>
        public string CAMPOCODIGO { get; set; }
        /// <summary>
        /// campo donde se obtiene la descripcion
        /// </summary>
        public string CAMPODESCRIPCION { get; set; }
        /// <summary>
        /// La busqueda es por codigo numerico o alfanumerico
        /// </summary>
        public string ESCODIGONUMERICO { get; set; }
        /// <summary>
        /// SI o NO
        /// </summary>
        public string USARAPI { get; set; }
        /// <summary>
        /// Codigo de la conexion
        /// </summary>
        public string CODCONEXION { get; set; }
    }
}
