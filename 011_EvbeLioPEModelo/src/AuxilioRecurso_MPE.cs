/*
 * Holds one record as plain settable properties with no validation: the two decimal codes default
 * to zero and the four strings to null.
 */
namespace EvbeLio.PE.Modelo
{
   public class AuxilioRecurso_MPE
    {


        public decimal CODAUXILIORECURSO { get; set; }     
            
        public decimal CODAUXILIOACTO { get; set; }     
            
        public string OBSERVACIONES { get; set; }     
            
        public string NOMBREARCHIVO { get; set; }     
            
        public string NOMBREARCHIVOORIGINAL { get; set; }     
            
        public string RUTA { get; set; }     
    }
}
