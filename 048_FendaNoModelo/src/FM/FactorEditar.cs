/*
 * Editing model for one Factor_MFM, with a Modo string and a list of FactorTipo_MFM choices.
 */
using System.Collections.Generic;

namespace FendaNo.Modelo.FM
{
    public class FactorEditar
    {
        public string Modo { get; set; }
        public Factor_MFM Factor { get; set; }
        public List<FactorTipo_MFM> FactorTipoLista { get; set; }
        /// <summary>
        /// The constructor fills both references, so a newly built instance has a non-null Factor
        /// and an empty FactorTipoLista.
        /// </summary>
        public FactorEditar() {
            Factor = new Factor_MFM();
            FactorTipoLista = new List<FactorTipo_MFM>();
        }
    }
}
