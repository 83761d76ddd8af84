/*
 * Describes one table offered for selection. Activo and EsObligatoria are strings, while
 * EsSeleccionada is a bool.
 */
namespace EvbeLio.PP.BD.Entidades
{
    public class PortabilidadTabla_TPP
    {
        public string Tabla { get; set; }
        public string CodModulo { get; set; }
        public string Descripcion { get; set; }
        public string Activo { get; set; }
        public string EsObligatoria { get; set; }
        public bool EsSeleccionada { get; set; }   
    }
}
