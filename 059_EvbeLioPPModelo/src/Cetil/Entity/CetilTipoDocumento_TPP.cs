/*
 * Document type row with a string code, a description and an integer CODTIPODOCUMENTOHOMOLOGADO.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilTipoDocumento_TPP
    {
        public string CODTIPODOCUMENTO { get; set; }

        public string DESCRIPCION { get; set; }

        public int CODTIPODOCUMENTOHOMOLOGADO { get; set; }
    }
}
