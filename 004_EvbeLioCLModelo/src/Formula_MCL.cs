/*
 * Holds a formula row, keeping source and stored formula text side by side with a priority and
 * classification strings.
 */
namespace EvbeLio.CL.Modelo
{
    public class Formula_MCL
    {
        public string CODFORMULAGRUPO { get; set; }
        public string CODCONCEPTO { get; set; }
        public decimal PRIORIDAD { get; set; }
        /// <summary>
        /// FORMULAFUENTE and FORMULA are independent strings, and nothing here keeps them in sync.
        /// </summary>
        public string FORMULAFUENTE { get; set; }
        public string FORMULA { get; set; }
        public string TIPOPROCESO { get; set; }
        public string TIPORETACT { get; set; }
        public string OBS { get; set; }
        public string CLASECONCEPTO { get; set; }
    }
}
