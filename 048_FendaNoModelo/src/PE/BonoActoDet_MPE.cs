/*
 * Records one step entry of a bond act. CODBONOACTO and CODBONOACTOFLUJO match the key names of
 * BonoActo_MPE and BonoActoFlujo_MPE, and the entry also holds a state, users, a nullable date and
 * notes.
 */
namespace FendaNo.Modelo.PE
{
    public class BonoActoDet_MPE
    {
        public decimal CODBONOACTODET { get; set; }                            

        public decimal CODBONOACTO { get; set; }                           

        public decimal CODBONOACTOFLUJO { get; set; }                          

        public string ESTADO { get; set; }

        public string USUARIOASIGNADO { get; set; }

        public DateTime? FECHA { get; set; }

        public string USUARIO { get; set; }

        public string OBSERVACIONES { get; set; }
    }
}
