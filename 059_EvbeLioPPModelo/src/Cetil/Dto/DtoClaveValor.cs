/*
 * Plain pair of two strings, Id and Valor, with no validation.
 */
namespace EvbeLio.PP.Modelo.Cetil.Dto
{
    public class DtoClaveValor
    {
        public string Id { get; set; }
        public string Valor { get; set; }
    }
}
