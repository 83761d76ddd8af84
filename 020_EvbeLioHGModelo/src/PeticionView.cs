/*
 * A view of a request row. Fecha is a string here, and Estado has no counterpart in Peticion_MH.
 */
namespace EvbeLio.HG.Modelo
{
    public class PeticionView
    {
        public decimal CodPeticion { get; set; }
        public string Peticion { get; set; }
        public string Fecha { get; set; }
        public string ParamXml { get; set; }
        public string Estado { get; set; }
    }
}
