/*
 * Describes an external web-user search. Four Campo*BUE properties parallel four values: TipoBUE,
 * NumeroBUE, NombreBUE and MotivoBUE.
 */
namespace FendaNo.Modelo.PE.TO
{
    public class BuscarUsuarioExternoWeb_TO
    {
        /// <summary>
        /// This is the only constructor, so every instance is made here. It assigns all eight
        /// arguments unvalidated, and the public setters still allow later changes.
        /// </summary>
        public BuscarUsuarioExternoWeb_TO(string campoCodTipoDocumentoBUE, string campoNumeroDocumentoBUE, string campoNombreBUE, string campoMotivoBUE, string tipoBUE, string numeroBUE, string nombreBUE, string motivoBUE)
        {
            this.CampoCodTipoDocumentoBUE = campoCodTipoDocumentoBUE;
            this.CampoNumeroDocumentoBUE = campoNumeroDocumentoBUE;
            this.CampoNombreBUE = campoNombreBUE;
            this.CampoMotivoBUE = campoMotivoBUE;
            this.TipoBUE = tipoBUE;
            this.NumeroBUE = numeroBUE;
            this.NombreBUE = nombreBUE;
            this.MotivoBUE = motivoBUE;
        }

        public string CampoCodTipoDocumentoBUE { get; set; }
        public string CampoNumeroDocumentoBUE { get; set; }
        public string CampoNombreBUE { get; set; }
        public string CampoMotivoBUE { get; set; }
        public string TipoBUE { get; set; }
        public string NumeroBUE { get; set; }
        public string NombreBUE { get; set; }
        public string MotivoBUE { get; set; }
    }
}
