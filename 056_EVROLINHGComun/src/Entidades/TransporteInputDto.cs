/*
 * Holds one transport entry: AuxilioTransporte and the S/NS ViaticoManutAloj pair, all optional
 * text.
 */
namespace EVROLIN.HG.Comun.Entidades
{
    public class TransporteInputDto
    {
        public string AuxilioTransporte { get; set; }
        public string ViaticoManutAlojS { get; set; }
        public string ViaticoManutAlojNS { get; set; }
    }
}
