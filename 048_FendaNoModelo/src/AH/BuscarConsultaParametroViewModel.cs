/*
 * Describes one lookup field tied to a query parameter, pairing the query and parameter codes with
 * the names of the code and description fields, the current code, a label and three display flags.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarConsultaParametroViewModel
    {
        public decimal CodConsulta { get; set; }
        public decimal CodParametro { get; set; }
        public string CampoCodigo { get; set; }
        public string CampoDescripcion { get; set; }
        public string Codigo { get; set; }
        public string Etiqueta { get; set; }
        public bool Requerido { get; set; }
        public bool SoloLectura { get; set; }
        public bool DescripcionRequerida { get; set; }

        /// <summary>
        /// Only the first six arguments are needed; leaving out the rest gives a required, editable
        /// field whose description is not required.
        /// </summary>
        public BuscarConsultaParametroViewModel(decimal codConsulta, decimal codParametro, string campoCodigo, string campoDescripcion, string codigo, string etiqueta, bool requerido = true, bool soloLectura = false, bool descripcionRequerida = false)
        {
            this.CodConsulta = codConsulta;
            this.CodParametro = codParametro;
            this.CampoCodigo = campoCodigo;
            this.CampoDescripcion = campoDescripcion;
            this.Codigo = codigo;
            this.Etiqueta = etiqueta;
            this.Requerido = requerido;
            this.SoloLectura = soloLectura;
            this.DescripcionRequerida = descripcionRequerida;
        }
    }
}
