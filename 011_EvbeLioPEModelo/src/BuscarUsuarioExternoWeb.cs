/*
 * Carries two parallel sets of four strings: the Campo properties and the matching TipoBUE,
 * NumeroBUE, NombreBUE and MotivoBUE values. There is no parameterless constructor, so the only
 * way to build an instance is to pass all eight values at once.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class BuscarUsuarioExternoWeb
    {
        public string CampoCodTipoDocumentoBUE { get; set; }
        public string CampoNumeroDocumentoBUE { get; set; }
        public string CampoNombreBUE { get; set; }
        public string CampoMotivoBUE { get; set; }

        /// <summary>
        /// Declared with System.String rather than the string keyword; both name the same type.
        /// </summary>
        public String TipoBUE { get; set; }
        public string NumeroBUE { get; set; }
        public string NombreBUE { get; set; }
        public string MotivoBUE { get; set; }

        /// <summary>
        /// Copies each argument to its matching property without any checks, so null arguments stay
        /// null; the setters stay public, so values can still change later.
        /// </summary>
        public BuscarUsuarioExternoWeb(string campoCodTipoDocumentoBUE,
            string campoNumeroDocumentoBUE,
            string campoNombreBUE,
            string campoMotivoBUE,
            String tipoBUE,
            string numeroBUE,
            string nombreBUE,
            string motivoBUE
            ) {

            CampoCodTipoDocumentoBUE    = campoCodTipoDocumentoBUE;
            CampoNumeroDocumentoBUE     = campoNumeroDocumentoBUE;
            CampoNombreBUE              = campoNombreBUE;
            CampoMotivoBUE              = campoMotivoBUE;
            TipoBUE                     = tipoBUE;
            NumeroBUE                   = numeroBUE;
            NombreBUE                   = nombreBUE;
            MotivoBUE                   = motivoBUE;
        }

    }
}
