namespace FendaNo.Modelo.FM
{
    /// <summary>
    /// One parameter of the stored query with the same CODCONSULTA. Within a query, ORDEN sets the
    /// sequence of parameters. When TIPOCONTROL needs a list, the options come from CONSULTA, using
    /// CAMPOCODIGO and CAMPODESCRIPCION.
    /// </summary>
    public class ConsultaParametro_MFM
    {
        /// <summary>
        /// Codigo de la consulta
        /// </summary>
        public decimal CODCONSULTA { get; set; }
        /// <summary>
        /// Codigo del parametro
        /// </summary>
        public decimal CODPARAMETRO { get; set; }
        /// <summary>
        /// Nombre del parametro
        /// </summary>
        public string PARAMETRO { get; set; }
        /// <summary>
        /// Numero de la secuencia de los parametros
        /// </summary>
        public decimal ORDEN { get; set; }
        /// <summary>
        /// Tipo de control que se usara para seleccionar el valor del parametro
        /// </summary>
        public string TIPOCONTROL { get; set; }
        /// <summary>
        /// Tipo de dato que se usara para seleccionar el valor del parametro
        /// </summary>
        public string TIPODATO { get; set; }
        /// <summary>
        /// Consulta que trae los datos a mostrar en el filtro
        /// </summary>
        public string CONSULTA { get; set; }
        /// <summary>
        /// Campo del codigo que se mostrara en el valor del parametro
        /// </summary>
        public string CAMPOCODIGO { get; set; }
        /// <summary>
        /// Campo de la descripcion que se mostrara en el valor del parametro
        /// </summary>
        public string CAMPODESCRIPCION { get; set; }
        /// <summary>
        /// Campo que tendra valor por defecto en el filtro
        /// </summary>
        public string VALORDEFECTO { get; set; }
        /// <summary>
        /// Indica si el parametro es visible en pantalla
        /// </summary>
        public string OCULTO { get; set; }

        /// <summary>
        /// Derived from OCULTO, so NotMapped keeps it out of the table mapping. Only an exact
        /// uppercase "S" gives true; "s", null, an empty string or any other value gives false.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped]
        public bool ESOCULTO { get { return this.OCULTO == "S"; } }
    }
}
