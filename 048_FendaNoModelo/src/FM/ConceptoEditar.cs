/*
 * Edit form for a Concepto_MCL with a Modo string, the entity code and name, and the flag
 * InsertarEnTodasLasEntidades.
 */
using FendaNo.Modelo.Pensionado;

namespace FendaNo.Modelo.FM
{
public class ConceptoEditar
    {
        public Concepto_MCL Concepto { get; set; }
        public string Modo { get; set; }
        public decimal CodEntidad { get; set; }
        public string Entidad { get; set; }
        public bool InsertarEnTodasLasEntidades { get; set; }
        /// <summary>
        /// Starts the form bound to a new empty concept rather than null.
        /// </summary>
        public ConceptoEditar() 
        {
            Concepto = new Concepto_MCL();
        }
    }
}
