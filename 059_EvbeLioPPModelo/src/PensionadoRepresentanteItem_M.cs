/*
 * Code and display name of one representative; rows of this type fill FiltroLista in
 * PensionadoRepresentanteFiltro_M.
 */
namespace EvbeLio.PP.Modelo
{
    public class PensionadoRepresentanteItem_M
    {
        public string Codigo { get; set; }
        public string Representante { get; set; }
    }
}
