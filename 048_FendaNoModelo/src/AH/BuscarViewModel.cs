/*
 * Describes one lookup field bound to a named search, holding the names of its code and
 * description fields, the current code, a label and three display flags.
 */
namespace FendaNo.Modelo.AH
{
    public class BuscarViewModel
    {
        public string CodBuscar { get; set; }
        public string CampoCodigo { get; set; }
        public string CampoDescripcion { get; set; }
        public string Codigo { get; set; }
        public string Etiqueta { get; set; }
        public bool Requerido { get; set; }
        public bool SoloLectura { get; set; }
        public bool DescripcionRequerida { get; set; }

        /// <summary>
        /// Omitted flags default to a required, editable field whose description is not required.
        /// </summary>
        public BuscarViewModel(string codBuscar, string campoCodigo, string campoDescripcion, string codigo, string etiqueta, bool requerido = true, bool soloLectura = false, bool descripcionRequerida = false)
        {
            this.CodBuscar = codBuscar;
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
