/*
 * Carries only the text cronograma code for a reversal request.
 */
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;

namespace FendaNo.Modelo.FM
{
    public class ReversarCronogramaRequest
    {
        public string CodCronogramaTexto { get; set; }
       
    }
}
