/*
 * Holds a scheme code, its name and its type text.
 */
namespace EvbeLio.PP.Modelo
{
    public class Esquema_MPP
    {
        public decimal CODESQUEMA { get; set; }
        public string ESQUEMA { get; set; }
        public string TIPOESQUEMA { get; set; }

    }
}
