/*
 * Holds country, department, municipality and language of generation as text. The parent requires
 * this object, but none of its fields.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class LugarGeneracionXMLInputDto
    {
        public string Pais { get; set; }
        public string DepartamentoEstado { get; set; }
        public string MunicipioCiudad { get; set; }
        public string Idioma { get; set; }
    }
}
