/*
 * Catalogue entry for a process step: a decimal step code and its name, which is null until
 * assigned.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FendaNo.Modelo.Particular.FM
{
    //================ PROCESO PASO ================//

    public class ProcesoPaso_TFM
    {
        public decimal CODPROCESOPASO { get; set; }
        public string PROCESOPASO { get; set; }
    }
}
