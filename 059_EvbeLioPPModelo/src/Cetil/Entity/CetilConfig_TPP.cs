/*
 * Row holding a USERNAME and PASSWORD string pair under an integer CODCONFIG.
 */
namespace EvbeLio.PP.Modelo.Cetil.Entity
{
    public class CetilConfig_TPP
    {
        public int   CODCONFIG { get; set; }
        public string USERNAME { get; set; }
        public string PASSWORD { get; set; }
    }
}
