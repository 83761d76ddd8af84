/*
 * Pairs a request, which carries a raw Peticion string and a PeticionFM, with a response that
 * holds a long CodPeticion.
 */
namespace EvbeLio.FM.Modelo
{
    public class ConsultaArchivoRequest_M
    {
        public string Peticion { get; set; }
        public PeticionFM PeticionFM { get; set; }

    }

    public class ConsultaArchivoResponse_M
    {
        public long CodPeticion { get; set; }
    }
}
