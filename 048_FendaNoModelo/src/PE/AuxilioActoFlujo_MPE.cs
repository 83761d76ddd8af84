/*
 * Defines a workflow step for auxilio acts: its name, its ORDENPASO position, and text flags for
 * the kind of step. It also has an optional user-assignment code.
 */
namespace FendaNo.Modelo.PE
{
    public class AuxilioActoFlujo_MPE
    {
        public decimal CODAUXILIOACTOFLUJO { get; set; }
        public string PASO { get; set; }
        public decimal ORDENPASO { get; set; }
        public string ASIGNARASUSTANCIADOR { get; set; }
        public string OBJETO { get; set; }
        public string PASOFOMAG { get; set; }
        public string PASOFIRMA { get; set; }
        public string ESPASOFINAL { get; set; }
        /// <summary>
        /// This is nullable, unlike the other decimal fields, so a step can have no user-assignment
        /// value.
        /// </summary>
        public decimal? ASIGNARUSUARIOPASO { get; set; }

    }
}
