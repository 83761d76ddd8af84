/*
 * Data entered to update a person's basic details: names, document number, email, phone, and an
 * address given both as a structured Direccion_M and as one text. CodDireccion is nullable but the
 * department and city codes are not, so those two are zero when unset.
 */
using EvbeLio.PE.Modelo;

namespace EvbeLio.PP.Modelo
{
    public class DatosBasicosActualizacion_M
    {
        public string PrimerNombre { get; set; }
        public string SegundoNombre { get; set; }
        public string PrimerApellido { get; set; }
        public string SegundoApellido { get; set; }
        public string NumeroDocumento { get; set; }
        public string CorreoElectronico { get; set; }
        public decimal CodDepartamento { get; set; }
        public decimal CodCiudad { get; set; }
        public Direccion_M Direccion { get; set; }
        public string DireccionCompleta { get; set; }
        public decimal? CodDireccion { get; set; }
        public string ActualizarDatos { get; set; }
        public string NumeroTelefono { get; set; }
    }
}
